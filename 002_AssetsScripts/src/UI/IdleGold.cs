/*
 * Runs the idle-gold bubble. The bubble is hidden on wake and shown with the amount when the
 * idle-gold manager reports loaded gold. Collecting it consumes the gold, drops it as coins and
 * shows a floating amount. Awake subscribes to the load, prestige, notification-save and
 * game-start events. Init, run on game start, fetches the manager that SaveNotifications and
 * CollectGold use. The gold field is shared by loading, collection and prestige, and both prestige
 * and collection reset it to zero.
 */
namespace Assets.Scripts.UI {
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    using System.Collections;

    using Dorlezo;
    using Dorlezo.GameMath;

    using Assets.Scripts.UI.Bubbles;
    using Assets.Scripts.Effects;
    using Assets.Scripts.Push;
    using Assets.Scripts.Utilities.Pool;

    public class IdleGold : MonoBehaviour {
        // Serialized
        [SerializeField]
        private int notificationID;
        [SerializeField]
        private string title;
        [SerializeField]
        private string message;
        [SerializeField]
        private Bubble m_bubble;
        [SerializeField]
        private float effectPeriod;
        [SerializeField]
        private GenericPool effectPool;
        [SerializeField]
        private UnityEvent onGoldAvailable;

        /// <summary>
        /// This is null until Init runs on game start.
        /// </summary>
        private Dorlezo.IdleGold idleGoldManager;

        /// <summary>
        /// Computed once, when the component is created, so later resolution changes are not
        /// reflected.
        /// </summary>
        private Vector3 m_screen_half = new Vector3(Screen.width, Screen.height) / 2;

        BigInteger gold;

        [SerializeField]
        private ObjectPool m_fontPool;

        [SerializeField]
        private Color m_textColor;

        /// <summary>
        /// Use this for initialization.
        /// </summary>
        private void Awake() {
            Dorlezo.IdleGold.OnIdleGoldLoaded.Event += IdleGoldLoaded;
            m_bubble.Hide();
            PushNotifications.OnNotificationsSave += SaveNotifications;
            Dorlezo.Player.PlayerManager.OnPrestige.Event += Prestige;
            GameManager.OnGameStart += Init;
        }

        /// <summary>
        /// Discards uncollected gold and hides the bubble.
        /// </summary>
        private void Prestige()
        {
            gold = 0;
            this.doneDropping();
        }

        private void SaveNotifications() {
            // The notification time comes from server time, so nothing is scheduled without a
            // connection.
            if (!Dorlezo.Timing.Time.HasConnection) {
                return;
            }
            PushNotifications notifications = PushNotifications.Instance;
            var delta = System.TimeSpan.FromHours(24);
            long seconds = (long)delta.TotalSeconds;
            // 24 hours is 86400 seconds of projected idle gold.
            BigInteger gold = idleGoldManager.CalculateGoldAfterTime(seconds, true);
            var time = Dorlezo.Timing.Time.ServerNow + delta;
            PushNotification notification = new PushNotification(title, string.Format(message, gold.ToReadable()), time);

            // The notification is built either way but sent only for a positive amount.
            if (gold > 0) {
                notifications.Notify(notificationID, notification);
            }
        }

        private void Init() {
            idleGoldManager = Dorlezo.Management.ManagerPack.GetManager<Dorlezo.IdleGold>();
        }

        private void IdleGoldLoaded(BigInteger amount) {
            m_bubble.Tracker.Clear();
            m_bubble.Show();
            m_bubble.Button.interactable = true;
            gold = amount;
            onGoldAvailable.Invoke();
            // This stops any coroutine started under the name "hide" on this component.
            StopCoroutine("hide");
        }

        /// <summary>
        /// This is passed to DropMulti as the callback for when the coins finish dropping.
        /// </summary>
        public void doneDropping() {
            m_bubble.Button.interactable = true;
            m_bubble.Hide();
        }

        public void CollectGold() {
            idleGoldManager.ConsumeIdleGold();
            // The button stays disabled during the drop so the same gold cannot be collected
            // twice.
            m_bubble.Button.interactable = false;
            GoldDropper.Instance.DropMulti(gold, m_bubble.transform.position, true, "idle gold", "idle gold", doneDropping);
            GameObject textObject = m_fontPool.getObject();
            Vector3 offset = new Vector3(-0.3f, 0.3f);
            // The text starts at the bubble offset by (-0.45, 0.45) in world units. It is
            // converted to a screen point and shifted by half the screen.
            textObject.GetComponent<FontObjectController>().setText(gold.ToReadable(), m_textColor, Camera.main.WorldToScreenPoint(m_bubble.transform.position + offset * 1.5f) - m_screen_half, offset, 0.01f, 1f);
            textObject.SetActive(true);
            gold = 0;
        }

        private IEnumerator ShowEffects() {
            while (m_bubble.gameObject.activeInHierarchy) {
                // Each wait comes before its spawn, so one last effect can appear after the bubble
                // hides mid-wait.
                yield return new WaitForSeconds(effectPeriod);
                effectPool.Spawn(m_bubble.transform.position);
            }
        }
    }
}
