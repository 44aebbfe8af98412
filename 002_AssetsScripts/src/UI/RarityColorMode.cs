namespace Assets.Scripts.UI
{
    /// <summary>
    /// Manual takes the colour from the mapper's own entries by rarity ID; the Definition modes take
    /// the RarityDefinition's RGB or hue colour.
    /// </summary>
    public enum RarityColorMode
    {
        Manual,
        DefinitionRGB,
        DefinitionHSV
    }
}
