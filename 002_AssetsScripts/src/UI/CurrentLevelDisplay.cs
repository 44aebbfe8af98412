/*
 * Writes the player's TapDamageAttribute level into this Text on each game start, through format.
 * With the default format, level 7 reads "Level: 7". It subscribes in Awake and unsubscribes in
 * OnDestroy.
 */
using Dorlezo.Management;
using Dorlezo.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(Text))]
    public class CurrentLevelDisplay : MonoBehaviour
    {
        [SerializeField] private string format = "Level: {0}";

        private System.Action onGameStart;

        void Awake()
        {
            // Kept in a field so OnDestroy can unsubscribe it.
            GameManager.OnGameStart += onGameStart = () =>
            {
                var text = GetComponent<Text>();
                var level = ManagerPack.GetManager<PlayerManager>().TapDamageAttribute.Level;
                text.text = string.Format(format, level);
            };
        }

        void OnDestroy()
        {
            GameManager.OnGameStart -= onGameStart;
        }
    }
}
