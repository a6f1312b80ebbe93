using Util.PlayerInput.Gamepad;

namespace Util.PlayerInput
{
    /// <summary>
    /// The lobby's questions about one gamepad in this frame, matching the prompts of a slot:
    /// X (left) joins, A (bottom) plays, B (right) goes back.
    /// </summary>
    public static class PlayerMenuInputFacade
    {
        public static bool RegisterGamepad(GamepadInput.Index index)
        {
            return GamepadInput.GetButtonDown(GamepadInput.Button.X, index);
        }

        public static bool PlayerReady(GamepadInput.Index index)
        {
            return GamepadInput.GetButtonDown(GamepadInput.Button.A, index);
        }

        public static bool Unregister(GamepadInput.Index index)
        {
            return GamepadInput.GetButtonDown(GamepadInput.Button.B, index);
        }

        public static bool Unready(GamepadInput.Index index)
        {
            return GamepadInput.GetButtonDown(GamepadInput.Button.B, index);
        }
    }
}
