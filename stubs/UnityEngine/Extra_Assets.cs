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

// Spine skins as far as the game's own PseudoSetSkin uses them: a skin names the attachment each slot
// shows under it, and a skeleton keeps the attachment set on each slot.
namespace Spine
{
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
            Attachments = new Dictionary<string, string>();
        }

        public string Name { get; private set; }

        // Slot name to attachment name.
        public Dictionary<string, string> Attachments { get; private set; }
    }

    public partial class SkeletonData
    {
        readonly Dictionary<string, Skin> m_Skins = new Dictionary<string, Skin>();

        // A skin the data lacks is an empty one, as an animation it lacks plays one second.
        public Skin FindSkin(string skinName)
        {
            Skin skin;
            if (!m_Skins.TryGetValue(skinName, out skin))
                m_Skins[skinName] = skin = new Skin(skinName);
            return skin;
        }
    }

    public partial class Skeleton
    {
        readonly Dictionary<string, string> m_Attachments = new Dictionary<string, string>();

        public void SetAttachment(string slotName, string attachmentName)
        {
            m_Attachments[slotName] = attachmentName;
        }
    }
}
