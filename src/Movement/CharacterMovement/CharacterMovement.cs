/*
 * Sets a Rigidbody2D's velocity on each physics step from subclass input, a string movement state
 * and downward casts. Update latches a jump request while not airborne. FixedUpdate passes that
 * request in, chooses a jump start, grounded (direct or gripping contact) or airborne velocity,
 * and adds decaying extra velocities from the public AdditionalVelocity list. Each chosen Compute
 * method records its state, and that state steers the next step: airborne states block new jumps
 * and gripping, and leaving them clears jumpingVelocity.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Movement.Dto;
using Dto.Movement;
using UnityEngine;
using Util;

namespace Movement.CharacterMovement {
    public abstract class CharacterMovement : MonoBehaviour {
        private const string MOVEMENT_STATE_REGULAR_IDLE = "idle";
        private const string MOVEMENT_STATE_GRIPPED_IDLE = "gripped_idle";
        private const string MOVEMENT_STATE_REGULAR_WALKING = "walking";
        private const string MOVEMENT_STATE_GRIPPED_WALKING = "gripped_walking";
        private const string MOVEMENT_STATE_FALLING = "falling";
        private const string MOVEMENT_STATE_SLIDING = "sliding";
        private const string MOVEMENT_STATE_SLIDING_TOLERANCE = "sliding_tolerance";
        private const string MOVEMENT_STATE_JUMP_STARTED = "jump_started";
        private const string MOVEMENT_STATE_JUMPING = "jumping";

        /// <summary>
        /// Sliding counts as airborne, so a sliding character can neither jump nor grip;
        /// sliding_tolerance does not.
        /// </summary>
        private static readonly List<string> AIRED_STATES =
            new List<string> {MOVEMENT_STATE_JUMP_STARTED, MOVEMENT_STATE_JUMPING, MOVEMENT_STATE_FALLING,MOVEMENT_STATE_SLIDING};

        /// <summary>
        /// Other code may add entries here. Each entry is dropped once it decays below 0.01 or
        /// passes zero.
        /// </summary>
        public List<AdditionalVelocityDto> AdditionalVelocity = new List<AdditionalVelocityDto>();

        [Header("Speed modifiers")]
        public float walkingVelocity = 450f;
        [Space(5)]
        public float jumpingInitialVelocity = 1000f;
        public float jumpingVelocityAbsorber = 60f;
        [Space(5)]
        public float gravityMinVelocity = 500f;
        public float gravityMaxVelocity = 1100f;
        public float gravityAcceleration = 10f;

        [Header("Angles")]
        public float wallAngle = 90f;
        public float slidingAngle = 60f;

        [Header("Ground & grippage parameters")]
        public float directGroundDistance = .1f;
        public float grippingGroundDistance = 20f;
        public float grippingForceModifier = 20f;
        public float grippingIdleGravity = 50f;

        private Rigidbody2D targetRigidbody2D;
        private ContactFilter2D contactFilter;

        /// <summary>
        /// Starts null, which is not an airborne state, so the first step is treated as grounded.
        /// </summary>
        private string movementState;
        /// <summary>
        /// Above zero only while rising from a jump; it selects jumping over falling in
        /// ComputeAiredVelocity.
        /// </summary>
        private float jumpingVelocity;
        /// <summary>
        /// Kept from the previous step so the jump speed can take the extra velocity back out of
        /// the rigidbody's velocity.
        /// </summary>
        private Vector2 currentAdditionalVelocity;

        /// <summary>
        /// Latched in Update so that a press between physics steps is not lost; it is cleared only
        /// when a jump actually starts.
        /// </summary>
        private bool isJumpingScheduled;

        protected abstract MovementInput GetInput();

        void Awake() {
            targetRigidbody2D = GetComponent<Rigidbody2D>();
        }

        private void Start() {
            contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
            contactFilter.useLayerMask = true;
            contactFilter.useTriggers = false;
        }

        private void Update() {
            if (!IsAiredMovementState()) {
                isJumpingScheduled = isJumpingScheduled || GetInput().IsJumping;
            }
        }

        private void FixedUpdate() {
            MovementInput input = GetInput();
            // The latched flag replaces the live jump input, so only a request recorded in Update
            // starts a jump.
            input.IsJumping = isJumpingScheduled;
            Vector2 velocity = ComputeVelocity(input);
            // Computed after ComputeVelocity, so jumping still sees last step's extra velocity,
            // which is the part in the rigidbody's current velocity.
            currentAdditionalVelocity = ComputeAdditionalVelocity();
            targetRigidbody2D.velocity = velocity + currentAdditionalVelocity;
        }

        #region Velocity computing

        private Vector2 ComputeVelocity(MovementInput input) {
            // A jump may start from any state that is not airborne, including gripped or
            // sliding_tolerance.
            if (input.IsJumping && !IsAiredMovementState()) {
                return ComputeInitialJumpVelocity(input);
            }

            RaycastHit2D groundHit = GetRaycastHit(Vector2.down, directGroundDistance);
            if (groundHit.collider != null) {
                return ComputeGroundedVelocity(input, groundHit, true);
            }

            // A farther hit counts as ground only when not airborne, pulling the body down onto
            // slopes and steps; an airborne body falls freely instead.
            RaycastHit2D nearGroundHit = GetRaycastHit(Vector2.down, grippingGroundDistance);
            if (nearGroundHit.collider != null && !IsAiredMovementState()) {
                return ComputeGroundedVelocity(input, nearGroundHit, false);
            }

            return ComputeAiredVelocity(input);
        }

        private Vector2 ComputeGroundedVelocity(MovementInput input, RaycastHit2D groundHit,
            bool isDirectHit) {
            float groundAngle = GetGroundAngle(groundHit);
            // A normal at least wallAngle from straight up is a wall: an airborne body keeps its
            // air motion, a grounded one stands idle.
            if (groundAngle >= wallAngle) {
                if (IsAiredMovementState()) {
                    return ComputeAiredVelocity(input);
                }

                return ComputeIdleVelocity(isDirectHit);
            }

            string movementDirection = GetMovementDirection(input);
            string inclineDirection = GetInclineDirection(groundHit);
            // Input against the incline direction heads down the slope, so it walks instead of
            // sliding.
            bool isMovingAgainstIncline = movementDirection != Const.Direction.NONE && movementDirection != inclineDirection;
            // A grounded body on a steep slope is held still in sliding_tolerance. An airborne
            // one, e.g. landing from a fall, slides straight down and stays sliding while on the
            // slope.
            if (groundAngle >= slidingAngle && !isMovingAgainstIncline) {
                if (!IsAiredMovementState()) {
                    return ComputeSlidingToleranceVelocity();
                }

                return ComputeSlidingVelocity();
            }

            return ComputeWalkingVelocity(input, groundHit, isDirectHit);
        }

        private Vector2 ComputeIdleVelocity(bool isDirectHit) {
            if (!isDirectHit) {
                return ComputeGrippedIdleVelocity();
            }

            return ComputeRegularIdleVelocity();
        }

        private Vector2 ComputeWalkingVelocity(MovementInput input, RaycastHit2D groundHit,
            bool isDirectHit) {
            if (!isDirectHit) {
                return ComputeGrippedWalkingVelocity(input, groundHit);
            }

            return ComputeRegularWalkingVelocity(input, groundHit);
        }

        private Vector2 ComputeAiredVelocity(MovementInput input) {
            // Absorption drives jumpingVelocity down each step; once it is zero or below, the body
            // falls.
            if (jumpingVelocity > 0) {
                return ComputeJumpingVelocity(input);
            }

            return ComputeFallingVelocity(input);
        }

        #region Movement types

        private Vector2 ComputeRegularIdleVelocity() {
            UpdateMovementState(MOVEMENT_STATE_REGULAR_IDLE);
            return new Vector2(0, 0);
        }

        private Vector2 ComputeGrippedIdleVelocity() {
            UpdateMovementState(MOVEMENT_STATE_GRIPPED_IDLE);
            // A small constant downward speed keeps a gripped, idle body pressed toward the
            // ground.
            return new Vector2(0, -grippingIdleGravity);
        }
        
        private Vector2 ComputeRegularWalkingVelocity(MovementInput input, RaycastHit2D groundHit) {
            UpdateMovementState(MOVEMENT_STATE_REGULAR_WALKING);
            // (normal.y, -normal.x) is the surface tangent, so walking follows slopes; flat
            // ground, normal (0,1), gives (1,0) times the speed.
            return new Vector2(groundHit.normal.y, -groundHit.normal.x) * input.MovementSpeedX;
        }
        
        private Vector2 ComputeGrippedWalkingVelocity(MovementInput input, RaycastHit2D groundHit) {
            UpdateMovementState(MOVEMENT_STATE_GRIPPED_WALKING);
            Vector2 velocity = ComputeRegularWalkingVelocity(input, groundHit);
            // Extra downward pull grows with the gap, e.g. a gap of 2 times the modifier 20 adds
            // 40 downward.
            velocity.y -= groundHit.distance * grippingForceModifier;
            return velocity;
        }

        private Vector2 ComputeSlidingVelocity() {
            UpdateMovementState(MOVEMENT_STATE_SLIDING);
            return new Vector2(0, -gravityMinVelocity);
        }
        
        private Vector2 ComputeSlidingToleranceVelocity() {
            UpdateMovementState(MOVEMENT_STATE_SLIDING_TOLERANCE);
            return new Vector2(0, 0);
        }

        private Vector2 ComputeInitialJumpVelocity(MovementInput input) {
            isJumpingScheduled = false;
            UpdateMovementState(MOVEMENT_STATE_JUMP_STARTED);
            // Seeding jumpingVelocity makes the next airborne step use ComputeJumpingVelocity.
            jumpingVelocity = jumpingInitialVelocity;
            return new Vector2(input.MovementSpeedX, jumpingInitialVelocity);
        }

        private Vector2 ComputeJumpingVelocity(MovementInput input) {
            UpdateMovementState(MOVEMENT_STATE_JUMPING);
            // Derived from the rigidbody's actual vertical speed, without the extra velocity, less
            // the absorber, so 1000 becomes 940, then 880, and so on; any speed the physics
            // removes carries through.
            jumpingVelocity = targetRigidbody2D.velocity.y - jumpingVelocityAbsorber - currentAdditionalVelocity.y;

            return new Vector2(input.MovementSpeedX, jumpingVelocity);
        }

        private Vector2 ComputeFallingVelocity(MovementInput input) {
            UpdateMovementState(MOVEMENT_STATE_FALLING);
            var currentYVelocity = targetRigidbody2D.velocity.y;

            // A fall slower than gravityMinVelocity snaps to it. Faster falls gain
            // gravityAcceleration per step up to the cap, e.g. 0 to -500, then -510, ... down to
            // -1100.
            var resultingYVelocity = currentYVelocity > -gravityMinVelocity
                ? -gravityMinVelocity
                : Math.Max(currentYVelocity - gravityAcceleration, -gravityMaxVelocity);

            return new Vector2(input.MovementSpeedX, resultingYVelocity);
        }

        /// <summary>
        /// Each entry loses AbsorbationPercentagePerSec percent of its start value per second, e.g.
        /// start (100,0) at 50%/s with a 0.02 s step loses 1 per step.
        /// </summary>
        private Vector2 ComputeAdditionalVelocity() {
            Vector2 allAdditionalVelocity = Vector2.zero;
            var velocityToRemove = new List<AdditionalVelocityDto>();
            foreach (var item in AdditionalVelocity) {
                // On first use the current value is copied from the start value; a null start
                // gives zero.
                if (item.CurrentAdditionalVelocity == null)
                    item.CurrentAdditionalVelocity = item.StartAdditionalVelocity.GetValueOrDefault();
                item.CurrentAdditionalVelocity -= item.StartAdditionalVelocity * (item.AbsorbationPercentagePerSec / 100 * Time.fixedDeltaTime);
                // Dropped once any axis has gone at least 0.01 past zero away from the sign its
                // start value had.
                if(item.CurrentAdditionalVelocity?.x >= 0.01 && item.StartAdditionalVelocity?.x < 0.01 || item.CurrentAdditionalVelocity?.x <= -0.01 && item.StartAdditionalVelocity?.x > -0.01 || item.CurrentAdditionalVelocity?.y >= 0.01 && item.StartAdditionalVelocity?.y < 0.01 || item.CurrentAdditionalVelocity?.y <= -0.01 && item.StartAdditionalVelocity?.y > -0.01) { 
                    velocityToRemove.Add(item);
                } else if(item.CurrentAdditionalVelocity == null || item.CurrentAdditionalVelocity.GetValueOrDefault().magnitude <= 0.01) {
                    velocityToRemove.Add(item);
                    Debug.Log("Nulref at added velocity");
                }
                else {
                    allAdditionalVelocity += item.CurrentAdditionalVelocity.GetValueOrDefault();
                }
            }
            
            // Removal waits until after the loop, because changing a List during foreach throws.
            foreach(var item in velocityToRemove) {
                AdditionalVelocity.Remove(item);
            }
            
            return allAdditionalVelocity;
        }

        #endregion Movement types

        #endregion Velocity computing

        #region Movement

        private bool IsAiredMovementState() {
            return AIRED_STATES.Contains(movementState);
        }
        
        private void UpdateMovementState(string newMovementState) {
            movementState = newMovementState;
            if (!IsAiredMovementState()) {
                // Clearing it on any grounded state keeps a later fall from being mistaken for a
                // continuing jump.
                jumpingVelocity = 0;
            }
        }

        #endregion Movement

        private string GetMovementDirection(MovementInput input) {
            if (input.MovementSpeedX > 0) {
                return Const.Direction.RIGHT;
            }

            if (input.MovementSpeedX < 0) {
                return Const.Direction.LEFT;
            }

            return Const.Direction.NONE;
        }

        /// <summary>
        /// Gives the uphill direction: a normal leaning left (over 90 degrees from right) means
        /// ground rising to the right; flat ground gives NONE.
        /// </summary>
        private string GetInclineDirection(RaycastHit2D groundHit) {
            float groundAngle = GetGroundToDirectionAngle(groundHit, Vector2.right);
            if (groundAngle > 90) {
                return Const.Direction.RIGHT;
            }

            if (groundAngle < 90) {
                return Const.Direction.LEFT;
            }

            return Const.Direction.NONE;
        }

        private RaycastHit2D GetRaycastHit(Vector2 direction, float distance) {
            // A one-slot buffer keeps only the first hit that Cast reports.
            RaycastHit2D[] raycastHit = new RaycastHit2D[1];

            if (targetRigidbody2D.Cast(direction, contactFilter, raycastHit, distance) > 0) {
                return raycastHit[0];
            }

            // A default hit has a null collider, which callers test to mean no ground.
            return new RaycastHit2D();
        }

        private float GetGroundAngle(RaycastHit2D raycastHit) {
            return GetGroundToDirectionAngle(raycastHit, Vector2.up);
        }

        private float GetGroundToDirectionAngle(RaycastHit2D raycastHit, Vector2 vector) {
            // Vector2.Angle is unsigned, from 0 to 180 degrees.
            return Vector2.Angle(vector, raycastHit.normal);
        }
    }
}
