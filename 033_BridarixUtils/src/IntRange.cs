namespace Bridarix.Utils
{
	/// <summary>
	/// A run of positions given by its start and length.
	/// </summary>
	public struct IntRange
	{
		public readonly int Start;
		public readonly int Length;

		private IntRange(int start, int length)
		{
			Start = start;
			Length = length;
		}

		public static IntRange CreateFromStartLength(int start, int length) => new IntRange(start, length);
	}
}
