using System;
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// One named clip with its settings; AudioManager gives it its source.
    /// </summary>
    [Serializable]
    public class Sound
    {
        public string name;
        public AudioClip clip;
        public SoundType SoundType;

        [Range(0f, 1f)]
        public float volume = 1f;
        [Range(.1f, 3f)]
        public float pitch = 1f;
        public bool looping;

        public AudioSource source;
    }
}
