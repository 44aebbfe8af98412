/*
 * Defers loading a target Loadable until both the game has started and the in-app store's products
 * are available. It either loads at once or waits for the store's products-loaded event.
 */
using NordeVex.InAppPurchase;
using static NordeVex.Promotions.Promotions;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Shop
{
    public class LoadOnPurchasing : MonoBehaviour
    {
        [SerializeField]
        GameObject target;

        void Start()
        {
            //Needs to load!
            GameManager.OnGameStart += Init;
        }

        void Init()
        {
            if (IAPStoreFront.ProductsLoaded)
            {
                Load();
            }
            else
            {
                // The loaded product array is not needed; its arrival only triggers the load.
                IAPStoreFront.OnProductsLoaded += (Product[] p) =>
                {
                    Load();
                };
            }
        }

        void Load()
        {
            // The target must carry a Loadable component.
            var loadable = target.GetComponent(typeof(Utilities.Setup.Loadable)) as Utilities.Setup.Loadable;
            loadable.Load();
        }
    }
}
