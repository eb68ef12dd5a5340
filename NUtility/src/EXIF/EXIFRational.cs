using System;

namespace NUtility.EXIF
{
	#region "Class: EXIFRational"

	/// <summary>
	/// Class to hold an EXIF rational datatype
	/// </summary>
	internal class EXIFRational
	{
		#region "Member variables"

		private int n;		// n or dividend
		private int d;			// d or divisor

		#endregion

		#region "Constructors"

		/// <summary> Create a rational using a pair of signed integers </summary>
		public EXIFRational(int n, int d)
		{
			this.n = n;
			this.d = d;

			// Simplify
			simplify(ref this.n, ref this.d);
		}

		/// <summary> Create a rational using a pair of unsigned integers </summary>
		public EXIFRational(uint n, uint d)
		{
			// Convert.ToInt32 throws OverflowException for values above int.MaxValue rather than
			// wrapping.
			this.n = Convert.ToInt32(n);
			this.d = Convert.ToInt32(d);

			// Simplify
			simplify(ref this.n, ref this.d);
		}

		/// <summary> Create a 0/0 rational </summary>
		public EXIFRational()
		{
			n = d = 0;
		}

		#endregion

		#region "Public methods"

		/// <summary> 
		/// Get a string representation of the rational, if the second parameter is null or missing
		/// it defaults to n/d.
		/// </summary>
		public string ToString(string sp)
		{
			// A null separator gives the form "n/d", e.g. 3/4 prints as "3/4".
			if (sp == null)
			{
				sp = "/";
			}
			return n.ToString()+sp+d.ToString();
		}

		/// <summary>
		/// Return a double representation of the rational as n/d rounded to 2dp
		/// </summary>
		public double ToDouble()
		{
			// A zero divisor yields 0.0 instead of infinity or NaN.
			if (d == 0)
			{
				return 0.0;
			}
			// Example: 1/3 gives 0.33, and 2/3 gives 0.67.
			return Math.Round(Convert.ToDouble(n) / Convert.ToDouble(d),2);
		}
		#endregion

		#region "Private methods"

		/// <summary> Divide both a and b by their greatest common divisor </summary>
		private void simplify(ref int a, ref int b)
		{
			// do nothing if a or b == 0
			if (a == 0 || b == 0)
			{
				// Zero operands are skipped, so 0/5 stays 0/5 rather than becoming 0/1.
				return;
			}
			// Find greatest common divisor
			int g = euclid(a, b);
			// Divide a and b by euclidian
			a = a / g;
			// Example: 6/8 has gcd 2 and becomes 3/4. With negative inputs the gcd can be
			// negative, which flips both signs.
			b = b / g;
		}

		/// <summary> 
		/// Euclid is a recursive algorithm which efficiently finds the greatest common divisor 
		/// of two integer numbers.
		/// </summary>
		private int euclid(int a, int b)
		{
			// if b == 0, return a, recursively call eculid with b and (a mod b)
			if (b == 0)
			{
				return a;
			}
			// Example: euclid(8,6) calls euclid(6,2), then euclid(2,0), which returns 2.
			return euclid(b, a%b);
		}
	
		#endregion
	}

	#endregion "Class: EXIFRational"
	}
