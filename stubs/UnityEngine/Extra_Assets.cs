// Stand-in additions for the Unity engine that the game's Assets-side utilities call:
// Resources.Load/UnloadAsset (over the same Resources folder of JSON files as Resources.LoadAll) and
// WWW.responseHeaders (the reply's headers, names upper-cased as Unity gives them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public static partial class Resources
    {
        // The asset at Resources/<path>.json; without a file a data asset type gets its blank
        // asset and an art or sound type a blank placeholder named after the path, as missing art
        // is elsewhere.
        public static T Load<T>(string path) where T : Object
        {
            var full = Path.Combine(Serializer.DataFolder, "Resources", path);
            var name = Path.GetFileName(full);
            var found = Serializer.LoadAll<T>(Path.GetDirectoryName(full)).FirstOrDefault(a => a.name == name);
            if (found != null)
                return found;
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
                return (T)Serializer.Asset(typeof(T));
            if (typeof(Component).IsAssignableFrom(typeof(T)) || typeof(T) == typeof(GameObject) || typeof(T).IsAbstract)
                return null;
            var placeholder = (T)Activator.CreateInstance(typeof(T), true);
            placeholder.name = name;
            return placeholder;
        }

        // Nothing is held that is not in use, so there is nothing to release.
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public partial class WWW
    {
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public Dictionary<string, string> responseHeaders { get { return isDone ? m_Headers : new Dictionary<string, string>(); } }

        void ReadHeaders(HttpResponseMessage response)
        {
            var headers = new Dictionary<string, string>();
            foreach (var header in response.Headers.Concat(response.Content.Headers))
                headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
            m_Headers = headers;
        }
    }
}
