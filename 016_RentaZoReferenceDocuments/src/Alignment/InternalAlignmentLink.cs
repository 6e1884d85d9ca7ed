namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// Temporarily storage area for the links.
	/// Created by Algorithm only. Not used for output.
	/// </summary>
	public class InternalAlignmentLink
	{
		/// <summary>
		/// Source index.
		/// </summary>
		public int SourceIndex1;
		/// <summary>
		/// Target index.
		/// </summary>
		public int TargetIndex1;

		/// <summary>
		/// Type of the category of correspondent.
		/// </summary>
		public CorrespondenceType CorrespType;
		/// <summary>
		/// Segment link quite.
		/// </summary>
		public float Score;
	}
}
