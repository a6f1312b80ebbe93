/*
 * Tests the legacy movers and the demo teleporter by placing objects over flat ground, stepping
 * frames, and reading transform positions and SpriteRenderer.flipX. Body creates and wakes a body
 * carrying one component of the given type. Follower adds the ground and a LegacyFollowingMovement
 * at the origin, and sets its target only after waking.
 */
using Example;
using LegacyMovement.Impl;
using Movement;
using UnityEngine;
using Util;
using Xunit;

namespace Tests {
    public class LegacyMovementTests : EngineTest {
        private static T Body<T>(Vector2 position) where T : Component, new() {
            var body = Host.Body(typeof(T).Name, position);
            var mover = body.AddComponent<T>();
            Host.Wake(body);
            return mover;
        }

        private static LegacyFollowingMovement Follower(Transform target) {
            Flat();
            var follower = Body<LegacyFollowingMovement>(Vector2.zero);
            follower.target = target;
            return follower;
        }

        [Fact]
        public void TheControlledBodyLandsWalksBothWaysAndKeepsItsFacing() {
            Flat();
            var body = Body<LegacyControlledMovement>(new Vector2(0, 50));
            var sprite = body.GetComponent<SpriteRenderer>();
            Host.Frame(30);
            // Dropped from 50, the body rests within 0.02 above the ground line after 30 frames.
            Assert.InRange(body.transform.position.y, 0, 0.02f);

            Input.SetAxis(Const.Axis.HORIZONTAL, 1);
            Host.Frame(10);
            // Ten frames to the right move x to 30, 3 per frame. Five frames to the left bring it
            // back to 15 and flip the sprite. With no input it holds both its position and its
            // last facing.
            Assert.Equal(30, body.transform.position.x, 2);
            Assert.False(sprite.flipX);

            Input.SetAxis(Const.Axis.HORIZONTAL, -1);
            Host.Frame(5);
            Assert.Equal(15, body.transform.position.x, 2);
            Assert.True(sprite.flipX);

            Input.SetAxis(Const.Axis.HORIZONTAL, 0);
            Host.Frame(5);
            Assert.Equal(15, body.transform.position.x, 2);
            Assert.True(sprite.flipX);
            Assert.InRange(body.transform.position.y, 0, 0.02f);
        }

        [Fact]
        public void TheFollowerStaysNearThenWalksTowardAFarTargetAndStopsNearIt() {
            var target = Host.Create("Target", null, new Vector2(-2, 0)).transform;
            var follower = Follower(target);
            Host.Frame(50);
            // A target 2 to the left counts as near: the follower does not move, but it turns to
            // face the target.
            Assert.Equal(0, follower.transform.position.x, 3);
            Assert.True(follower.GetComponent<SpriteRenderer>().flipX);

            target.position = new Vector2(100, 0);
            Host.Frame(100);
            // Once the target moves far right, the follower closes in until it is within
            // minFollowDistance of it, facing right.
            Assert.InRange(follower.transform.position.x, 100 - follower.minFollowDistance, 100);
            Assert.False(follower.GetComponent<SpriteRenderer>().flipX);
        }

        [Fact]
        public void TheFollowerStandsWithNoTargetAndWaitsBeforeFollowing() {
            var follower = Follower(null);
            Host.Frame(50);
            // With no target the follower stays at the origin.
            Assert.Equal(0, follower.transform.position.x, 3);

            follower.target = Host.Create("Target", null, new Vector2(100, 0)).transform;
            follower.minTimeIdle = 1;
            Host.Frame(45);
            // With minTimeIdle 1, the follower still waits 45 frames after getting a target and
            // has moved by frame 55.
            Assert.Equal(0, follower.transform.position.x, 3);
            Host.Frame(10);
            Assert.True(follower.transform.position.x > 0);
        }

        [Fact]
        public void HoldingTheKeyPutsTheCharacterOnTheTeleporterOnly() {
            Flat();
            var body = Body<LegacyControlledMovement>(new Vector2(0, 50));
            var teleporter = Host.Create("Teleporter", null, new Vector2(70, 20)).AddComponent<DemoLevelTeleporter>();
            teleporter.key = KeyCode.T;
            teleporter.character = body.gameObject;

            Host.Frame();
            // Without the key held, one frame leaves the character where it started.
            Assert.Equal(0, body.transform.position.x);
            Input.HoldKey(KeyCode.T, true);
            Host.Frame(3);
            // Holding T for three frames puts the character exactly on the teleporter at (70, 20).
            // Once T is released, the character falls back to the ground.
            Assert.Equal(new Vector2(70, 20), body.transform.position);

            Input.HoldKey(KeyCode.T, false);
            Host.Frame(30);
            Assert.InRange(body.transform.position.y, 0, 0.02f);
        }
    }
}
