using System;

namespace Dorlezo.Util
{
    /// <summary>
    /// Drops an amount of a currency as collectables; instant_collect credits it at once.
    /// </summary>
    public interface IDropper<T>
    {
        void DropMulti(T amount, bool instant_collect, string itemID, string itemType, Action callback = null);
    }
}
