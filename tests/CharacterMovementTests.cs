/*
 * Drives ControlledCharacterMovement through simulated frames and checks its Rigidbody2D velocity
 * and position. Characters come either from the loaded map, which is given one player stored in
 * DataStore, or from Character, which builds one bound to gamepad One over ground laid by Flat or
 * Slope. Input goes in through the STICK axis and gamepad button presses, and Host.Frame advances
 * the simulation before each check.
 */
using System.Collections.Generic;
using Assets.Scripts.Movement.Dto;
using Dto.Player;
using Example;
using Movement.CharacterMovement.Impl;
using UnityEngine;
using Util;
using Util.DI;
using Xunit;
using Button = Util.PlayerInput.Gamepad.GamepadInput.Button;
using Index = Util.PlayerInput.Gamepad.GamepadInput.Index;

namespace Tests {
    public class CharacterMovementTests : EngineTest {
        /// <summary>
        /// The horizontal axis name with a " 1" suffix, which these tests feed to characters on
        /// gamepad One.
        /// </summary>
        private const string STICK = Const.Axis.HORIZONTAL + " 1";

        /// <summary>
        /// The map as the example loads it, with one stored player on gamepad One.
        /// </summary>
        private static Rigidbody2D MapPlayer() {
            // The player entry is stored before the map loads, and the test then expects the
            // loaded map to hold a ControlledCharacterMovement.
            DataStore.Add(Const.DataStoreKeys.PLAYERS, new Dictionary<int, PlayerData> {{1, new PlayerData {GamepadIndex = Index.One}}});
            Host.LoadMap();
            return Object.FindObjectOfType<ControlledCharacterMovement>().GetComponent<Rigidbody2D>();
        }

        private static ControlledCharacterMovement Character(Vector2 position) {
            var body = Host.Body("Character", position);
            var mover = body.AddComponent<ControlledCharacterMovement>();
            // The gamepad is set before Host.Wake, so anything that runs on waking already sees
            // gamepad One.
            mover.gamepadIndex = Index.One;
            Host.Wake(body);
            return mover;
        }

        /// <summary>
        /// A slope rising to the right at the angle, and the point halfway up it.
        /// </summary>
        private static Vector2 Slope(float degrees) {
            // Degrees are turned into radians and scaled to length 200. At 30° the top is about
            // (173.2, 100) and the returned midpoint is (86.6, 50); at 70° the midpoint is about
            // (34.2, 94.0).
            var top = new Vector2((float) System.Math.Cos(degrees * System.Math.PI / 180), (float) System.Math.Sin(degrees * System.Math.PI / 180)) * 200;
            Host.Ground(Vector2.zero, top);
            return top * 0.5f;
        }

        private static void AssertVelocity(float x, float y, Rigidbody2D body) {
            Assert.Equal(x, body.velocity.x, 1);
            Assert.Equal(y, body.velocity.y, 1);
        }

        [Fact]
        public void TheStickWalksTheCharacterAndItStandsAtRest() {
            var body = MapPlayer();
            Input.SetAxis(STICK, 1);
            Host.Frame(5);
            // Full walking speed of 450 is reached within five frames. After release both
            // components drop to 0 with x still at 145, so the character does not slide.
            AssertVelocity(450, 0, body);
            Assert.Equal(145, body.position.x, 3);

            Input.SetAxis(STICK, 0);
            Host.Frame(2);
            AssertVelocity(0, 0, body);
            Assert.Equal(145, body.position.x, 3);
        }

        [Fact]
        public void AJumpRisesOnceThenFallsFasterUpToTheLimitAndLands() {
            var body = MapPlayer();
            Host.Press(Button.A, Index.One);
            // The first press gives 1000 upward. The second press, made while airborne, does not
            // jump again, and 940 is one frame's drop of 60.
            AssertVelocity(0, 1000, body);
            Host.Press(Button.A, Index.One);
            AssertVelocity(0, 940, body);

            var ys = new List<float>();
            for (int frame = 0; frame < 100 && body.velocity.y != 0; frame++) {
                Host.Frame();
                ys.Add(body.velocity.y);
            }
            // Rising speed falls 60 per frame from 880, reaching 40 at index 14 and -20 at index
            // 15. The next frame starts the fall at -500, which then grows by 10 per frame.
            Assert.Equal(40, ys[14], 1);
            Assert.Equal(-20, ys[15], 1);
            Assert.Equal(-500, ys[16], 1);
            Assert.Equal(-510, ys[17], 1);
            // The loop stops once vertical velocity is 0, and that has to happen on the ground at
            // y 0.
            Assert.Equal(0, body.position.y, 3);

            body.position = new Vector2(100, 3000);
            Host.Frame(70);
            // After 70 frames of falling from high above, the speed sits at the -1100 limit.
            AssertVelocity(0, -1100, body);
        }

        [Fact]
        public void NearTheGroundTheWalkIsPulledDown() {
            Flat();
            var mover = Character(new Vector2(0, 10));
            Input.SetAxis(STICK, 1);
            Host.Frame();
            // Starting 10 above flat ground, the walking character gets a downward speed of that
            // gap, 10, times grippingForceModifier.
            AssertVelocity(450, -10 * mover.grippingForceModifier, mover.GetComponent<Rigidbody2D>());
        }

        [Fact]
        public void ASteepSlopeHoldsFromTheGroundAndSlidesFromTheAir() {
            var onSlope = Slope(70);
            var standing = Character(onSlope).GetComponent<Rigidbody2D>();
            var landing = Character(onSlope + new Vector2(0, 40)).GetComponent<Rigidbody2D>();
            Host.Frame(10);
            AssertVelocity(0, 0, standing);
            Assert.Equal(onSlope.y, standing.position.y, 3);
            // The character placed on the 70° slope stays put, while the one placed 40 above it
            // falls straight down at 500.
            AssertVelocity(0, -500, landing);

            Input.SetAxis(STICK, -1);
            Host.Frame();
            // Pushing left moves the standing character down the slope, with both velocity
            // components negative.
            Assert.True(standing.velocity.x < 0 && standing.velocity.y < 0);
        }

        [Fact]
        public void ASlopeIsWalkedAlongButGroundAtTheWallAngleIdles() {
            var mover = Character(Slope(30));
            var body = mover.GetComponent<Rigidbody2D>();
            Input.SetAxis(STICK, 1);
            Host.Frame();
            // Walking speed 450 is turned along the 30° slope: 450 × cos 30° ≈ 389.7 across and
            // 450 × sin 30° = 225 up.
            AssertVelocity(450 * (float) System.Math.Cos(System.Math.PI / 6), 225, body);

            mover.wallAngle = 20;
            Host.Frame();
            // With wallAngle 20, below the slope's 30°, the same ground is too steep to walk and
            // the character stops.
            AssertVelocity(0, 0, body);
        }

        [Fact]
        public void AnExtraVelocityAddsAndDecaysUntilItIsRemoved() {
            Flat();
            var mover = Character(Vector2.zero);
            mover.AdditionalVelocity.Add(new AdditionalVelocityDto {
                StartAdditionalVelocity = new Vector2(100, 0), AbsorbationPercentagePerSec = 50
            });
            Host.Frame();
            // Starting at 100 with 50% absorbed per second, one frame leaves 99, a drop of 1 per
            // frame.
            AssertVelocity(99, 0, mover.GetComponent<Rigidbody2D>());

            Host.Frame(98);
            Assert.Single(mover.AdditionalVelocity);
            Host.Frame();
            // After 99 frames the entry is still present. The 100th frame removes it, and no
            // velocity is left.
            Assert.Empty(mover.AdditionalVelocity);
            AssertVelocity(0, 0, mover.GetComponent<Rigidbody2D>());
        }
    }
}
