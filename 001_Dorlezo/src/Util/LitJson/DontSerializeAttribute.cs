using System;

namespace Dorlezo.Util.LitJson
{
    /// <summary>
    /// Marks a member that JsonMapper leaves out even though it is public or marked SerializeField.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DontSerializeAttribute : Attribute
    {
    }
}
