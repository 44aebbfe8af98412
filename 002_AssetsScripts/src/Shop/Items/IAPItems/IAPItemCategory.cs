/*
 * An asset type with no members, created from the Data/IAP Item Category menu, whose instances
 * only act as distinct references.
 */
using UnityEngine;

namespace Assets.Scripts.Shop.Items.IAPItems
{
    [CreateAssetMenu(menuName = "Data/IAP Item Category")]
    public class IAPItemCategory : ScriptableObject { }
}
