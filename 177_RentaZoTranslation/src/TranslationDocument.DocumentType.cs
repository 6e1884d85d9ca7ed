namespace RentaZo.Translation
{
	/// <summary>
	/// Members of 177's older in-memory TranslationDocument (src/TranslationDocument.cs, a partial part of
	/// 022's class) that are in no part: written from their callers there.
	/// </summary>
	public partial class TranslationDocument
	{
		/// <summary>
		/// What an older in-memory translation document shows (DocType): a single document, a view of several
		/// documents, or a document filtered or sorted on the fly. Nested, so that it does not hide 071's
		/// DocumentTypes, which 022's files name DocumentType by a using alias.
		/// </summary>
		public enum DocumentType
		{
			Normal,
			View,
			DynamicView
		}

		/// <summary>
		/// Drops the find/replace marks of every row of the older data (UpdateBySourceContent clears the
		/// previous marks before it flags the rows it updates).
		/// </summary>
		private void ClearFindReplaceWarnings()
		{
			for (int i = 0; i < accessor.RowCount; i++)
				accessor.ClearFindReplaceMarks(i);
		}
	}
}
