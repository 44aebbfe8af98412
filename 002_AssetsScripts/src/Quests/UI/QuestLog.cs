using System.Linq;
using Dorlezo.Management;
using Dorlezo.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Quests.UI
{
    /// <summary>
    /// Lists the player's quests, each with its state and progress, and relists them whenever a
    /// quest is added or removed.
    /// </summary>
    public class QuestLog : MonoBehaviour
    {
        [SerializeField]
        private Text m_text;

        private QuestManager manager;

        private void Awake()
        {
            GameManager.OnGameStart += Init;
        }

        private void OnDestroy()
        {
            GameManager.OnGameStart -= Init;
        }

        private void Init()
        {
            manager = ManagerPack.GetManager<QuestManager>();
            manager.OnQuestAdded.StrippedEvent += Show;
            manager.OnQuestRemoved.StrippedEvent += Show;
            Show();
        }

        private void Show()
        {
            m_text.text = string.Join("\n", manager.Quests.Select(q => q.Data.Definition.SerializationKey + " " + q.Data.State + " " + q.Data.Progress).ToArray());
        }
    }
}
