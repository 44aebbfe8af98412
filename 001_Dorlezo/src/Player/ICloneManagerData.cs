/*
 * Timing and size of the clone's attack sets that CloneManager reads, with times in seconds.
 */
using Dorlezo.Management;

namespace Dorlezo.Player
{
    public interface ICloneManagerData : IManagerData
    {
        int AttacksPerSet { get; }
        float StartClonePeriod { get; }
        float AttackSetPeriod { get; }
        float FirstAttackDelay { get; }
    }
}
