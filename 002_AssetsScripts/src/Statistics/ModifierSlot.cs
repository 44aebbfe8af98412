/*
 * Shows how far a registry value has moved from its configured base, as a signed whole percentage.
 * Start looks up the live value by the entry's name, subscribes to its changes and draws once;
 * OnDestroy unsubscribes. Only float and rational values are handled, others throw
 * NotSupportedException.
 */
using Dorlezo.Balance;
using Dorlezo.Balance.ValueTypes;
using Dorlezo.GameMath;
using Dorlezo.InGameTabs;
using Dorlezo.Statistics;
using Dorlezo.Util;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Statistics
{
    public class ModifierSlot : MonoBehaviour
    {
        // Serialized privates
        [SerializeField]
        private Balance.RegistryEntry entry;
        [SerializeField]
        private Text labelText,
            valueText;


        // Privates
        private GenericDynamicValue value;


        private void Start()
        {
            // The live value is found by the entry's name, so the entry and the registry must use
            // the same name.
            this.value = Registry.GetGenericValue(this.entry.Name);
            this.value.OnChange += this.ValueChange;

            this.labelText.text = this.entry.ReadableName;

            this.ValueChange();
        }

        private void OnDestroy()
        {
            if (this.value != null)
                this.value.OnChange -= this.ValueChange;
        }

        private void ValueChange()
        {
            double baseValue = this.GetBaseDouble();
            double newValue = this.GetResultDouble();

            // Example: base 10 and current 12 give 0.2, shown as "+20%" in an English culture;
            // current 8 gives -0.2, and the format itself adds the minus sign.
            double percent = (newValue - baseValue)/baseValue;

            string prefix = percent > 0 ? "+" : string.Empty;

            this.valueText.text = prefix + percent.ToString("P0");

        }

        /// <summary>
        /// Reads the configured base as a float or rational entry value; any other kind throws
        /// NotSupportedException.
        /// </summary>
        private double GetBaseDouble()
        {
            var fValue = this.entry.GetValue() as FloatValue;
            if (fValue != null)
                return fValue;

            var rValue = this.entry.GetValue() as RationalValue;
            if (rValue != null)
                return rValue.Value.ToDouble();

            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Mirrors GetBaseDouble for the live value, accepting only float and Rational dynamic
        /// values.
        /// </summary>
        private double GetResultDouble()
        {
            var f = this.value as DynamicValue<float>;
            if (f != null)
                return f;

            var r = this.value as DynamicValue<Rational>;
            if (r != null)
                return r.Value.ToDouble();

            throw new System.NotSupportedException();
        }
    }
}
