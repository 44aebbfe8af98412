/*
 * A shop item that drops a batch of coins whose total is a multiple of the current level's gold
 * value plus a flat coin count. goldCount is recomputed on Init and on every level change, and
 * each level change also raises Change so shop views refresh. Each purchase starts a persistent
 * coroutine that drops coins spaced dropPeriod apart. The routines are kept in activeRoutines so
 * that a prestige can stop and clear them all.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Effects;
using Assets.Scripts.Shop.ShopCosts;
using Assets.Scripts.Utilities;
using Assets.Scripts.Utilities.Properties;
using Dorlezo.GameMath;
using Dorlezo.Managers;
using Dorlezo.Management;
using Dorlezo.Player;
using UnityEngine;

namespace Assets.Scripts.Shop.Items.GenericItems
{
    [CreateAssetMenu(menuName = "Data/Shop/Golden Shower")]
    public class GoldenShowerDefinition : GenericShopItemDefinition
    {
        [SerializeField] float multiplier;
        [SerializeField] int coins;
        [SerializeField] float dropPeriod;
        [SerializeField] int soundEffectModulous;
        
        LevelManager manager;
        BigInteger goldCount;

        List<Coroutine> activeRoutines;

        public override void Init()
        {
            base.Init();
            manager = ManagerPack.GetManager<LevelManager>();
            LevelManager.m_level_changed.StrippedEvent += OnLevelChange;
            UpdateGoldCount();

            PlayerManager.OnPrestige.Event += Prestige;
        }

        void Prestige()
        {
            if (activeRoutines == null)
            {
                return;
            }

            foreach (var routine in activeRoutines)
            {
                PermaTime.Stop(routine);
            }

            activeRoutines.Clear();
        }

        void OnLevelChange()
        {
            UpdateGoldCount();
            Change();
        }

        void UpdateGoldCount()
        {
            // For example, GoldValue 1000 with multiplier 2.5 and coins 10 gives 2500 + 10 = 2510.
            goldCount = BigInteger.MultiplyFloating(manager.CurrentLevel.GoldValue, multiplier) + coins;
        }

        public override void OnPurchase()
        {
            if (activeRoutines == null)
            {
                // The list is created on first purchase, so Prestige returns early if nothing was
                // ever bought.
                activeRoutines = new List<Coroutine>();
            }
            
            var drop = PermaTime.PermaCoroutine(Drop(goldCount));
            activeRoutines.Add(drop);
        }

        IEnumerator Drop(BigInteger gold)
        {
            // Splits the total evenly across the coin drops, so 2510 over 10 coins gives 251 per
            // drop. coins must be nonzero.
            var drop = new BigInteger(gold.Value / coins);

            for (int i = 0; i < coins; i++)
            {
                GoldDropper.Instance.DropFromHeight(drop, 6f, "golden shower", "golden shower");

                // soundEffectModulous must be nonzero. With 3, the sound plays on drops 0, 3, 6
                // and so on.
                if (i % soundEffectModulous == 0)
                    GlobalSounds.Play(GlobalSound.HollaDolla);

                yield return new WaitForSeconds(dropPeriod);
            }
        }

        public override string Description
        {
            get
            {
                // Appends the current total, formatted by ToReadable(4), to the inspector detail
                // text.
                return Detail + goldCount.ToReadable(4) + " Gold";
            }
        }
    }
}
