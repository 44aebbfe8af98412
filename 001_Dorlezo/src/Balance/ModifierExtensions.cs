namespace Dorlezo.Balance
{
    public static class ModifierExtensions
    {
        /// <summary>
        /// Adds the modifier to its registry value; the result is what removes it again.
        /// </summary>
        public static RegistryValueModifier Apply(this IModifierDefinition definition)
        {
            var modifier = new RegistryValueModifier(definition.Modification, definition.Value);
            definition.LoadValue().AddModifier(modifier);
            return modifier;
        }

        public static GenericDynamicValue LoadValue(this IModifierDefinition definition)
        {
            return Registry.GetGenericValue(definition.RegistryValue);
        }

        public static string ReadableChange(this IModifierDefinition definition)
        {
            return new RegistryValueModifier(definition.Modification, definition.Value).ReadableChange();
        }

        /// <summary>
        /// The modifier at a level, ScalingStart + ScalingValue × (level + ScalingOffset), not yet
        /// added to its value.
        /// </summary>
        public static RegistryValueModifier CreateModifier(this ILevelableModifierDefinition definition, int level)
        {
            float amount = definition.ScalingStart + definition.ScalingValue * (level + definition.ScalingOffset);
            return new RegistryValueModifier(definition.Modification, new ValueTypes.FloatValue(amount));
        }
    }
}
