namespace Bridarix.Utils
{
	/// <summary>
	/// A run of positions given by its start and length.
	/// </summary>
	public partial struct IntRange
	{
		public readonly int Start;
		public readonly int Length;

		private IntRange(int start, int length)
		{
			Start = start;
			Length = length;
		}

		public static IntRange CreateFromStartLength(int start, int length) => new IntRange(start, length);

		/// <summary>
		/// Start -1 and no length: "no range".
		/// </summary>
		public static readonly IntRange Invalid = new IntRange(-1, 0);

		public int End => Start + Length;

		public bool IsInvalid => Start == Invalid.Start && Length == Invalid.Length;

		public static IntRange CreateFromStartEnd(int start, int end) => new IntRange(start, end - start);

		/// <summary>
		/// True if the ranges overlap; ranges that only touch do not.
		/// </summary>
		public bool Intersect(IntRange obj) => obj.End > Start && End > obj.Start;

		public static bool operator ==(IntRange a, IntRange b) => a.Start == b.Start && a.Length == b.Length;

		public static bool operator !=(IntRange a, IntRange b) => !(a == b);

		public override bool Equals(object obj) => obj is IntRange && this == (IntRange)obj;

		public override int GetHashCode() => Start * 31 + Length;
	}
}
