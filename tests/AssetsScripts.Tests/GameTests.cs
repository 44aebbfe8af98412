using System.Linq;
using Assets.Scripts.UI.PlayerShop;
using Dorlezo.GameMath;
using Dorlezo.Heros;
using Dorlezo.Management;
using Dorlezo.Managers;
using UnityEngine;
using Xunit;
using GameManager = Assets.Scripts.GameManager;
using Object = UnityEngine.Object;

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

        [Fact]
        public void TheUnityGameManagerBuildsTheCoreGameFromItsDataAssetsAndATapReachesTheEnemy()
        {
            // The game scene as the player builds it, its art and level sets from the game data,
            // with a ManagerDataList of these data assets.
            PlayerLoop.DataFolder = null;
            Player.GameScene.SplashStartup(null);
            PlayerLoop.Deferred(() =>
            {
                Player.GameScene.Build();
                Set(Object.FindObjectsOfType<GameManager>()[0], "dataList", DataList());
                var shop = Object.FindObjectsOfType<PlayerShop>()[0];
                Set(shop, "m_applicationOrder", new[] { Weapon });
                Set(shop, "m_swipeCategory", Weapon);
            });
            PlayerLoop.RunFrame();

            Assert.True(GameManager.Started);
            Assert.Equal(new[] { "Knight", "Archer", "Mage" }, ManagerPack.GetManager<HeroManager>().Heros.Select(h => h.Definition.Name));
            BigInteger health = EnemyManager.Enemy.Health;
            Assert.Equal(1, PlayerLoop.SendMessage("GameManager", "PlayerTap", null));
            Assert.True(EnemyManager.Enemy.Health < health);
        }
    }
}
