/*
 * Plays scene-wide sound effects through one GlobalSounds instance. Awake stores that instance for
 * the static Play and prepares every SoundEntry, each of which collects the AudioSources on its
 * sourcesTarget. Play looks up the entry whose Sound matches and plays a random clip from it on
 * the next source in rotation. Static calls need a GlobalSounds to have already woken.
 */
using System;
using System.Linq;
using Dorlezo.Util;
using Dorlezo.Util.Extensions;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public class GlobalSounds : MonoBehaviour
    {
        [SerializeField] private SoundEntry[] entries;
        private static GlobalSounds instance;

        private int currentSource;

        void Awake()
        {
            Assert.Null(instance);
            instance = this;

            foreach (var e in entries)
            {
                // Caches each entry's sources here; an entry's Play depends on this having run.
                e.Start();
            }
        }

        public void PlayClip(GlobalSound sound)
        {
            // When several entries share a sound, the first one in the array is used.
            var entry = entries.FirstOrDefault(e => e.Sound == sound);
            Assert.NotNull(entry, "No entry found for " + sound + "!");
            entry.Play();
        }

        public static void Play(GlobalSound sound)
        {
            instance.PlayClip(sound);
        }
    }

    [Serializable]
    public class SoundEntry
    {
        [SerializeField] private GlobalSound sound;
        [SerializeField] private AudioClip[] clips;
        [SerializeField] private GameObject sourcesTarget;

        private AudioSource[] sources;
        private int currentSource;

        public void Start()
        {
            Assert.True(clips.Length > 0, "No clip found in " + sound + "!");
            sources = sourcesTarget.GetComponents<AudioSource>();
        }

        public void Play()
        {
            // Round-robin over the sources, so with three sources successive plays use 0, 1, 2, 0;
            // overlapping sounds can keep playing on different sources.
            var source = sources[currentSource++ % sources.Length];
            source.clip = clips.Random();
            source.Play();
        }

        public GlobalSound Sound
        {
            get { return sound; }
        }
    }
}
