namespace Dorlezo.Balance
{
    /// <summary>
    /// A change of one registry value that grows with a level: ScalingStart + ScalingValue ×
    /// (level + ScalingOffset).
    /// </summary>
    public interface ILevelableModifierDefinition
    {
        string RegistryValue { get; }
        string ReadableName { get; }
        float ScalingValue { get; }
        float ScalingStart { get; }
        float ScalingOffset { get; }
        Modification Modification { get; }
    }
}
