using UnityEngine;

namespace Assets.Scripts.Store
{
    /// <summary>
    /// A definition the store shows with an icon.
    /// </summary>
    public interface IStoreDefinition
    {
        Sprite StoreIcon { get; }
    }
}
