using UnityEngine;

namespace Assets.Scripts.Utilities.Colors
{
    /// <summary>
    /// Tints one UI element. Each call replaces the tint, so tints never accumulate.
    /// </summary>
    public interface ElementColourer
    {
        void ModifyColor(Color color);

        Component Component { get; }
    }
}
