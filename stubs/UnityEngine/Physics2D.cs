// Stand-in for the Unity engine: just enough 2D physics for the movers, with bodies cast as points.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Collider2D : Behaviour {
    }

    /// <summary>
    /// A chain of faces through points relative to its transform; each face's normal points to the
    /// left of its direction, so points listed left to right make a floor.
    /// </summary>
    public class EdgeCollider2D : Collider2D {
        public Vector2[] points = new Vector2[0];
    }

    public struct RaycastHit2D {
        public Collider2D collider;
        public Vector2 normal;
        public float distance;
    }

    /// <summary>
    /// Kept for the casts' callers; every face is cast against.
    /// </summary>
    public struct ContactFilter2D {
        public bool useTriggers;
        public bool useLayerMask;
        public int layerMask;

        public void SetLayerMask(int mask) {
            layerMask = mask;
            useLayerMask = true;
        }
    }

    public class Rigidbody2D : Component {
        public Vector2 velocity;

        public Vector2 position {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// Fills the results with the faces that a move of the body along the direction would
        /// enter, nearest first, and returns their count.
        /// </summary>
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance) {
            List<RaycastHit2D> hits = Physics2D.Cast(position, direction.normalized, distance);
            int count = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }
    }

    public static class Physics2D {
        /// <summary>
        /// A point this far behind a face still hits it, at distance 0, so float drift along a
        /// slope does not drop a body through.
        /// </summary>
        private const float SKIN = 0.01f;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static int GetLayerCollisionMask(int layer) {
            return ~0;
        }

        /// <summary>
        /// Moves each body by its velocity over the step, stopping at the first face it would enter.
        /// </summary>
        public static void Simulate(float step) {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) {
                Vector2 move = body.velocity * step;
                List<RaycastHit2D> hits = Cast(body.position, move.normalized, move.magnitude);
                body.position += move.normalized * (hits.Count > 0 ? hits[0].distance : move.magnitude);
            }
        }

        internal static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance) {
            var hits = new List<RaycastHit2D>();
            foreach (EdgeCollider2D edge in Object.FindObjectsOfType<EdgeCollider2D>()) {
                for (int i = 0; i + 1 < edge.points.Length; i++) {
                    Vector2 start = edge.transform.position + edge.points[i];
                    Vector2 along = edge.points[i + 1] - edge.points[i];
                    Vector2 normal = new Vector2(-along.y, along.x).normalized;
                    float approach = -Vector2.Dot(direction, normal);
                    float height = Vector2.Dot(origin - start, normal);
                    if (approach <= 0 || height < -SKIN) {
                        continue;
                    }

                    float hitDistance = Math.Max(0, height / approach);
                    float alongFace = Vector2.Dot(origin + direction * hitDistance - start, along) / Vector2.Dot(along, along);
                    if (hitDistance <= distance && alongFace >= 0 && alongFace <= 1) {
                        hits.Add(new RaycastHit2D {collider = edge, normal = normal, distance = hitDistance});
                    }
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }
}
