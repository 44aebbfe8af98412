using UnityEngine;

namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// Base of the game's data assets: a name to show and look up by, and a GUID that saved state
    /// is matched by. The GUID is serialized with the asset; one left empty takes the asset's name
    /// when the asset wakes, so copies made afterwards keep it.
    /// </summary>
    public abstract class SerializableObject : ScriptableObject, Dorlezo.Util.LitJson.ISerializableObject
    {
        [SerializeField]
        private string guid;

        public virtual string Name
        {
            get { return name; }
        }

        public string GUID
        {
            get { return string.IsNullOrEmpty(guid) ? name : guid; }
        }

        private void Awake()
        {
            if (string.IsNullOrEmpty(guid))
            {
                guid = name;
            }
        }
    }
}
