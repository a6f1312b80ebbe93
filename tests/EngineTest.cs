using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// <summary>
    /// The tests share the engine's statics, so each starts with no live object, no input and no
    /// saved setting.
    /// </summary>
    public abstract class EngineTest {
        protected EngineTest() {
            foreach (var transform in Object.FindObjectsOfType<Transform>()) {
                Object.Destroy(transform.gameObject);
            }
            Input.Reset();
            PlayerPrefs.DeleteAll();
        }

        protected static void Flat() {
            Host.Ground(new Vector2(-1000, 0), new Vector2(1000, 0));
        }
    }
}
