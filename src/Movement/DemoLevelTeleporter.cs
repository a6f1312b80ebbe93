/*
 * While the configured key is held, moves the character object to this object's position every
 * frame.
 */
using UnityEngine;

namespace Movement {
    public class DemoLevelTeleporter : MonoBehaviour {
        public KeyCode key;
        public GameObject character;

        private void Update() {
            if (Input.GetKey(key)) {
                character.transform.position = transform.position;
            }
        }
    }
}
