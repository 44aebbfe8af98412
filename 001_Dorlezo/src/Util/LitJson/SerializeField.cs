using System;

namespace Dorlezo.Util.LitJson
{
    /// <summary>
    /// Marks a non-public field or property that JsonMapper saves as well.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SerializeField : Attribute
    {
    }
}
