/*
 * Moves a Rigidbody2D each frame by hand: a subclass supplies horizontal velocity, gravity builds
 * up vertical velocity, and every step is checked with Rigidbody2D.Cast. The horizontal step is
 * made along the ground tangent first, then the vertical step. Each step is cut to the nearest hit
 * minus a small shell gap. Hits that have a steep enough upward normal update groundNormal during
 * the vertical step, and velocity into any hit surface is removed.
 */
using UnityEngine;

namespace LegacyMovement {
    public abstract class LegacyMovement : MonoBehaviour {
        private const float MIN_MOVE_MAGNITUDE = 0.001f;
        private const float SHELL_RADIUS = 0.01f;

        public float minGroundNormalY = 0.65f;
        public float gravityModifier = 100f;

        protected SpriteRenderer spriteRenderer;
        protected Vector2 groundNormal;
        protected Rigidbody2D rb2d;
        protected Vector2 velocity;
        protected ContactFilter2D contactFilter;
        /// <summary>
        /// Cast fills at most these 16 slots, so hits beyond them are not seen.
        /// </summary>
        protected readonly RaycastHit2D[] hitBuffer = new RaycastHit2D[16];

        protected abstract Vector2 ComputeVelocity();

        protected void Awake() {
            rb2d = GetComponent<Rigidbody2D>();
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        }

        protected void Start() {
            contactFilter.useTriggers = false;
            // Casts only hit layers this object's layer collides with in the physics settings, and
            // skip triggers.
            contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
            contactFilter.useLayerMask = true;
        }

        protected void Update() {
            Vector2 targetVelocity = ComputeVelocity();
            velocity += gravityModifier * Time.deltaTime * Physics2D.gravity;
            velocity.x = targetVelocity.x;

            Vector2 deltaPosition = velocity * Time.deltaTime;

            // (y, -x) is the ground tangent. groundNormal starts as zero, so no horizontal
            // movement happens until a vertical cast has found ground.
            Vector2 moveAlongGround = new Vector2(groundNormal.y, -groundNormal.x) * deltaPosition.x;
            Movement(moveAlongGround, false);

            Vector2 move = Vector2.up * deltaPosition.y;
            Movement(move, true);
        }

        private void Movement(Vector2 move, bool yMovement) {
            float distance = move.magnitude;

            if (distance > MIN_MOVE_MAGNITUDE) {
                // Casting SHELL_RADIUS past the step and then subtracting it keeps the body that
                // gap away from surfaces.
                int count = rb2d.Cast(move, contactFilter, hitBuffer, distance + SHELL_RADIUS);
                for (int i = 0; i < count; i++) {
                    var modifiedDistance = CalculateModifiedDistance(hitBuffer[i], yMovement);
                    distance = modifiedDistance < distance ? modifiedDistance : distance;
                }
            }

            rb2d.position += move.normalized * distance;
        }

        private float CalculateModifiedDistance(RaycastHit2D raycastHit, bool yMovement) {
            Vector2 currentNormal = raycastHit.normal;
            // Only surfaces with a normal y above minGroundNormalY count as ground. In the
            // vertical step, zeroing x keeps the correction below purely vertical.
            if (currentNormal.y > minGroundNormalY) {
                if (yMovement) {
                    groundNormal = currentNormal;
                    currentNormal.x = 0;
                }
            }

            float projection = Vector2.Dot(velocity, currentNormal);
            // A negative dot product means velocity points into the surface; subtracting it
            // cancels that part, e.g. landing removes the downward speed.
            if (projection < 0) {
                velocity -= projection * currentNormal;
            }

            return raycastHit.distance - SHELL_RADIUS;
        }
    }
}
