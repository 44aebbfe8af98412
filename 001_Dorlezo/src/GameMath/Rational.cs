using System;

namespace Dorlezo.GameMath
{
	/// <summary>
	/// Fraction of two longs; results are not always reduced, and the sign may sit on the
	/// denominator until GetReduced moves it.
	/// </summary>
	public class Rational
	{
		public long Numerator { get; private set; }
		public long Denominator { get; private set; }
		public static readonly Rational Zero = new Rational(0, 1);

		/// <summary>
		/// long.MaxValue / 10000, rounded down.
		/// </summary>
		private const long MAX_SIZE = 922337203685477;

		public Rational(Rational rational)
		{
			this.Numerator = rational.Numerator;
			this.Denominator = rational.Denominator;
			this.Constrain();
		}

		public Rational(long numerator, Rational denominator) {
			Rational quotient = new Rational(numerator, 1)/denominator;
			this.Numerator = quotient.Numerator;
			this.Denominator = quotient.Denominator;
			this.Constrain();
		}

		public Rational(long numerator, long denominator)
		{
			this.Numerator = numerator;
			this.Denominator = denominator;
			this.Constrain();
		}

		/// <summary>
		/// Once the larger part reaches MAX_SIZE, both parts are divided by the same whole factor,
		/// which keeps the ratio only approximately.
		/// </summary>
		private void Constrain()
		{
			long biggest_value = Math.Max(this.Numerator, this.Denominator);

			if (biggest_value < MAX_SIZE)
				return;

			long Factor = biggest_value / MAX_SIZE;
			this.Denominator /= Factor;
			this.Numerator /= Factor;
		}
		
		/// <summary>
		/// Converts this rational to a double
		/// </summary>
		public double ToDouble()
		{
			Rational fraction = this;
			return (double)fraction.Numerator / (double)fraction.Denominator;
		}

		/// <summary>
		/// Adjust this rational number to a different denominator, will only work if the scale factor between the denominator is a whole number
		/// If we can't do this, return the current rational unmodified
		/// </summary>
		public Rational ToDenominator ( long targetDenominator )
		{
			// Example: 3/4 to denominator 12 gives scale 3 and 9/12; a target of 10 is not a
			// multiple of 4, so the fraction comes back unchanged.
			Rational fraction = this;

			/* Can't shrink */
			if ( Math.Abs(targetDenominator) < Math.Abs(Denominator) ) { return fraction; }

			/* Quick check to see if this will even fit? */
			if ( targetDenominator % Denominator != 0 ) { return fraction; }

			//allow fractions like 13/5 to become 26/10
			if ( Denominator != targetDenominator )
			{
				long scale = targetDenominator / Denominator;
				fraction.Denominator = targetDenominator;
				fraction.Numerator *= scale;
			}

			return fraction;
		}

		/// <summary>
		/// Do a multiplication operation on two rational numbers
		/// </summary>
		public static Rational operator *(Rational fraction1, Rational fraction2)
		{
			long newnumerator = fraction1.Numerator * fraction2.Numerator;
			long newdenominator = fraction1.Denominator * fraction2.Denominator;
			return new Rational(newnumerator, newdenominator).GetReduced();
		}

		/// <summary>
		/// Do a division operation on two rational numbers
		/// </summary>
		public static Rational operator /(Rational fraction1, Rational fraction2)
		{
			//multiply by the reciprocal of f2
			return new Rational(fraction1 * fraction2.GetReciprocal()).GetReduced();
		}

		/// <summary>
		/// Do an addition operation on two rational numbers
		/// </summary>
		public static Rational operator +(Rational fraction1, Rational fraction2)
		{
			//sanity checking
			if ( fraction1.Denominator == 0 ) { return fraction2;	}
			if ( fraction2.Denominator == 0 ) { return fraction1; }

			//get our lowest common denominator
			long denom = getLCD ( fraction1.Denominator, fraction2.Denominator );

			//adjust both fractions to this denominator
			fraction1 = fraction1.ToDenominator ( denom );
			fraction2 = fraction2.ToDenominator ( denom );

			return new Rational(fraction1.Numerator + fraction2.Numerator, denom).GetReduced();
		}

		/// <summary>
		/// Return a reduced version of this rational number
		/// </summary>
		public Rational GetReduced() {
			Rational fraction = this;
			long gcd;

			// The gcd of n and 0 is |n|, so 0/5 reduces to 0/1.
			while (Math.Abs(gcd = getGCD(fraction.Numerator, fraction.Denominator)) != 1)
			{
				fraction.Numerator /= gcd;
				fraction.Denominator /= gcd;
			}

			// Keeps the sign on the numerator, e.g. 3/-4 becomes -3/4.
			if (fraction.Denominator < 0)
			{
				fraction.Numerator = -this.Numerator;
				fraction.Denominator = -this.Denominator;
			}

			return fraction;
		}

		/// <summary>
		/// Send back the equivalent of 1/this
		/// </summary>
		public Rational GetReciprocal() {
			return new Rational(this.Denominator, this.Numerator);
		}

		/// <summary>
		/// Truncate this value to a whole integer
		/// </summary>
		public long Round() {
			return this.Numerator / this.Denominator;
		}

		/// <summary>
		/// Tries continued fractions of growing depth until within precision, and throws
		/// ArgumentException once depth passes 10. Example: 0.75 gives 0, then 1, then 3/4.
		/// </summary>
		public static Rational ToRational(double target, double precision)
		{
			Rational result = Zero;
			int depth = 0;

			while (Math.Abs(target - result.ToDouble()) > precision)
			{
				if (depth > 10)
					throw new System.ArgumentException("target", "precision");
				result = GetNearestRationalNumber(target, 0, depth++);
			}

			return result;
		}

		/// <summary>
		/// Get an approximation of a rational number from a real number
		/// </summary>
		private static Rational GetNearestRationalNumber(double number, long currentStep, long maximumSteps) {
			// Checked cast, so numbers outside the long range throw OverflowException.
			long floor = checked((long)number);
			double remainder = number - floor;
			
			//if we are still far from any integers
			if (currentStep < maximumSteps && remainder != 0)
				return new Rational(floor, 1) + new Rational(1, GetNearestRationalNumber(1 / remainder, ++currentStep, maximumSteps));
			return new Rational(floor, 1);
		}

		/// <summary>
		/// Return greatest common denominator of two numbers, using Euclid's alg
		/// </summary>
		private static long getGCD(long a, long b)
		{
			a = Math.Abs(a);
			b = Math.Abs(b);

			while (a != 0 && b != 0)
			{
				if (a > b)
					a %= b;
				else
					b %= a;
			}

			if (a == 0)
				return b;
			return a;
		}

		/// <summary>
		/// Get the least common denominator for two fractions
		/// </summary>
		private static long getLCD(long a, long b)
		{
			// a*b is formed before dividing by the gcd.
			return a * b / getGCD(a, b);
		}

		public override string ToString()
		{
			return Numerator + "/" + Denominator;
		}
	}
}
