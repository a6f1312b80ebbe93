using UnityEngine;

namespace Util.PlayerInput.Gamepad
{
    /// <summary>
    /// Reads one gamepad, or any of them, through Unity's joystick keys and numbered input axes.
    /// </summary>
    public static class GamepadInput
    {
        /// <summary>
        /// Any comes first: a free lobby slot holds it.
        /// </summary>
        public enum Index
        {
            Any, One, Two, Three, Four, Five, Six, Seven, Eight
        }

        /// <summary>
        /// Face buttons in the order of Unity's joystick button numbers 0 to 3.
        /// </summary>
        public enum Button
        {
            A, B, X, Y
        }

        /// <summary>
        /// Unity numbers each joystick's buttons 20 on from the previous one, Any's first.
        /// </summary>
        public static KeyCode GetKeyCode(Button button, Index index)
        {
            return KeyCode.JoystickButton0 + 20 * (int) index + (int) button;
        }

        public static bool GetButtonDown(Button button, Index index)
        {
            return Input.GetKeyDown(GetKeyCode(button, index));
        }

        /// <summary>
        /// Gamepad N's axis is named like Any's, followed by a space and N.
        /// </summary>
        public static float GetAxis(string axisName, Index index)
        {
            return Input.GetAxis(index == Index.Any ? axisName : axisName + " " + (int) index);
        }
    }
}
