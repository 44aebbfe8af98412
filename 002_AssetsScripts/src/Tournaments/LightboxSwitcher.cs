/*
 * On each enable it shows the join lightbox if the player has prestiged at least once and the
 * prerequisite lightbox otherwise, leaving exactly one of the two active.
 */
using Dorlezo.Management;
using Dorlezo.Player;
using UnityEngine;

namespace Assets.Scripts.Tournaments
{
    public class LightboxSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject prerequisiteLightbox;
        [SerializeField] private GameObject joinLightbox;

        private void OnEnable()
        {
            if (ManagerPack.GetManager<PlayerManager>().PrestigeCount > 0)
            {
                prerequisiteLightbox.SetActive(false);
                joinLightbox.SetActive(true);
            }
            else
            {
                prerequisiteLightbox.SetActive(true);
                joinLightbox.SetActive(false);
            }
        }
    }
}
