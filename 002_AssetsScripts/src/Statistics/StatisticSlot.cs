/*
 * Shows one statistic as a label and formatted value, refreshed whenever the statistics manager
 * reports a new value. The label is the override or a title-cased form of the statistic's name.
 * The value is either hours to one decimal, or a number scaled by multiplier, optionally cut to a
 * number of decimal places, between prefix and suffix.
 */
using System;
using System.Globalization;
using Dorlezo.GameMath;
using Dorlezo.Statistics;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Statistics
{
    public class StatisticSlot : MonoBehaviour
    {


        // Serialized privates
        [Header("Statistic")]
        [SerializeField]
        private Dorlezo.Statistics.Statistic statistic;
        [SerializeField]
        private string nameOverride;

        [Header("Display")]
        [SerializeField]
        private Text label;
        [SerializeField]
        private Text value;

        [Header("Value Formatting")]
        [SerializeField]
        private bool time;
        [SerializeField]
        private string prefix,
            suffix;
        [SerializeField]
        private bool asDecimal;
        [SerializeField]
        private int truncate;

        [SerializeField]
        private float multiplier = 1;


        private void Start()
        {
            // Nothing is drawn until the manager calls UpdateValue.
            StatisticsManager.RegisterListener(this.statistic, this.UpdateValue);
        }

        private void UpdateValue(BigInteger newValue)
        {
            this.label.text = this.GetName();
            this.value.text = this.FormatValue(newValue);
        }
        private string GetName()
        {
            if (!string.IsNullOrEmpty(this.nameOverride))
                return this.nameOverride;

            // Example: a statistic named TOTAL_KILLS becomes "total kills" and then "Total Kills"
            // under the current culture.
            string label = this.statistic.ToString();
            label = label.Replace('_', ' ').ToLower();

            TextInfo info = CultureInfo.CurrentCulture.TextInfo;

            return info.ToTitleCase(label);
        }
        private string FormatValue(BigInteger intValue)
        {
            if (this.time)
                return this.FormatTime(intValue);

            string fValue = this.GetNumber(intValue);

            // Example: "3.14159" with truncate 2 finds the dot at 1 and keeps 4 characters,
            // "3.14". Text with no dot, or one at the start, is left whole.
            if (this.truncate > 0)
            {
                int index = fValue.IndexOf(".", StringComparison.Ordinal);
                if (index > 0)
                {
                    fValue = fValue.Substring(0, Math.Min(fValue.Length, index + this.truncate + 1));
                }
            }

            fValue = this.prefix + fValue + this.suffix;

            return fValue;
        }

        private string FormatTime(BigInteger intValue)
        {
            // The value is divided by 60 twice, so 5400 gives 1.5 and is shown as "1.5"; negative
            // results are clamped to 0.
            double time = intValue.Value;
            double minute = time / 60;
            double hour = minute / 60;

            if (hour < 0)
                hour = 0;

            // A fresh en-US format with a space as group separator, so 12345.6 hours shows as "12
            // 345.6" whatever the device culture.
            var nfi = new CultureInfo("en-US", false).NumberFormat;
            nfi.NumberGroupSeparator = " ";

            return hour.ToString("N1", nfi);
        }

        private string GetNumber(BigInteger intValue)
        {
            if (this.asDecimal)
            {
                // Parses the value's text as a float, then scales it by multiplier and formats it
                // in the current culture.
                double fValue = float.Parse(intValue.ToString());
                fValue *= this.multiplier;
                return fValue.ToString(CultureInfo.CurrentCulture);
            }

            // The non-decimal path scales with MultiplyFloating, keeping the big-number type, and
            // formats it as readable text.
            intValue = BigInteger.MultiplyFloating(intValue, this.multiplier);
            return intValue.ToReadable(4, 2, string.Empty, false);
        }
    }
}
