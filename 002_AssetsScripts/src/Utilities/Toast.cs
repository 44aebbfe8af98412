using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Shows a short message on screen through the pool named POOL_NAME, whose objects carry a
    /// ToastText. Toasts already showing move up one place for the new one. Without that pool the
    /// message goes to the log.
    /// </summary>
    public static class Toast
    {
        public const string POOL_NAME = "Toasts";

        public static void Popup(string message)
        {
            ObjectPool pool = PoolManager<string>.getPool(POOL_NAME);
            if (pool == null)
            {
                Debug.Log("Toast: " + message);
                return;
            }

            foreach (var shown in pool.Objects.Where(o => o.activeInHierarchy))
            {
                shown.GetComponent<ToastText>().increment();
            }

            // A pool that does not grow drops the message once every toast is showing.
            GameObject toast = pool.getObject();
            if (toast == null)
            {
                return;
            }
            toast.GetComponent<ToastText>().Text.text = message;
            toast.SetActive(true);
        }
    }
}
