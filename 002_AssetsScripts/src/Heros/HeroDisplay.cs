/*
 * Builds hero avatars at their mounts and turns hero events into animations, effects and
 * notifications. Awake sets the static Instance and subscribes to the hero manager's setup and
 * attack events. setupHeros maps each mount to its hero definition, subscribes to each hero's
 * ascend, level, death and revive events, and loads the unlocked heroes. Controllers are kept in
 * m_heros by definition, and every handler looks its hero up there.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using Dorlezo.Heros;
using Assets.Scripts.Heros.HeroStrikeEffects;
using Assets.Scripts.Notifications;
using Assets.Scripts.Utilities.Extensions;

namespace Assets.Scripts.Heros
{
    //Setups up hero and deals with animations on hero based on received events.
    public sealed class HeroDisplay : MonoBehaviour
    {
        [SerializeField]
        private GameObject mountParent;
        [SerializeField]
        private Transform m_heroParent;
        
        [SerializeField]
        private Notification m_hero_died;
        [SerializeField]
        private Notification m_hero_respawn;
        
        [SerializeField]
        private GameObject heroPrefab;
        [SerializeField]
        private HeroStrikePool strikePool;

        /// <summary>
        /// Keyed by hero definition; filled by LoadHero and replaced each time setupHeros runs.
        /// </summary>
        private Dictionary<IHeroDefinition, HeroController> m_heros;
        /// <summary>
        /// Mount rect for each hero definition, taken only from mounts that have a hero assigned.
        /// </summary>
        private Dictionary<IHeroDefinition, RectTransform> mounts;

        [SerializeField]
        private ObjectPool m_levelupEffects;
        [SerializeField]
        private ObjectPool m_purchaseEffects;
        [SerializeField]
        private ObjectPool m_ascendEffects;
        [SerializeField]
        private ObjectPool m_deathEffects;

        public static HeroDisplay Instance { get; private set; }

        void Awake()
        {
            Instance = this;
            hookupHeroManagers();
        }
        
        private void hookupHeroManagers()
        {

            //Hero Manager Events

            // First event to set up Hero Avatar displays with available Heros
            HeroManager.m_hero_setup.Event += setupHeros;

            // Listens for Hero attacks

            HeroManager.m_hero_attack.Event += heroAttack;

        }

        private void heroAscended(IHero hero)
        {
            showEffect(hero, m_ascendEffects, true);
        }

        private void heroDied(IHero hero)
        {
            m_heros[hero.Definition].Die();
            HeroAvatarDefinition definition = (HeroAvatarDefinition) hero.Definition;

            // A copy of the serialized template is filled in, so the template keeps its format
            // placeholders: the title receives the hero name and the message the death timer.
            Notification notification = new Notification(m_hero_died);
            notification.icon = definition.StoreIcon;
            notification.title = string.Format(notification.title, hero.Name);
            notification.message = string.Format(notification.message, hero.DeathTimer);
            
            showEffect(hero, m_deathEffects, false);
        
            NotificationManager.Enqueue(notification);

        }

        private void heroRespawn(IHero hero)
        {

            m_heros[hero.Definition].Respawn();
            HeroAvatarDefinition definition = (HeroAvatarDefinition) hero.Definition;

            Notification notification = new Notification(m_hero_respawn);
            notification.icon = definition.StoreIcon;
            notification.title = string.Format(notification.title, hero.Name);
            notification.message = string.Format(notification.message, hero.Name);
            
            NotificationManager.Enqueue(notification);
        
        }
        
        public void setupHeros(IHero[] heros)
        {

            m_heros = new Dictionary<IHeroDefinition, HeroController>();

            mounts =
                mountParent.GetComponentsInChildren<HeroMount>()
                .Where(h => h.Hero != null)
                .ToDictionary(h => (IHeroDefinition) h.Hero, h => h.Rect());

            // The cast requires every element to be a Hero; each lambda captures its own hero
            // local.
            foreach (Dorlezo.Heros.Hero h in heros)
            {
                Hero hero = h;

                h.OnAscend.Event += () => heroAscended(hero);
                h.OnLevelChange.Event += () => heroLevelChange(hero);
                h.OnDeath.Event += () => heroDied(hero);
                h.OnRevive.Event += () => heroRespawn(hero);
    
                // Locked heroes get their avatar later, from heroLevelChange.
                if (h.IsUnlocked) LoadHero(h);
            }
        }

        private void LoadHero(IHero hero)
        {
            HeroAvatarDefinition definition = (HeroAvatarDefinition) hero.Definition;
            
            // The strike pool grows before the avatar exists, so its strikes have a pool ready.
            strikePool.IncreasePoolForHero(definition);
            
            GameObject heroObject = Instantiate(heroPrefab);
            
            RectTransform mount;
            if (!mounts.TryGetValue(hero.Definition, out mount))
            {
                throw new Exception("Unable to find mount for hero: " + hero.Definition.Name + " = " + hero.Definition.GetHashCode());
            }
            
            PlaceHero(heroObject.transform, mount);
            HeroController heroController = heroObject.GetComponent<HeroController>();
            heroController.Setup(hero, mount.GetComponent<HeroMount>());
            
            if (definition.ProjectileStrike != null)
            {
                HeroStrikeDefinition strike = definition.ProjectileStrike;
                heroController.OnProjectileStrike += (v) => strikePool.Strike(strike, v);
            }

            // A dead hero loads showing its gravestone.
            if (!hero.State.Alive) heroController.Die();
            
            m_heros[hero.Definition] = heroController;
        }

        private void PlaceHero(Transform hero, RectTransform mount)
        {
            // The mount's local point at minus its anchored position gives a world point.
            // SetParent with false keeps the transform's local values, so that point becomes the
            // local position under m_heroParent.
            Vector2 point = -mount.anchoredPosition;
            Vector3 final = mount.TransformPoint(point);
            hero.transform.position = final;
            hero.transform.SetParent(m_heroParent, false);
        }

        public void prestige()
        {
            foreach (HeroController controller in m_heros.Values)
            {
                controller.Prestige();
            }
        }
        
        public void heroAttack(IHero hero)
        {
            m_heros[hero.Definition].Attack();
        }
        
        public void heroLevelChange(IHero hero)
        {
            // A hero reaching level 1 with no avatar yet gets a hidden one, which the purchase
            // effect below reveals.
            if (hero.Level == 1 && !m_heros.ContainsKey(hero.Definition))
            {
                LoadHero(hero);
                m_heros[hero.Definition].gameObject.SetActive(false);
            }
            // Spawning stops later level changes from starting a second purchase effect while one
            // plays; the effect's animation event activates the avatar and clears the flag.
            if (hero.IsUnlocked && !m_heros[hero.Definition].gameObject.activeInHierarchy && !m_heros[hero.Definition].Spawning)
            {
                m_heros[hero.Definition].Spawning = true;
                showEffect(hero, m_purchaseEffects, true,
                    () =>
                    {
                        m_heros[hero.Definition].gameObject.SetActive(true);
                        m_heros[hero.Definition].Spawning = false;
                    });
            }
            else
            {
                // Any other level change, including on a visible hero, plays the level-up effect.
                showEffect(hero, m_levelupEffects, true);
            }
        }

        private void showEffect(IHero hero, ObjectPool pool, bool setPosition, Action eventAction = null)
        {
            // Heroes with no loaded avatar get no effect.
            if (!m_heros.ContainsKey(hero.Definition))
            {
                return;
            }
            
            HeroController controller = m_heros[hero.Definition];
            GameObject effectObject = pool.getObject();
            effectObject.transform.position = controller.transform.position;
            HeroAvatarDefinition definition = hero.Definition as HeroAvatarDefinition;

            // The effect sits at the avatar's position and is sorted against the avatar's order.
            effectObject.GetComponent<HeroEffect>().Activate(definition, controller.LayerOrder, setPosition, eventAction);
        }
    }

}
