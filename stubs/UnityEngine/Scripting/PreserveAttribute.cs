// Stand-in for UnityEngine.Scripting (Unity engine): Preserve keeps code from being stripped by the
// build; here nothing is stripped.
using System;

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}
