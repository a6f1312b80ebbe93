/*
 * Plays named sound clips through AudioSource components attached to this object, picking the clip
 * list for one locale and setting each clip's volume from three values. Awake chooses the locale
 * list, adds or reuses a source per sound, then reads the saved volumes and applies them. Every
 * source's volume is the sound's own volume times the master volume times its type's volume. The
 * setters recompute that product at once, and SaveAudioSettings writes the current values back to
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Audio
{
    public enum SoundType
    {
        Music, Effects
    }

    public enum Locale
    {
        En, Rus
    }

    public class AudioManager : MonoBehaviour
    {
        public Locale currentLocal;

        [Range(0f, 1f)]
        public float masterVolume = 1f;
        [Range(0f, 1f)]
        public float musicVolume = 1f;
        [Range(0f, 1f)]
        public float effectsVolume = 1f;

        public List<Sound> soundsEn;
        public List<Sound> soundsRus;

        private Dictionary<Locale, List<Sound>> localeToSoundsDictionary;
        private Dictionary<SoundType, float> soundTypeToVolumeDictionary;
        private List<Sound> currentLocaleSounds;

        private void Awake()
        {
            localeToSoundsDictionary = new Dictionary<Locale, List<Sound>>() {
                {Locale.En, soundsEn},
                {Locale.Rus, soundsRus},
            };
            // The locale list is chosen once here, so changing currentLocal later does not switch
            // which sounds play or are adjusted.
            currentLocaleSounds = localeToSoundsDictionary[currentLocal];

            // Keeps the manager and its sources alive across scene loads.
            DontDestroyOnLoad(gameObject);

            // Must run before LoadAudioSettings, because UpdateSoundVolume writes to each sound's
            // source.
            InitAudioSources();
            LoadAudioSettings();
        }

        private void InitAudioSources()
        {
            currentLocaleSounds.ForEach(sound => {
                // A source already assigned is reused; otherwise one is added per sound, all on
                // this object.
                if (sound.source == null)
                {
                    sound.source = gameObject.AddComponent<AudioSource>();
                }
                sound.source.clip = sound.clip;
                sound.source.pitch = sound.pitch;
                sound.source.loop = sound.looping;
            });
        }

        private void LoadAudioSettings()
        {
            // Each volume falls back to 1 when its key has never been saved.
            masterVolume = PlayerPrefs.GetFloat(Util.Const.PlayerPrefsKeys.MASTER_VOLUME, 1f);
            musicVolume = PlayerPrefs.GetFloat(Util.Const.PlayerPrefsKeys.MUSIC_VOLUME, 1f);
            effectsVolume = PlayerPrefs.GetFloat(Util.Const.PlayerPrefsKeys.EFFECTS_VOLUME, 1f);
            // Per-type volumes are copied from the fields here, after they are loaded.
            soundTypeToVolumeDictionary = new Dictionary<SoundType, float>() {
                {SoundType.Music, musicVolume},
                {SoundType.Effects, effectsVolume},
            };

            currentLocaleSounds.ForEach(UpdateSoundVolume);
        }

        public void SaveAudioSettings()
        {
            PlayerPrefs.SetFloat(Util.Const.PlayerPrefsKeys.MASTER_VOLUME, masterVolume);
            // The type volumes are read from the dictionary, because SetSoundTypeVolume changes
            // only the dictionary and not musicVolume or effectsVolume.
            PlayerPrefs.SetFloat(Util.Const.PlayerPrefsKeys.MUSIC_VOLUME, soundTypeToVolumeDictionary[SoundType.Music]);
            PlayerPrefs.SetFloat(Util.Const.PlayerPrefsKeys.EFFECTS_VOLUME, soundTypeToVolumeDictionary[SoundType.Effects]);
        }

        public void PlaySound(string name)
        {
            // Find returns the first sound whose name matches exactly, case included, or null when
            // none does.
            var foundSound = currentLocaleSounds.Find(sound => sound.name.Equals(name));
            if (foundSound != null)
            {
                foundSound.source.Play();
            }
            else
            {
                Debug.LogError($"Sound {name} not found!");
            }
        }

        public void SetMasterVolume(float newVolume)
        {
            masterVolume = newVolume;
            // Every sound is recomputed, since the master volume is a factor in each one.
            currentLocaleSounds.ForEach(UpdateSoundVolume);
        }

        /// <summary>
        /// Updates the type's volume, which SaveAudioSettings stores, and the sounds of that type.
        /// </summary>
        public void SetSoundTypeVolume(float newVolume, SoundType soundType)
        {
            soundTypeToVolumeDictionary[soundType] = newVolume;

            currentLocaleSounds.Where(sound => sound.SoundType == soundType).ToList()
                .ForEach(UpdateSoundVolume);
        }

        private void UpdateSoundVolume(Sound sound)
        {
            // For example, a sound volume of 0.5, master 0.8 and music 0.5 give 0.5 × 0.8 × 0.5 =
            // 0.2.
            sound.source.volume = sound.volume * masterVolume * soundTypeToVolumeDictionary[sound.SoundType];
        }
    };
}
