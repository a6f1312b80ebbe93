/*
 * Moves a character horizontally toward a target transform and always faces it. The follower moves
 * only after it has been idle longer than minTimeIdle and is farther than minFollowDistance from
 * the target. Coming inside that distance resets the idle timer, so it pauses again before it
 * chases.
 */
using System;
using UnityEngine;

namespace LegacyMovement.Impl {
    public class LegacyFollowingMovement : LegacyMovement {
        private const float SPEED_MODIFIER_TOLERANCE = 0.001f;
        
        public Transform target;

        public float maxSpeed = 150;
        public float distanceSpeedModifier = 5f;
        public float minFollowDistance = 4f;
        public float minTimeIdle = 0.5f;

        private float timeSpentIdle;

        protected override Vector2 ComputeVelocity() {
            if (target == null) {
                return Vector2.zero;
            }

            Vector2 targetVelocity = Vector2.zero;

            // The timer keeps growing while moving too; only closing within minFollowDistance
            // resets it.
            timeSpentIdle += Time.deltaTime;

            Vector2 followerPosition = transform.position;
            Vector2 targetObjectPosition = target.position;

            spriteRenderer.flipX = targetObjectPosition.x < followerPosition.x;

            float currentDistance = Vector2.Distance(followerPosition, targetObjectPosition);
            if (timeSpentIdle > minTimeIdle && currentDistance > minFollowDistance) {
                targetVelocity.x = CalculateHorizontalMovement(followerPosition, targetObjectPosition, currentDistance);
            }
            else if (currentDistance < minFollowDistance) {
                timeSpentIdle = 0f;
            }

            return targetVelocity;
        }

        private float CalculateHorizontalMovement(Vector2 position, Vector2 targetPosition, float distance) {
            // A near-zero modifier gives plain maxSpeed; otherwise speed grows with distance and
            // frame time, e.g. distance 10, modifier 5, deltaTime 0.02 gives factor 1, so speed
            // 150.
            var calculatedSpeedModifier = Math.Abs(distanceSpeedModifier) < SPEED_MODIFIER_TOLERANCE
                ? 1
                : Time.deltaTime * distance * distanceSpeedModifier;
            var calculatedMaxSpeed = maxSpeed * calculatedSpeedModifier;
            // Only the x part of the unit direction is used, so a target mostly above or below
            // gives little horizontal speed.
            return (targetPosition - position).normalized.x * calculatedMaxSpeed;
        }
    }
}
