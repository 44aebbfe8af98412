/*
 * Drives one hero's avatar: a Spine skeleton that idles and plays a fire animation, a gravestone
 * shown while the hero is dead, and a projectile for ranged heroes. Setup comes first and stores
 * the hero and its avatar definition, which every later method reads. Display loads the skeleton
 * data and hooks animation events, either from Setup or later from OnEnable. Attack plays the fire
 * animation, and its FIRE Spine event either strikes directly or launches the projectile, whose
 * arrival strikes and raises OnProjectileStrike.
 */
using Assets.Scripts.Sets;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.WorldLayer;
using Dorlezo.Heros;
using Dorlezo.Util.Extensions;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Heros
{

    public class HeroController : MonoBehaviour
    {

        private const string IDLE = "IDLE";
        private const string FIRE = "FIRE";


        [SerializeField]
        private SkeletonAnimation gravestone;

        [SerializeField]
        private float attackTimeout = 10.0f;

        [SerializeField]
        private HeroProjectile m_projectile;

        [SerializeField]
        private MeshRenderer m_mesh_renderer;

        [SerializeField]
        [Header("Skeleton")]
        private SkeletonAnimation skeleton;

        [SerializeField]
        private UnityEvent onDeath;
        /// <summary>
        /// Starts with an empty handler, so Invoke in ProjectileStrike works with no subscribers.
        /// </summary>
        public event Action<Vector3> OnProjectileStrike = (v) => { };

        private HeroAvatarDefinition definition;
        public int LayerOrder
        {
            get { return m_mesh_renderer.sortingOrder; }
        }

        private IHero m_hero;

        private bool m_ranged;

        /// <summary>
        /// Set from Attack until the FIRE event, the animation end or the timeout clears it; while
        /// set, a new Attack fires at once instead of restarting the animation.
        /// </summary>
        private bool attacking = false;
        /// <summary>
        /// Keeps Display from running twice, which would add a second animation event handler.
        /// </summary>
        private bool displayed = false;

        public bool Spawning { get; set; }
        
        private IEnumerator timeout;

        private Spine.Bone fireBone;
        
        /// <summary>
        /// The cast throws unless the hero's definition is a HeroAvatarDefinition.
        /// </summary>
        public void Setup(IHero hero, HeroMount mountData)
        {
            m_hero = hero;
            definition = (HeroAvatarDefinition) hero.Definition;
            gameObject.SetActive(hero.IsUnlocked);
            gravestone.gameObject.SetActive(!hero.State.Alive);
            // The mount type name (FLYING, CLIFF or GROUND) picks the gravestone animation.
            gravestone.AnimationName = mountData.MountType.ToString();
            gravestone.Reset();
            // A hero is ranged when its definition has a non-empty projectile resource.
            m_ranged = !definition.Projectile.IsEmpty;
            WorldLayerer.OnLayererReady += OnLayererReady;
            if (hero.State.Unlocked) Display();
        }

        public void Prestige()
        {
            // Restores the living avatar, then hides the whole object until something activates it
            // again.
            Respawn();
            gameObject.SetActive(false);
        }

        private void OnLayererReady()
        {
            // Ground heroes get their sorting order from the layerer by world position; others use
            // a fixed order from the definition. The gravestone gets the same layer and order.
            int layer = definition.Position == HeroPosition.GROUND
                            ? WorldLayerer.GetLayer(transform.position)
                            : definition.SpineSortingOrder;
            m_mesh_renderer.sortingLayerName = definition.SpineSortingLayer;
            m_mesh_renderer.sortingOrder = layer;
            MeshRenderer gravestoneRenderer = gravestone.GetComponent<MeshRenderer>();
            gravestoneRenderer.sortingLayerName = definition.SpineSortingLayer;
            gravestoneRenderer.sortingOrder = layer;
        }

        private void OnEnable()
        {
            // Covers a controller that Setup left inactive: once enabled and unlocked, the avatar
            // is displayed.
            if (m_hero != null && m_hero.State.Unlocked && !displayed)
            {
                Display();
            }
        }

        private void Display()
        {
            displayed = true;
            m_projectile.setSkeleton(definition.Projectile.Load());
            m_projectile.Lerp = definition.StraightProjectile;
            skeleton.skeletonDataAsset = definition.Character.Skeleton.Load();
            skeleton.Reset();
            skeleton.state.Event += OnAnimationEvent;

            SetAnimation(IDLE, true);
        }

        public void Attack()
        {

            // A second Attack during the fire animation fakes the FIRE event so the pending hit
            // happens now; the animation and its Complete handler keep running.
            if (attacking)
            {
                Spine.Event e = new Spine.Event(new Spine.EventData(FIRE));
                OnAnimationEvent(null, 0, e);
                return;
            }

            attacking = true;
            // The timeout keeps a skeleton with no FIRE event from leaving attacking set; the FIRE
            // handler stops it.
            timeout = AttackTimeout();
            StartCoroutine(timeout);

            SetAnimation(FIRE, false);
            skeleton.state.Complete += EndAttack;
        }

        private void EndAttack(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            attacking = false;
            // Unsubscribing keeps later animation completions from calling EndAttack again.
            skeleton.state.Complete -= EndAttack;
            SetAnimation(IDLE, true);
        }

        private void SetAnimation(string id, bool loop)
        {
            // Names are the character's prefix plus the id, so prefix P_ with FIRE gives P_FIRE;
            // nothing plays while the skeleton has no state.
            string animation = definition.Character.AnimationPrefix + id;
            if (skeleton.state != null)
            {
                skeleton.state.SetAnimation(0, animation, loop);
            }
        }

        public void Die()
        {
            attacking = false;
            skeleton.gameObject.SetActive(false);
            gravestone.gameObject.SetActive(true);
            onDeath.Invoke();
        }

        public void Respawn()
        {
            skeleton.gameObject.SetActive(true);
            gravestone.gameObject.SetActive(false);
        }
        
        private void OnAnimationEvent(Spine.AnimationState state, int trackindex, Spine.Event e)
        {
            if (e.Data.Name == FIRE)
            {
                attacking = false;
                StopCoroutine(timeout);
                if (m_ranged)
                {
                    projectileLaunch();
                }
                else
                {
                    m_hero.Strike();
                }
            }       
        }
        
        private IEnumerator AttackTimeout()
        {
            yield return new WaitForSeconds(attackTimeout);
            attacking = false;
            Debug.LogWarning("Attack timed out! There is probably no attack event on " + definition.Name);
        }

        private void projectileLaunch()
        {
            // Cached once found; while the bone is missing the lookup repeats on each launch.
            if (fireBone == null)
            {
                fireBone = skeleton.Skeleton.FindBone(FIRE);
            }

            Spine.Bone bone = fireBone;

            if (bone == null)
            {
                Debug.LogWarning(string.Format("Skeleton '{0}' does not have a '{1}' bone on hero {2}", skeleton.name, FIRE, m_hero.Definition.Name));
                return;
            }

            // The bone position is in skeleton space, so it is scaled by the avatar's local scale
            // and added to its world position.
            Vector3 start =
                transform.position
                + new Vector3(
                    bone.worldX*transform.localScale.x,
                    bone.WorldY*transform.localScale.y);


            Vector3 target = EnemyTracker.EnemyPosition;
            // The aim point is pulled back from the enemy centre toward the start by the enemy
            // radius: enemy (10,0), start (0,0), radius 2 gives (8,0). MoveTowards stops at the
            // start if that is closer than the radius.
            Vector3 actual = Vector3.MoveTowards(target, start, EnemyTracker.EnemyRadius);

            m_projectile.launch(
                definition.ProjectileSpeed,
                start,
                bone.WorldRotation,
                actual,
                ProjectileStrike);
        }

        private void ProjectileStrike(Vector3 position)
        {
            m_hero.Strike();
            OnProjectileStrike.Invoke(position);
        }

    }

}
