namespace Dorlezo.Chests
{
    /// <summary>
    /// Opening a chest early costs CostPerPeriod premium for each started CostPeriodMinutes of
    /// unlock time left.
    /// </summary>
    public interface IChestData
    {
        int CostPeriodMinutes { get; }

        int CostPerPeriod { get; }
    }
}
