using RentaZo.Controls.FindReplace;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// Speaks for a match location inside a set of documents.
	/// </summary>
	class FindInDocumentPosition
	{
		/// <summary>
		/// Index of the document in the searched set.
		/// </summary>
		public int DocumentIndex;
		public FindPosition PositionInsideDocument;
		public FindInDocumentPosition(int docIndex, FindPosition posInsodeDoc) { DocumentIndex = docIndex; PositionInsideDocument = posInsodeDoc; }
		/// <summary>
		/// Deep copy: the position inside the document is cloned too, so the copy can move
		/// independently.
		/// </summary>
		public FindInDocumentPosition Clone() { return new FindInDocumentPosition(DocumentIndex, PositionInsideDocument.Clone()); }
	}
}
