using Dorlezo.Management;
using Dorlezo.Player;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Shows the tap-damage level each time the game starts.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class CurrentLevelDisplay : MonoBehaviour
    {
        [SerializeField] private string format = "Level: {0}";

        void Awake()
        {
            // This handler is never unsubscribed, so it runs after this object is destroyed.
            GameManager.OnGameStart += () =>
            {
                var text = GetComponent<Text>();
                var level = ManagerPack.GetManager<PlayerManager>().TapDamageAttribute.Level;
                text.text = string.Format(format, level);
            };
        }
    }
}
