/*
 * Fills a label at Awake with a beta tag, the app version, the UniquePlayerID value and the
 * player's network IP.
 */
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Developer
{
    public class BetaCode : MonoBehaviour
    {
        [SerializeField]
        private Text text;

        private void Awake()
        {
            var id = UniquePlayerID.GetID();
            text.text = "BETA " + Application.version + " #" + id + " " + Network.player.ipAddress;
        }
    }
}
