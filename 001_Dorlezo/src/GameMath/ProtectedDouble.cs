/*
 * Keeps a double in tamper-checked form: its bit pattern, the bitwise complement of those bits, a
 * random salt, and a checksum equal to complement XOR salt. A second set of the same four fields
 * holds a fallback default value. Every read goes through getValue, which checks and repairs the
 * main set through handleCompromise and throws whenever it had to repair anything; getDefaultValue
 * repairs the fallback set without throwing. Arithmetic and comparison operators read their
 * operands this way and build a new instance, and implicit conversions from int or double give a
 * default of zero.
 */
using System;

namespace Dorlezo.GameMath
{
	public struct ProtectedDouble
	{
		/// <summary>
		/// Plain copy kept only for inspection; no check reads it, and getValue returns the value
		/// rebuilt from m_long_value instead.
		/// </summary>
		private double m_value;		// For debugging

		private long m_long_value;
		private long m_value_comp;
		private long m_value_rand;
		private long m_value_checksum;

		private long m_default_value;
		private long m_default_value_comp;
		private long m_default_value_rand;
		private long m_default_value_checksum;

		private bool m_compromised;
		/// <summary>
		/// False for a struct made by default(ProtectedDouble) or the parameterless constructor;
		/// getValue then resets every field to zero before reading.
		/// </summary>
		private bool m_initialized;

		/// <summary>
		/// Shared by all instances to draw salts, seeded from the clock's tick count truncated to
		/// int.
		/// </summary>
		private static readonly Random random = new Random((int)DateTime.Now.Ticks);

		public bool Initialized { get { return m_initialized; } }

		public ProtectedDouble(double initial_value, double default_value)
		{
			m_compromised = false;
			m_initialized = true;

			m_value = 0;

			m_long_value = 0;
			m_value_comp = 0;
			m_value_rand = 0;
			m_value_checksum = 0;

			m_default_value = 0;
			m_default_value_comp = 0;
			m_default_value_rand = 0;
			m_default_value_checksum = 0;

			calculateValue(initial_value);
			calculateDefaultValue(default_value);
		}
		/// <summary>
		/// Each binary operator keeps the left operand's default and drops the right one's, so the
		/// result falls back to the left operand's default if it is tampered with.
		/// </summary>
		public static ProtectedDouble operator +(ProtectedDouble c1, ProtectedDouble c2)
		{
			return new ProtectedDouble(c1.getValue() + c2.getValue(), c1.getDefaultValue());
		}
		public static ProtectedDouble operator +(ProtectedDouble c1, double c2)
		{
			return new ProtectedDouble(c1.getValue() + c2, c1.getDefaultValue());
		}
		public static ProtectedDouble operator -(ProtectedDouble c1, ProtectedDouble c2)
		{
			return new ProtectedDouble(c1.getValue() - c2.getValue(), c1.getDefaultValue());
		}
		public static ProtectedDouble operator -(ProtectedDouble c1, double c2)
		{
			return new ProtectedDouble(c1.getValue() - c2, c1.getDefaultValue());
		}
		public static ProtectedDouble operator -(ProtectedDouble c1)
		{
			return new ProtectedDouble(-c1.getValue(), c1.getDefaultValue());
		}
		public static ProtectedDouble operator *(ProtectedDouble c1, ProtectedDouble c2)
		{
			return new ProtectedDouble(c1.getValue() * c2.getValue(), c1.getDefaultValue());
		}
		public static ProtectedDouble operator *(ProtectedDouble c1, double c2)
		{
			return new ProtectedDouble(c1.getValue() * c2, c1.getDefaultValue());
		}
		public static ProtectedDouble operator /(ProtectedDouble c1, ProtectedDouble c2)
		{
			return new ProtectedDouble(c1.getValue() / c2.getValue(), c1.getDefaultValue());
		}
		public static ProtectedDouble operator %(ProtectedDouble c1, ProtectedDouble c2)
		{
			return new ProtectedDouble(c1.getValue() % c2.getValue(), c1.getDefaultValue());
		}
		/// <summary>
		/// Always throws, so Equals and anything built on it fail at run time; GetHashCode still
		/// hashes the current value.
		/// </summary>
		public override bool Equals(object obj)
		{
			throw new NotImplementedException("Don't compare doubles! D:");
		}
		public override int GetHashCode()
		{
			return (this.getValue()).GetHashCode();
		}
		public static bool operator >(ProtectedDouble c1, ProtectedDouble c2)
		{
			return c1.getValue() > c2.getValue();
		}
		public static bool operator >=(ProtectedDouble c1, ProtectedDouble c2)
		{
			return c1.getValue() >= c2.getValue();
		}
		public static bool operator <(ProtectedDouble c1, ProtectedDouble c2)
		{
			return c1.getValue() < c2.getValue();
		}
		public static bool op_LessThan(ProtectedDouble c1, double c2)
		{
			return c1.getValue() < c2;
		}
		public static bool operator <=(ProtectedDouble c1, ProtectedDouble c2)
		{
			return c1.getValue() <= c2.getValue();
		}
		public override string ToString()
		{
			return this.getValue().ToString();
		}
		/// <summary>
		/// Implicit conversions set the fallback default to zero.
		/// </summary>
		public static implicit operator ProtectedDouble(int val)
		{
			return new ProtectedDouble(val, 0);
		}
		public static implicit operator ProtectedDouble(double val)
		{
			return new ProtectedDouble(val, 0);
		}
		public static implicit operator double(ProtectedDouble val)
		{
			return val.getValue();
		}

		private void setupValues(double value, out long stored_value, out long comp_value, out long rand_value, out long checksum)
		{
			m_value = value;
			// Example: 1.0 is stored as the IEEE bits 0x3FF0000000000000 and its complement
			// 0xC00FFFFFFFFFFFFF; with salt r, the checksum is that complement XOR r.
			stored_value = BitConverter.DoubleToInt64Bits(value);
			comp_value = ~stored_value;

			// The salt lies in [0, int.MaxValue), so only the low 31 bits of the checksum differ
			// from the complement.
			rand_value = (int)random.Next(0, int.MaxValue);

			checksum = comp_value ^ rand_value;
		}
		private void calculateValue(double value)
		{
			setupValues(value, out m_long_value, out m_value_comp, out m_value_rand, out m_value_checksum);
		}
		/// <summary>
		/// Repairs a default-constructed instance first, then validates, so a tampered value
		/// surfaces as an exception from whichever operator or conversion read it.
		/// </summary>
		private double getValue()
		{
			if (!m_initialized)
			{
				Console.Write("ERROR: Not initialized! You can't use the default constructor D:");
				m_compromised = false;
				m_initialized = true;

				m_value = 0;

				m_long_value = 0;
				m_value_comp = 0;
				m_value_rand = 0;
				m_value_checksum = 0;

				m_default_value = 0;
				m_default_value_comp = 0;
				m_default_value_rand = 0;
				m_default_value_checksum = 0;

				calculateValue(0);
				calculateDefaultValue(0);
			}
			this.handleCompromise();
			return BitConverter.Int64BitsToDouble(m_long_value);
		}
		/// <summary>
		/// Returns false only when the value matches its complement and the checksum agrees; every
		/// other case repairs a field and then throws.
		/// </summary>
		private bool handleCompromise()
		{
			if (this.compareValue())
			{
				if (this.checkComp())
					return false;
				else
				{
					// The value and complement agree but the checksum does not, so the salt or
					// checksum was changed; the value is replaced with the default even though the
					// pair matched.
					m_long_value = BitConverter.DoubleToInt64Bits(this.getDefaultValue());
					throw new Exception("Complement compromised!");
				}
			}
			else
			{
				if (this.checkComp())
				{
					// The complement still fits the checksum, so the value is rebuilt from it.
					m_long_value = ~m_value_comp;
					throw new Exception("Compromised! D:");
				}
				else if (this.checkValue())
				{
					// The value's complement fits the checksum, so the stored complement is
					// rebuilt from the value.
					m_value_comp = ~m_long_value;
					throw new Exception("Compromised!");
				}
				else
				{
					// Nothing fits the checksum, so the value falls back to the default.
					m_long_value = BitConverter.DoubleToInt64Bits(this.getDefaultValue());
					throw new Exception("Compromised!");
				}
			}
		}
		private bool compareValue()
		{
			return m_long_value == ~m_value_comp;
		}
		private bool checkValue()
		{
			// The value is complemented first because the checksum was built from the complement.
			return (~m_long_value ^ m_value_rand) == m_value_checksum;
		}
		private bool checkComp()
		{
			return (m_value_comp ^ m_value_rand) == m_value_checksum;
		}

		private void calculateDefaultValue(double value)
		{
			setupValues(value, out m_default_value, out m_default_value_comp, out m_default_value_rand, out m_default_value_checksum);
		}
		/// <summary>
		/// Uses the same decision tree as handleCompromise but never throws. A repair from the
		/// checksum rebuilds all four default fields with a new salt, and a default that cannot be
		/// trusted is reset to 0.
		/// </summary>
		private double getDefaultValue()
		{
			if (this.compareDefaultValue())
			{
				if (!this.checkDefaultComp())
					this.calculateDefaultValue(0d);
			}
			else
			{
				if (this.checkDefaultComp())
					m_default_value = ~m_default_value_comp;
				else if (this.checkDefaultValue())
					this.calculateDefaultValue(BitConverter.Int64BitsToDouble(m_default_value));
				else
					this.calculateDefaultValue(0d);
			}
			return BitConverter.Int64BitsToDouble(m_default_value);
		}
		private bool compareDefaultValue()
		{
			return m_default_value == ~m_default_value_comp;
		}
		private bool checkDefaultValue()
		{
			return (~m_default_value ^ m_default_value_rand) == m_default_value_checksum;
		}
		private bool checkDefaultComp()
		{
			return (m_default_value_comp ^ m_default_value_rand) == m_default_value_checksum;
		}
	}
}
