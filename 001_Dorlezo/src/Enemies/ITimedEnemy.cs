namespace Dorlezo.Enemies
{
    /// <summary>
    /// An enemy that must be killed within MaxTime seconds.
    /// </summary>
    public interface ITimedEnemy : IEnemy
    {
        float RemainingTime { get; }
        float MaxTime { get; }
    }
}
