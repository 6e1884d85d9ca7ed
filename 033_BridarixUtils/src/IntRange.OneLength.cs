namespace Bridarix.Utils
{
	public partial struct IntRange
	{
		/// <summary>
		/// The range of the one position <paramref name="start"/>.
		/// </summary>
		public static IntRange CreateFromStartWithOneLength(int start) => new IntRange(start, 1);

		/// <summary>
		/// True if the position lies in the range (End excluded).
		/// </summary>
		public bool Contains(int position) => position >= Start && position < End;
	}
}
