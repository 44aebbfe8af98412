/*
 * Schedules a push notification for the earliest hero respawn whenever push notifications are
 * saved. The manager is fetched on game start. Save does nothing without a time connection;
 * otherwise it picks the unlocked dead hero with the smallest respawn time, formats the message
 * with its name and sends it for that time under the configured ID.
 */
using System.Linq;
using Assets.Scripts.Push;
using Dorlezo.Heros;
using Dorlezo.Management;
using Dorlezo.Timing;
using Dorlezo.Util.Extensions;
using UnityEngine;

namespace Assets.Scripts.Heros
{
    public class HeroReviveNotification : MonoBehaviour
    {

        [SerializeField]
        private int notificationID;

        [SerializeField]
        private string title;
        [SerializeField]
        private string message;

        private HeroManager manager;

        void Awake()
        {
            PushNotifications.OnNotificationsSave += Save;
            GameManager.OnGameStart += GameStart;
        }

        void GameStart()
        {
            manager = ManagerPack.GetManager<HeroManager>();
        }

        void Save()
        {
            if (!Dorlezo.Timing.Time.HasConnection) return;
            
            IHero hero = manager.Heros
                .Where(h => h.State.Unlocked && !h.State.Alive)
                .MinBy(h => h.State.RespawnTime);

            if (hero == null) return;

            string heroMessage = string.Format(message, hero.Name);

            PushNotification notification = new PushNotification(title, heroMessage, hero.State.RespawnTime);
            PushNotifications.Instance.Notify(notificationID, notification);
        }

    }
}
