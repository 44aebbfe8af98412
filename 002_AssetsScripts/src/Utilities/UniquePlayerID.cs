using System;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// An id made once per install and kept in PlayerPrefs, so it lasts until the saves are wiped.
    /// </summary>
    public static class UniquePlayerID
    {
        private const string KEY = "UniquePlayerID";

        public static string GetID()
        {
            string id = PlayerPrefs.GetString(KEY, "");
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(KEY, id);
                PlayerPrefs.Save();
            }
            return id;
        }
    }
}
