/*
 * A mutable string-and-integer pair with value equality: Equals, == and != compare both fields,
 * and the hash code XORs the two field hashes.
 */
using System.Diagnostics;

namespace CALRERO
{
	[DebuggerDisplay("({first}, {second})")]
	public class StringInt
	{
		public StringInt(string first, int second)
		{
			this.first = first;
			this.second = second;
		}

		public override bool Equals(object obj)
		{
			// Only another StringInt can be equal, and the check then defers to the field
			// comparison in the == operator.
			return obj is StringInt && this == (StringInt)obj;
		}

		public override int GetHashCode()
		{
			return this.first.GetHashCode() ^ this.second.GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("({0}, {1})", this.first, this.second);
		}

		public static bool operator ==(StringInt lhs, StringInt rhs)
		{
			return lhs.first == rhs.first && lhs.second == rhs.second;
		}

		public static bool operator !=(StringInt lhs, StringInt rhs)
		{
			return !(lhs == rhs);
		}

		public string first;
		public int second;
	}
}
