namespace RentaZo.ReferenceDocuments.Alignment
{
	using System.Collections;

	/// <summary>
	/// Each anchor point is a candidate for an anchor point.
	/// Every candidate belongs to a SourceDocument and a TargetDocument.
	/// A SourceDocument is a collection of TextUnits.
	/// </summary>
	public class AnchorCandidate
	{
		/// <summary>
		/// Collection of the indexes of the TextUnits.
		/// </summary>
		public ArrayList STextUnitIndexV = new ArrayList();
		/// <summary>
		/// Collection of the indexes of the TextUnits.
		/// </summary>
		public ArrayList TTextUnitIndexV = new ArrayList();

		/// <summary>
		/// Collection of the positions of a candidate in the SourceDocument.
		/// </summary>
		public ArrayList SPositionV = new ArrayList();
		/// <summary>
		/// Collection of the positions of a candidate in the TargetDocument.
		/// </summary>
		public ArrayList TPositionV = new ArrayList();

		/// <summary>
		/// Constructor of the AnchorCandidate.
		/// </summary>
		public AnchorCandidate()
		{
		}
	}

	/// <summary>
	/// More simple version of AnchorCandidate class.
	/// </summary>
	public class AnchorCandidatePoint
	{
		/// <summary>
		/// Text of the term.
		/// </summary>
		public string Text;
		/// <summary>
		/// The position of a candidate in s SegmentPair.
		/// </summary>
		public int Position;

		/// <summary>
		/// Constructor of the AnchorCandidatePoint.
		/// </summary>
		public AnchorCandidatePoint()
		{
		}
	}
}
