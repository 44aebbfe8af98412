/*
 * A hero's balance entry, which exposes only a cost multiplier.
 */
namespace Dorlezo.Heros
{
    public interface IHeroBalanceData
    {
        double CostMultiplier { get; }
    }
}
