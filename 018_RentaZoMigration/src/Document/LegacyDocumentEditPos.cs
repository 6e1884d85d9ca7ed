using System;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Data container for an edit position from the old codebase.
	/// It contains the ROW NUMBER of THE TARGET ROW;
	/// the character position in the target STRING VALUE OF THE TARGET ROW;
	/// and the Side of the document editor.
	/// </summary>
	[Serializable]
	class LegacyDocumentEditPos
	{
		/// <summary>
		/// A target row number and a character offset within that row's target string.
		/// </summary>
		public int Row;
		public int CharPos;
		/// <summary>
		/// The editor side, stored as a plain int.
		/// </summary>
		public int Side;
	}
}
