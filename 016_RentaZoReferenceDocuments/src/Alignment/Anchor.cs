namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// An anchor point is a term which appears in the source and the target sentence too.
	/// This pair is called an anchor point.
	/// </summary>
	public class Anchor
	{
		/// <summary>
		/// The term.
		/// </summary>
		public string Text;
		/// <summary>
		/// The index if the TextUnit in the original source document.
		/// </summary>
		public int STextUnitIndex;
		/// <summary>
		/// The index if the TextUnit in the original target document.
		/// </summary>
		public int TTextUnitIndex;
		/// <summary>
		/// The position of the anchor point in the source TextUnit.
		/// </summary>
		public int SPosition;
		/// <summary>
		/// The position of the anchor point in the target TextUnit.
		/// </summary>
		public int TPosition;

		/// <summary>
		/// Constructor of the Anchor.
		/// </summary>
		public Anchor()
		{
		}
	}
}
