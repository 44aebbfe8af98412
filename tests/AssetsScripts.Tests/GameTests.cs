using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Sets;
using Assets.Scripts.UI.PlayerShop;
using Dorlezo.Enemies;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Management;
using Dorlezo.Managers;
using GameManager = Assets.Scripts.GameManager;
using UnityEngine;
using Xunit;

namespace AssetsScripts.Tests
{
    [Collection("unity")]
    public class GameTests : UnityTest
    {
        [Fact]
        public void HeroManagerDataHandsTheCoreCompoundingCostsAndFreshDefinitionCopies()
        {
            var list = DataList();
            new Dorlezo.Managers.GameManager(list, false);

            var heros = ManagerPack.GetManager<HeroManager>().Heros;
            Assert.Equal(new[] { "Knight", "Archer", "Mage" }, heros.Select(h => h.Definition.Name));
            Assert.Equal(new BigInteger[] { 20, 40, 80 }, heros.Select(h => h.Definition.InitialCost));
            Assert.NotSame(list.Heros.Definitions[0], list.Heros.Definitions[0]);
            Assert.Equal(new BigInteger(0), list.Heros.Definitions[0].InitialCost);
        }
    }
}
