/*
 * Formats a TimeSpan either as spelled-out units or as a clock string.
 */
using System;

namespace Assets.Scripts.Utilities.Extensions
{
    public static class TimeSpanExtension
    {
        /// <summary>
        /// Each unit appears once the absolute duration reaches about one of that unit, so 90
        /// minutes gives "1H 30min 0sec", or "1H 30min " with seconds off.
        /// </summary>
        public static string ToReadable(this TimeSpan span, bool seconds = true)
        {
            var sb = string.Format("{0}{1}{2}{3}", // Add the elements in as needed  
                span.Duration().TotalDays > .999 ? string.Format("{0:0}D ", span.Days) : string.Empty,
                span.Duration().TotalHours > .999 ? string.Format("{0:0}H ", span.Hours) : string.Empty,
                span.Duration().TotalMinutes > .999 ? string.Format("{0:0}min ", span.Minutes) : string.Empty,
                span.Duration().TotalSeconds > .999 && seconds ? string.Format("{0:0}sec", span.Seconds) : string.Empty);

            if (sb.EndsWith(", ")) sb = sb.Substring(0, sb.Length - 2);

            // Reached for spans under a second, or under a minute with seconds off.
            if (string.IsNullOrEmpty(sb)) sb = "0 seconds";

            return sb;
        }

        /// <summary>
        /// Under one hour this gives mm:ss, otherwise hh:mm:ss; the Days component is never shown,
        /// so 1 day 5 minutes prints "05:00".
        /// </summary>
        public static string ToClock(this TimeSpan t)
        {
            if (t.Hours < 1)
                return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);

            return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }
    }
}
