/*
 * Subscribes in Awake to the store front's loading-display event, whose handler receives whether
 * loading should show.
 */
using NordeVex.InAppPurchase;
using Dorlezo.Util;
using UnityEngine;


namespace Assets.Scripts.Utilities
{
    public class IAPLoading : MonoBehaviour
    {
        [SerializeField] private GameObject m_root;

        private void Awake()
        {
            IAPStoreFront.OnDisplayLoading += OnDisplayLoading;
        }

        private void OnDisplayLoading(bool loading)
        {
        }
    }
}
