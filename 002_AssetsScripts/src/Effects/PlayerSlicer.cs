/*
 * Plays a one-shot Spine slice animation on one of several skeletons, optionally with a particle
 * burst. Awake looks up each skeleton's animation by name, then caches and stops its particle
 * system. Start hides every skeleton after one frame, and Slice turns the chosen skeleton back on
 * before playing. SetParticle swaps the particle material, or hides the particles when given null.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine;
using System.Collections;

namespace Assets.Scripts.Effects
{
    public class PlayerSlicer : MonoBehaviour
    {
        [SerializeField]
        private SkeletonAnimation[] animators;
        /// <summary>
        /// Names are matched to animators by index, so this array needs at least as many entries.
        /// </summary>
        [SerializeField]
        private string[] animationNames;
        [SerializeField]
        private bool useParticles;

        private Spine.Animation[] animations;
        private ParticleSystem[] particles;

        private void Awake()
        {
            animations = new Spine.Animation[animators.Length];
            particles = new ParticleSystem[animators.Length];

            for (int i = 0; i < animators.Length; ++i)
            {
                // Looked up once here, so Slice only has to set the cached animation.
                animations[i] = animators[i].skeletonDataAsset.GetAnimationStateData()
                    .SkeletonData.FindAnimation(animationNames[i]);

                if (useParticles)
                {
                    particles[i] = animators[i].GetComponentInChildren<ParticleSystem>(true);
                    particles[i].Stop();
                }
            }
        }

        IEnumerator Start()
        {
            // The skeletons stay active for their first frame and are hidden from then on.
            yield return 0;

            foreach (var animator in animators)
            {
                animator.gameObject.SetActive(false);
            }
        }

        public void Slice(int index)
        {
            // The index wraps around the animators; for example, 5 with 3 animators picks 2.
            index %= animators.Length;
            var animator = animators[index];

            if (!animator.gameObject.activeInHierarchy)
            {
                animator.gameObject.SetActive(true);
            }

            if (animations != null && animator.state != null)
            {
                // Plays on track 0 without looping, replacing whatever is running on that track.
                animator.state.SetAnimation(0, animations[index], false);
            }

            if (useParticles)
            {
                particles[index].Play();
            }
        }

        public void SetParticle(Material material)
        {
            // Any failure is logged together with the material instead of being thrown to the
            // caller.
            try
            {
                if (!useParticles)
                    return;

                foreach (var particle in particles)
                {
                    particle.gameObject.SetActive(material != null);
                    var renderer = particle.GetComponent<ParticleSystemRenderer>();
                    if (renderer != null)
                    {
                        renderer.sharedMaterial = material;
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Unable to set particles to " + material);
                Debug.LogException(ex);
            }
        }
    }
}
