using Assets.Scripts.Utilities;
using Dorlezo.Quests;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// A set of quests replaced together, known by its asset's GUID.
    /// </summary>
    [CreateAssetMenu(menuName = "Data/Quests/Group")]
    public class QuestGroup : SerializableObject, IQuestGroup
    {
        public string ID
        {
            get { return GUID; }
        }
    }
}
