/*
 * Pools impact animations for ranged hero strikes, with one pool per strike definition shared by
 * every hero that uses it. IncreasePoolForHero creates the pool on demand and adds enough
 * instances for that hero's overlapping strikes. Strike then takes an active instance, moves it to
 * the impact point and plays its sound.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Extensions;
using Assets.Scripts.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Heros.HeroStrikeEffects
{
    public class HeroStrikePool : MonoBehaviour
    {

        [SerializeField]
        private GameObject prefab;

        [SerializeField]
        private float updatePeriod;

        /// <summary>
        /// Stays null until a hero with a strike is added, so Strike needs IncreasePoolForHero to
        /// have run for that strike first.
        /// </summary>
        private Dictionary<HeroStrikeDefinition, Pool<PoolableSpineAnimation>> strikes;
        
        public void Strike(HeroStrikeDefinition strike, Vector3 position)
        {
            Pool<PoolableSpineAnimation> pool = strikes[strike];
            PoolableSpineAnimation animation = pool.LoadActiveObject();
            animation.transform.position = position;
            animation.GetComponent<AudioSource>().Play();
        }

        public void IncreasePoolForHero(HeroAvatarDefinition hero)
        {
            HeroStrikeDefinition strike = hero.ProjectileStrike;
            // Heroes without a strike add nothing.
            if (strike == null) return;

            if (strikes == null)
            {
                strikes = new Dictionary<HeroStrikeDefinition, Pool<PoolableSpineAnimation>>();
            }

            Pool<PoolableSpineAnimation> pool;
            if (!strikes.TryGetValue(strike, out pool))
            {
                pool = CreatePool();
                strikes.Add(strike, pool);
            }

            float estimatedSize = EstimateIndividualSize(hero);
            int size = Mathf.CeilToInt(estimatedSize);

            for (int i = 0; i < size; i++)
            {
                pool.AddObject(InstantiateStrike(strike), false);
            }
        }

        private float EstimateIndividualSize(HeroAvatarDefinition hero)
        {
            // The count is how many strikes start during one animation: 2 attacks per second and a
            // 1.3 second animation give period 0.5 and 2.6, rounded up to 3. Zero attacks per
            // second gives an infinite period and no instances.
            float period = 1f/hero.AttacksPerSecond;
            // Uses the first animation of the strike skeleton, the impact that the pool plays.
            float duration = hero.ProjectileStrike.Animation.Load().GetSkeletonData(true).Animations.First().Duration;
            float length = duration/period;

            return Mathf.Ceil(length);
        }

        private Pool<PoolableSpineAnimation> CreatePool()
        {
            Pool<PoolableSpineAnimation> pool = new Pool<PoolableSpineAnimation>(transform);
            // Each pool's Update runs every updatePeriod seconds on a repeating timer.
            PermaTime.SetRepeatingTimer(updatePeriod, pool.Update);

            return pool;
        }

        private PoolableSpineAnimation InstantiateStrike(HeroStrikeDefinition definition)
        {
            PoolableSpineAnimation instance = prefab.CreateInstance<PoolableSpineAnimation>();

            SkeletonAnimation animation = instance.GetComponent<SkeletonAnimation>();
            animation.skeletonDataAsset = definition.Animation.Load();
            animation.Reset();

            AudioSource audioSource = instance.gameObject.GetAddComponent<AudioSource>();
            audioSource.clip = definition.Clip;

            return instance;
        }

    }
}
