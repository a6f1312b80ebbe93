// Stand-in for the Unity engine: sprites, sound, saved settings, the log and the inspector's attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object {
    }

    public class AudioClip : Object {
    }

    /// <summary>
    /// The art is not in this repository: a load hands back a blank placeholder named by its path.
    /// </summary>
    public static class Resources {
        public static T Load<T>(string path) where T : Object, new() {
            return new T {name = path};
        }
    }

    public class SpriteRenderer : Behaviour {
        public Sprite sprite;
        public bool flipX;
    }

    /// <summary>
    /// Plays nothing aloud: it only records that it plays, and at which settings.
    /// </summary>
    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }
    }

    /// <summary>
    /// Kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs {
        private static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) {
            return floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value) {
            floats[key] = value;
        }

        public static void DeleteAll() {
            floats.Clear();
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.Error.WriteLine(message);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute {
        public SpaceAttribute(float height) {
        }
    }
}
