/*
 * Produces horizontal velocity from the horizontal input axis scaled by maxSpeed, and flips the
 * sprite to face the direction of movement.
 */
using System;
using UnityEngine;
using Util;

namespace LegacyMovement.Impl {
    public class LegacyControlledMovement : LegacyMovement {
        private const float MOVEMENT_TOLERANCE = 0.001f;
        
        public float maxSpeed = 150;

        protected override Vector2 ComputeVelocity() {
            Vector2 targetVelocity = Vector2.zero;

            targetVelocity.x = Input.GetAxis(Const.Axis.HORIZONTAL) * maxSpeed;
            // Near-zero input leaves flipX as it was, so the character keeps its last facing when
            // input is released.
            if (Math.Abs(targetVelocity.x) > MOVEMENT_TOLERANCE) {
                spriteRenderer.flipX = targetVelocity.x < 0;
            }

            return targetVelocity;
        }
    }
}
