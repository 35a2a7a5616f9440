using System.Diagnostics;

namespace CALRERO
{
	/// <summary>
	/// A pair of ints compared by value, usable as a dictionary key.
	/// </summary>
	[DebuggerDisplay("({first}, {second})")]
	public class IntInt
	{
		public IntInt(int first, int second)
		{
			this.first = first;
			this.second = second;
		}

		public override bool Equals(object obj)
		{
			IntInt other = obj as IntInt;
			return other != null && first == other.first && second == other.second;
		}

		public override int GetHashCode()
		{
			return (first * 397) ^ second;
		}

		public override string ToString()
		{
			return string.Format("({0}, {1})", first, second);
		}

		public int first;
		public int second;
	}
}
