/*
 * Plays music tracks through an array of audio sources, cross-fading from one source to the next
 * on each change. The first track after startup or after re-enabling plays at once on the first
 * source; later tracks fade in over fadeTime. SetActive turns the music off but remembers the
 * requested track, and replays it when the music is switched back on.
 */
using Dorlezo.Util.Extensions;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    [RequireComponent(typeof(AudioSource))]
    public class Jukebox: MonoBehaviour
    {
        [SerializeField]
        private float fadeTime;
        [SerializeField]
        private AudioSource[] sources;

        /// <summary>
        /// Index of the source now playing, counted up without wrapping; -1 means nothing is
        /// playing.
        /// </summary>
        private int currentSource;
        private AudioClip previousTrack;

        private void Start()
        {
            currentSource = -1;
        }

        public void PlayTrack(AudioClip track)
        {
            // Asking for the track already playing does nothing; while disabled, the track is only
            // recorded.
            if (enabled && previousTrack == track)
            { return; }
            previousTrack = track;

            if (!enabled)
            { return; }

            if (currentSource == -1)
            {
                currentSource = 0;
                var source = sources[0];
                // All other sources are disabled so that only the first one is heard.
                sources.ForEach((s) => s.enabled = false);
                source.enabled = true;
                source.clip = track;
                source.Play();
                source.volume = 1;
            }
            else
            {
                StopAllCoroutines();
                StartCoroutine(CrossFade(track));
            }
        }

        public void SetActive(bool active)
        {
            if (!active && enabled)
            {
                enabled = false;
                StopAllCoroutines();
                sources.ForEach((s) => s.enabled = false);
                currentSource = -1;
            }
            else if (active && !enabled)
            {
                enabled = true;
                var track = previousTrack;
                // Cleared so that the same-track check in PlayTrack does not skip the replay.
                previousTrack = null;
                PlayTrack(track);
            }
        }
        

        
        private IEnumerator CrossFade(AudioClip newTrack) 
        {
           
            AudioSource source0 = sources[currentSource % sources.Length];
            currentSource++;            
            // The modulo cycles through the sources: with two sources, index 1 becomes 2, which
            // picks source 0.
            AudioSource source1 = sources[currentSource % sources.Length];
            
            source0.enabled = true;
            source1.enabled = true;
            
            source1.clip = newTrack;
            source1.Play();
            
            float time = 0;
            
            while (time < fadeTime)
            {
                time += Time.deltaTime;
                
                // The fade is linear: halfway through fadeTime, both sources are at 0.5 volume.
                float s1Fade = time / fadeTime;
                float s0Fade = 1 - s1Fade;
                
                source0.volume = s0Fade;
                source1.volume = s1Fade;
                
                yield return 0;
            }
            
            // The volumes are set exactly after the loop, because the last frame can overshoot
            // fadeTime.
            source0.volume = 0;
            source1.volume = 1;
            source0.enabled = false;
        }
    }
}
