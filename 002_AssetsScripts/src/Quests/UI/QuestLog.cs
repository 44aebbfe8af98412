using System;
using System.Linq;
using Dorlezo.Management;
using Dorlezo.Quests;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Quests.UI
{
    /// <summary>
    /// Lists the player's quests, each with its state and progress, and relists them whenever a
    /// quest is added or removed, and each frame for the changes of state and progress. A quest's
    /// buttons accept, turn in and abandon it by its key, each in its state only: accept an offered
    /// quest, abandon an accepted one.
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

        private void Update()
        {
            // A quest's trigger changes its state and progress without an event; the text changes
            // only when the list does.
            if (manager != null)
            {
                Show();
            }
        }

        public void Accept(string key)
        {
            manager.AcceptQuest(Find(key, QuestState.PENDING_ACCEPTANCE, "accepted").Data.Definition);
        }

        public void TurnIn(string key)
        {
            manager.TurnInQuest(Find(key).Data.Definition);
        }

        public void Abandon(string key)
        {
            manager.AbandonQuest(Find(key, QuestState.ACCEPTED, "abandoned"));
        }

        private Quest Find(string key)
        {
            return manager.Quests.First(q => q.Data.Definition.SerializationKey == key);
        }

        private Quest Find(string key, QuestState state, string action)
        {
            var quest = Find(key);
            if (quest.Data.State != state)
                throw new InvalidOperationException("Quest '" + key + "' can't be " + action + " now");
            return quest;
        }

        private void Show()
        {
            m_text.text = string.Join("\n", manager.Quests.Select(q => q.Data.Definition.SerializationKey + " " + q.Data.State + " " + q.Data.Progress).ToArray());
        }
    }
}
