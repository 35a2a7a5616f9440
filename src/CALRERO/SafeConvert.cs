/*
 * Parses table text into numbers with the invariant culture. When the text is null, malformed or
 * out of range, each method returns the caller's fallback (zero by default) instead of throwing.
 */
using System;
using System.Globalization;

namespace CALRERO
{
	/// <summary>
	/// Number parsing for table text that gives the fallback instead of throwing on bad input.
	/// </summary>
	public static class SafeConvert
	{
		public static short ToInt16(string s, short fallback = 0)
		{
			short v;
			// Integer style takes a sign and surrounding spaces but no decimal point, so "1.5"
			// falls back, and so does "40000", which overflows short.
			return short.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}

		public static int ToInt32(string s, int fallback = 0)
		{
			int v;
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}

		public static long ToInt64(string s, long fallback = 0)
		{
			long v;
			return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}

		public static float ToSingle(string s, float fallback = 0f)
		{
			float v;
			// Float style always reads '.' as the decimal point, so "1,5" falls back on any
			// device.
			return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}

		public static double ToDouble(string s, double fallback = 0.0)
		{
			double v;
			return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : fallback;
		}
	}
}
