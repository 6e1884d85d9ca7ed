namespace RentaZo.Translation
{
	/// <summary>
	/// The view that hosts the translation rows being edited (the translation grid, the segment
	/// list). Written from its implementers and the rows that hold it.
	/// </summary>
	public interface ITranslationContext
	{
		/// <summary>True until the first character is inserted after the document is opened.</summary>
		bool IsFirstInsertionOfTheSession { get; }
	}
}
