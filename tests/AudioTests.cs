/*
 * Exercises AudioManager volume and locale handling. Manager builds a fresh manager on a new host
 * object, with an English list of two sounds and a one-sound Russian list, and wakes it. Each test
 * then drives PlaySound, the volume setters and SaveAudioSettings, and checks the AudioSource each
 * Sound ends up with. Expected volumes are the sound's own volume times the master volume times
 * its type's volume.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Audio;
using Example;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests {
    public class AudioTests : EngineTest {
        private static Sound Sound(string name, SoundType type, float volume) {
            // Every test sound loops, and its clip is loaded from Resources under the same string
            // as its name.
            return new Sound {name = name, clip = Resources.Load<AudioClip>(name), SoundType = type, volume = volume, looping = true};
        }

        private static AudioManager Manager(Locale locale = Locale.En) {
            var manager = Host.Create("Audio Manager").AddComponent<AudioManager>();
            manager.currentLocal = locale;
            manager.soundsEn = new List<Sound> {Sound("Music", SoundType.Music, 0.8f), Sound("Hit", SoundType.Effects, 0.6f)};
            manager.soundsRus = new List<Sound> {Sound("Музыка", SoundType.Music, 0.5f)};
            Host.Wake(manager.gameObject);
            return manager;
        }

        [Fact]
        public void SoundsPlayByNameAtTheirVolumeTimesMasterAndTypeVolumes() {
            Host.LoadMainMenu();
            AudioSource menuMusic = Object.FindObjectOfType<AudioManager>().soundsEn[0].source;
            // The main menu scene brings its own manager, whose first English sound is already
            // playing and looping at 0.8.
            Assert.Equal(("Audio/GamePlayLong", 0.8f, true, true), (menuMusic.clip.name, menuMusic.volume, menuMusic.loop, menuMusic.isPlaying));

            var manager = Manager();
            manager.PlaySound("Music");
            Assert.True(manager.soundsEn[0].source.isPlaying);
            Assert.False(manager.soundsEn[1].source.isPlaying);

            manager.SetMasterVolume(0.5f);
            manager.SetSoundTypeVolume(0.5f, SoundType.Music);
            // Music gives 0.8 × 0.5 master × 0.5 type = 0.2. The effect keeps type volume 1, so it
            // gives 0.6 × 0.5 = 0.3.
            Assert.Equal(0.2f, manager.soundsEn[0].source.volume, 5);
            Assert.Equal(0.3f, manager.soundsEn[1].source.volume, 5);
        }

        [Fact]
        public void SavedVolumesComeBackInANewManager() {
            var manager = Manager();
            manager.SetMasterVolume(0.5f);
            manager.SetSoundTypeVolume(0.3f, SoundType.Music);
            manager.SetSoundTypeVolume(0.4f, SoundType.Effects);
            manager.SaveAudioSettings();

            var loaded = Manager();
            // The second manager gets no setter calls, so these volumes must come from the saved
            // settings: 0.8 × 0.5 × 0.3 = 0.12 and 0.6 × 0.5 × 0.4 = 0.12.
            Assert.Equal(0.8f * 0.5f * 0.3f, loaded.soundsEn[0].source.volume, 5);
            Assert.Equal(0.6f * 0.5f * 0.4f, loaded.soundsEn[1].source.volume, 5);
        }

        [Fact]
        public void AnUnknownNameLogsAnErrorAndPlaysNothing() {
            var manager = Manager();
            var error = new StringWriter();
            TextWriter standardError = Console.Error;
            // Console.Error is swapped only around the call and restored in finally, so a throwing
            // PlaySound cannot leave later tests writing into this buffer.
            Console.SetError(error);
            try {
                // The name is lower case while the sound is "Music", so the lookup is expected to
                // match names exactly, case included.
                manager.PlaySound("music");
            } finally {
                Console.SetError(standardError);
            }
            Assert.Equal("Sound music not found!", error.ToString().Trim());
            Assert.DoesNotContain(manager.soundsEn, sound => sound.source.isPlaying);
        }

        [Fact]
        public void ARussianManagerSetsUpAndPlaysOnlyItsOwnList() {
            var manager = Manager(Locale.Rus);
            manager.PlaySound("Музыка");
            manager.PlaySound("Music");
            Assert.True(manager.soundsRus[0].source.isPlaying);
            Assert.Equal(0.5f, manager.soundsRus[0].source.volume, 5);
            // Only the current locale's list gets AudioSources, so the English "Music" call finds
            // nothing to play.
            Assert.All(manager.soundsEn, sound => Assert.Null(sound.source));
        }
    }
}
