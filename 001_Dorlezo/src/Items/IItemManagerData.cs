using System.Collections.Generic;
using Dorlezo.Management;

namespace Dorlezo.Items
{
    public interface IItemManagerData : IManagerData
    {
        /// <summary>
        /// The items of each category, in display order.
        /// </summary>
        Dictionary<ICategoryDefinition, IEnumerable<IItemDefinition>> Items { get; }

        /// <summary>
        /// The item each category gives for free, equipped while the category has no other.
        /// </summary>
        Dictionary<ICategoryDefinition, IItemDefinition> DefaultItems { get; }
    }
}
