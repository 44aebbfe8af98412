using System;
using System.Globalization;
using System.Text;

namespace Dorlezo.GameMath
{
    /// <summary>
    /// The gold and damage number: a whole number held in a double, so it reaches far past a long
    /// (and on to infinity) at the cost of precision in the low digits. Every result is truncated
    /// towards zero. A default(BigInteger) is zero and not Initialized.
    /// </summary>
    public struct BigInteger : IComparable<BigInteger>, IComparable
    {
        /// <summary>
        /// Suffixes of the powers of 1000; past T they run aa, ab, ... az, ba, ...
        /// </summary>
        private static readonly string[] UNITS = { "", "K", "M", "B", "T" };

        private readonly double m_value;
        private readonly bool m_initialized;

        public BigInteger(double value)
        {
            m_value = Math.Truncate(value);
            m_initialized = true;
        }

        public double Value { get { return m_value; } }

        public bool Initialized { get { return m_initialized; } }

        public static implicit operator BigInteger(int value) { return new BigInteger(value); }
        public static implicit operator BigInteger(long value) { return new BigInteger(value); }
        public static explicit operator BigInteger(Balance.DynamicValue<int> value) { return new BigInteger(value.Value); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.m_value + b.m_value); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.m_value - b.m_value); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.m_value * b.m_value); }
        public static BigInteger operator *(BigInteger a, int b) { return new BigInteger(a.m_value * b); }
        public static BigInteger operator *(BigInteger a, double b) { return MultiplyFloating(a, b); }

        public static bool operator >(BigInteger a, BigInteger b) { return a.m_value > b.m_value; }
        public static bool operator <(BigInteger a, BigInteger b) { return a.m_value < b.m_value; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.m_value >= b.m_value; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.m_value <= b.m_value; }

        public int CompareTo(BigInteger other) { return m_value.CompareTo(other.m_value); }
        public int CompareTo(object obj) { return CompareTo((BigInteger)obj); }
        public override bool Equals(object obj) { return obj is BigInteger && ((BigInteger)obj).m_value == m_value; }
        public override int GetHashCode() { return m_value.GetHashCode(); }

        /// <summary>
        /// Multiplies by a fraction and truncates the product: 1000 × 2.5 gives 2500, 3 × 0.5 gives 1.
        /// </summary>
        public static BigInteger MultiplyFloating(BigInteger value, double factor)
        {
            return new BigInteger(value.m_value * factor);
        }

        /// <summary>
        /// Whole-number division: 10 over 3 gives 3 with remainder 1.
        /// </summary>
        public static void Divide(BigInteger dividend, BigInteger divisor, out BigInteger quotient, out BigInteger remainder)
        {
            quotient = new BigInteger(dividend.m_value / divisor.m_value);
            remainder = new BigInteger(dividend.m_value - quotient.m_value * divisor.m_value);
        }

        /// <summary>
        /// A power left untruncated, to be multiplied into a BigInteger: 1.07 to the 2 is 1.1449.
        /// </summary>
        public static double Power(double value, int exponent)
        {
            return Math.Pow(value, exponent);
        }

        public static BigInteger Parse(string text)
        {
            return new BigInteger(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Short form: below 1000 the whole number and integerUnit; above it the number over the
        /// largest power of 1000 with that power's suffix (K, M, B, T, aa, ab...), shown with up to
        /// <paramref name="digits"/> significant digits but at most <paramref name="extraDigits"/>
        /// decimals, truncated. 1234567 with (4, 2) gives "1.23M". spaced puts a space before the
        /// suffix.
        /// </summary>
        public string ToReadable(int digits = 3, int extraDigits = 1, string integerUnit = "", bool spaced = false)
        {
            double value = m_value;
            if (double.IsInfinity(value) || double.IsNaN(value))
                return value.ToString(CultureInfo.InvariantCulture);

            double magnitude = Math.Abs(value);
            if (magnitude < 1000)
                return value.ToString("0", CultureInfo.InvariantCulture) + (spaced && integerUnit.Length > 0 ? " " : "") + integerUnit;

            int power = 0;
            while (magnitude >= 1000)
            {
                magnitude /= 1000;
                power++;
            }
            int whole_digits = magnitude >= 100 ? 3 : magnitude >= 10 ? 2 : 1;
            int decimals = Math.Max(0, Math.Min(extraDigits, digits - whole_digits));
            double scale = Math.Pow(10, decimals);
            double shown = Math.Truncate(magnitude * scale) / scale * Math.Sign(value);
            return shown.ToString("0." + new string('#', decimals), CultureInfo.InvariantCulture) + (spaced ? " " : "") + Unit(power);
        }

        private static string Unit(int power)
        {
            if (power < UNITS.Length)
                return UNITS[power];
            int index = power - UNITS.Length;
            var unit = new StringBuilder();
            unit.Append((char)('a' + index / 26 % 26));
            unit.Append((char)('a' + index % 26));
            return unit.ToString();
        }

        /// <summary>
        /// The whole number in invariant digits, so float.Parse reads it back.
        /// </summary>
        public override string ToString()
        {
            return m_value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
