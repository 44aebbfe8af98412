namespace Dorlezo.Util.LitJson
{
    /// <summary>
    /// An asset known by a GUID that stays the same across saves.
    /// </summary>
    public interface ISerializableObject
    {
        string GUID { get; }
    }
}
