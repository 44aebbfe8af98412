namespace Assets.Scripts.UI
{
    /// <summary>
    /// Where an Occludable lies against the visible band.
    /// </summary>
    public enum OcclusionState
    {
        Visible,
        Left,
        Right
    }
}
