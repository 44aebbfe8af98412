namespace Dorlezo.Tutorials
{
    public enum TutorialState
    {
        /// <summary>
        /// Pending is zero, so a key missing from the save reads as Pending.
        /// </summary>
        Pending = 0,
        Progressing = 1,
        Complete = 2
    }
}
