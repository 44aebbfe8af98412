namespace Assets.Scripts.Utilities
{
    /// <summary>
    /// The sounds GlobalSounds plays, each chosen by an entry in its inspector list.
    /// </summary>
    public enum GlobalSound
    {
        Click,
        Purchase,
        HollaDolla
    }
}
