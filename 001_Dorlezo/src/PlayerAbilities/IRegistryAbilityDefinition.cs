using Dorlezo.Balance;

namespace Dorlezo.PlayerAbilities
{
    /// <summary>
    /// An ability that changes a registry value by its effect while active.
    /// </summary>
    public interface IRegistryAbilityDefinition : IAbilityDefinition
    {
        string RegistryValue { get; }
        string ReadableName { get; }
        Modification Modification { get; }
    }
}
