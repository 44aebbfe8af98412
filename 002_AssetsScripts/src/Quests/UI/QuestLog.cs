using UnityEngine;

namespace Assets.Scripts.Quests.UI
{
    /// <summary>
    /// The quest log panel of the game scene.
    /// </summary>
    public class QuestLog : MonoBehaviour
    {
    }
}
