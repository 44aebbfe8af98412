using System.Collections.Generic;
using Assets.Scripts.UI.Scaling;
using Assets.Scripts.Utilities.Pool;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AssetsScripts.Tests
{
    /// <summary>
    /// UI helpers on the stand-in engine: objects that a screen hides and shows again.
    /// </summary>
    [Collection("unity")]
    public class UITests : UnityTest
    {
        // The idle gold effect's pool is hidden and shown with its screen: its periodic update
        // goes on, so an effect that has ended goes back to the pool.
        [Fact]
        public void AShownAgainPoolStillTakesBackEndedObjects()
        {
            var prefab = new GameObject("Effect");
            prefab.AddComponent<PoolableGameObject>();
            var go = new GameObject("Pool");
            go.SetActive(false);
            var pool = go.AddComponent<GenericPool>();
            Set(pool, "poolSize", 1);
            Set(pool, "updatePeriod", 0.1f);
            Set(pool, "prefab", prefab);
            go.SetActive(true);
            PlayerLoop.RunFrame();

            go.SetActive(false);
            go.SetActive(true);
            go.transform.GetChild(0).gameObject.SetActive(false);
            PlayerLoop.Run(0.5f);

            Assert.Single(Get<List<Poolable>>(Get<Pool<Poolable>>(pool, "pool"), "idle"));
        }

        // A grid scaled while its rect has no width yet (before layout) keeps the cells' aspect
        // for when it has one.
        [Fact]
        public void AGridScaledBeforeLayoutKeepsItsCellAspect()
        {
            var go = new GameObject("Grid");
            go.SetActive(false);
            var grid = go.AddComponent<GridLayoutGroup>();
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 2;
            grid.cellSize = new Vector2(100f, 50f);
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(0f, 100f);
            Set(go.AddComponent<GridScaler>(), "spacing", 0f);
            go.SetActive(true);
            PlayerLoop.RunFrame();

            rect.sizeDelta = new Vector2(400f, 100f);
            go.SetActive(false);
            go.SetActive(true);

            Assert.Equal(200f, grid.cellSize.x);
            Assert.Equal(100f, grid.cellSize.y);
        }
    }
}
