// Stand-in for the Unity engine: frame time, keys and axes, which the host sets.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Only the keys in use, with Unity's numbers; joystick N's buttons start at 330 + 20 × N.
    /// </summary>
    public enum KeyCode {
        T = 116,
        JoystickButton0 = 330
    }

    public static class Time {
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input {
        private static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) {
            return heldKeys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key) {
            return keysDown.Contains(key);
        }

        public static float GetAxis(string axisName) {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        /// <summary>
        /// Host side: the key went down this frame.
        /// </summary>
        public static void PressKey(KeyCode key) {
            keysDown.Add(key);
        }

        /// <summary>
        /// Host side: the key is held, or released.
        /// </summary>
        public static void HoldKey(KeyCode key, bool held) {
            if (held) {
                heldKeys.Add(key);
            } else {
                heldKeys.Remove(key);
            }
        }

        public static void SetAxis(string axisName, float value) {
            axes[axisName] = value;
        }

        /// <summary>
        /// Host side, at the end of a frame: no key went down any more.
        /// </summary>
        public static void ClearKeysDown() {
            keysDown.Clear();
        }

        public static void Reset() {
            heldKeys.Clear();
            keysDown.Clear();
            axes.Clear();
        }
    }
}
