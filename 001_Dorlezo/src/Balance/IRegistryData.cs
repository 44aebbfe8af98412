using System.Collections.Generic;
using Dorlezo.Management;

namespace Dorlezo.Balance
{
    public interface IRegistryData : IManagerData
    {
        /// <summary>
        /// The base value of each registry key.
        /// </summary>
        Dictionary<string, GenericRegistryValue> BaseValues { get; }
    }
}
