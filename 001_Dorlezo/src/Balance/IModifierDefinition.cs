namespace Dorlezo.Balance
{
    /// <summary>
    /// A change of one registry value by a fixed value.
    /// </summary>
    public interface IModifierDefinition
    {
        string RegistryValue { get; }
        Modification Modification { get; }
        GenericRegistryValue Value { get; }
        string ReadableName { get; }
        bool IsEmpty { get; }
    }
}
