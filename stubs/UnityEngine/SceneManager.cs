// Stand-in for the Unity engine: one scene loaded at a time, by name.
using System.Linq;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    public static class SceneManager {
        private static Scene activeScene;

        public static Scene GetActiveScene() {
            return activeScene;
        }

        /// <summary>
        /// Makes the scene the active one; the host builds its objects.
        /// </summary>
        public static void LoadScene(string sceneName) {
            activeScene = new Scene {name = sceneName};
        }

        /// <summary>
        /// Destroys every live object but those kept with DontDestroyOnLoad.
        /// </summary>
        public static void UnloadSceneAsync(Scene scene) {
            Object.liveObjects.Where(gameObject => !gameObject.keptOnLoad).ToList().ForEach(Object.Destroy);
        }
    }
}
