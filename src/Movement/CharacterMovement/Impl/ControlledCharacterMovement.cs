using Dto.Movement;
using Util;
using Util.PlayerInput.Gamepad;

namespace Movement.CharacterMovement.Impl {
    /// <summary>
    /// The player's mover: walks on its gamepad's horizontal axis, scaled to walkingVelocity, and
    /// jumps when its A button goes down.
    /// </summary>
    public class ControlledCharacterMovement : CharacterMovement {
        public GamepadInput.Index gamepadIndex;

        protected override MovementInput GetInput() {
            return new MovementInput {
                MovementSpeedX = GamepadInput.GetAxis(Const.Axis.HORIZONTAL, gamepadIndex) * walkingVelocity,
                IsJumping = GamepadInput.GetButtonDown(GamepadInput.Button.A, gamepadIndex)
            };
        }
    }
}
