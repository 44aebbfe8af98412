using Dorlezo.Management;

namespace Dorlezo.PlayerAbilities
{
    public interface IAbilityManagerData : IManagerData
    {
        /// <summary>
        /// Every ability, each saved under its GUID.
        /// </summary>
        IAbilityDefinition[] Definitions { get; }
    }
}
