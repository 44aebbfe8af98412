/*
 * Drives a share screen. open applies the player shop look to the skeleton, fills in the level,
 * the prestige count and a summary of item modifiers, and enables the screen's objects. share
 * captures the render texture to a JPG file and opens the share sheet, and close hides the screen
 * and releases the texture. The managers are fetched in Init at game start, so open needs the game
 * to have started.
 */
using Assets.Scripts.UI.PlayerShop;
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.Items;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Player;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class PlayerShare : MonoBehaviour
    {
        [SerializeField]
        GameObject[] m_enableOnOpen;

        [SerializeField]
        RenderTexture m_renderSource;

        [SerializeField]
        SkeletonAnimation m_skeleton;

        [SerializeField]
        PlayerShop m_playerShop;

        [SerializeField]
        ShareSheetManager m_shareSheet;

        [SerializeField]
        Text m_prestige;

        [SerializeField]
        Text m_level;

        [SerializeField]
        Text m_stats;

        private ItemManager m_itemManager;
        private LevelManager m_levelManager;
        private PlayerManager m_playerManager;

        public SkeletonAnimation Skeleton
        {
            get
            {
                return m_skeleton;
            }
        }

        private void Awake()
        {
            GameManager.OnGameStart += Init;
        }

        private void Init()
        {
            m_levelManager = ManagerPack.GetManager<LevelManager>();
            m_playerManager = ManagerPack.GetManager<PlayerManager>();
            m_itemManager = ManagerPack.GetManager<ItemManager>();

            // Release the render target in case we open with the render target currently being active!
            m_renderSource.Release();
        }

        public void open()
        {
            m_playerShop.applyToSkeleton(m_skeleton);
            setState(true);
            m_level.text = "LEVEL " + m_playerManager.TapDamageAttribute.Level;

            int prestigeCount = m_playerManager.PrestigeCount;
            m_prestige.text = prestigeCount.ToString();
            // The prestige badge's parent stays hidden until the first prestige.
            m_prestige.transform.parent.gameObject.SetActive(prestigeCount > 0);

            IEnumerable<IModifierDefinition> modifiers = m_itemManager.GetModifiers();

            // Modifiers that share a readable name are merged into one line.
            IEnumerable<IGrouping<string, IModifierDefinition>> modifierGroups = modifiers.GroupBy(mod => mod.ReadableName);

            string modfierString = string.Empty;

            foreach (IGrouping<string, IModifierDefinition> pair in modifierGroups)
            {
                float sum = pair.Sum(
                    def =>
                    {
                        FloatValue f = def.Value as FloatValue;
                        // Values that are not FloatValue count as zero in the sum.
                        return f ?? 0.0f;
                    });

                // The sum is read as a factor around 1. Two 0.6 modifiers give 1.2 and a line like
                // "+20% Damage", a sum of 0.8 gives "-20%", and a sum of exactly 1 gives "+0%".
                // The exact text of the p format depends on culture.
                float value = Mathf.Abs(1.0f - sum);


                // Groups that sum to zero are left out.
                if (Mathf.Approximately(sum, 0.0f))
                    continue;

                modfierString += "\n" + String.Format("{0}{1:p} {2}", sum >= 1.0f ? "+" : "-", value, pair.Key);
            }
            m_stats.text = modfierString;
        }

        public void close()
        {
            setState(false);
            m_renderSource.Release();
        }

        void setState(bool state)
        {
            foreach (var obj in m_enableOnOpen)
                obj.SetActive(state);
        }

        public void share()
        {
            StartCoroutine(_share());
        }

        IEnumerator _share()
        {
            // Waiting for the end of the frame lets this frame's rendering finish before the
            // pixels are read.
            yield return new WaitForEndOfFrame();
            var previousActive = RenderTexture.active;
            // ReadPixels reads from the active render texture, so the share source is made active
            // here and the previous one is restored at the end.
            RenderTexture.active = m_renderSource;
            Texture2D target = new Texture2D(m_renderSource.width, m_renderSource.height, TextureFormat.RGB24, false);
            target.ReadPixels(new Rect(0, 0, m_renderSource.width, m_renderSource.height), 0, 0);
            byte[] bytes = target.EncodeToJPG();
            Destroy(target);
            // The image is saved under persistentDataPath with the share sheet's screenshot name
            // before the sheet is shown.
            File.WriteAllBytes(Application.persistentDataPath + "/" + m_shareSheet.m_screenshot_name + ".jpg", bytes);
            m_shareSheet.showShareSheet();
            RenderTexture.active = previousActive;
        }
    }
}
