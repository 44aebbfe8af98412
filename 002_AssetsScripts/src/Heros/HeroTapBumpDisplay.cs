/*
 * Shows the hero manager's tap damage bump factor in a UI text and refreshes it whenever the
 * manager raises its change event. The manager lookup and the subscription wait for game start.
 */
using UnityEngine;
using Dorlezo.Heros;
using Dorlezo.Management;
using Dorlezo.Balance;
using Dorlezo.Modifications;
using UnityEngine.UI;

namespace Assets.Scripts.Heros{
    public class HeroTapBumpDisplay : MonoBehaviour{

        [SerializeField]
        Text display;

        HeroManager manager;

        void Start(){
            GameManager.OnGameStart += GameStart;
        }

        void GameStart() {
            manager = ManagerPack.GetManager<HeroManager>();
            HeroManager.m_tap_bump_changed += Changed;
            Changed();
        }

        void Changed() {
            float value = manager.GetTapDamageBumpFactor();
            // "P1" gives one decimal place in percent form, so 0.125 shows as 12.5 with the
            // culture's percent sign.
            display.text = value.ToString("P1");
        }
    }
}
