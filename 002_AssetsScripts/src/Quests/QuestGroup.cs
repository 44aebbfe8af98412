using Dorlezo.Quests;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// A group of quests, abandoned or removed together; the asset name is its ID.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Quests/Group")]
    public class QuestGroup : ScriptableObject, IQuestGroup
    {
        public string ID { get { return name; } }
    }
}
