namespace RentaZo.CoreStructures {

	// ===============
	// PREVIEW HELPERS

	/// <summary>
	/// Segment part with single view, for previews.
	/// </summary>
	public class SegmentPartForPreview {

		/// <summary>
		/// Segment part.
		/// </summary>
		public readonly Segment SegmentPart;

		/// <summary>
		/// Preview identifier.
		/// </summary>
		public readonly string PreviewIdentifier;

		/// <summary>
		/// Starting whitespaces.
		/// </summary>
		public readonly FormattedString StartingWhitespaces;

		/// <summary>
		/// Ending whitespaces.
		/// </summary>
		public readonly FormattedString EndingWhitespaces;

		/// <summary>
		/// Segment index.
		/// </summary>
		public readonly int SegmentIndex;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="segmentPart">Segment part.</param>
		/// <param name="previewIdentifier">Preview identifier.</param>
		/// <param name="startingWhitespaces">Starting whitespaces.</param>
		/// <param name="endingWhitespaces">Ending whitespaces.</param>
		/// <param name="segmentIndex">Segment index.</param>
		public SegmentPartForPreview( Segment segmentPart, string previewIdentifier, FormattedString startingWhitespaces, FormattedString endingWhitespaces, int segmentIndex ) {
			// Whitespace strings are kept apart from the segment so the preview can emit them as
			// plain text around the part.
			this.SegmentPart = segmentPart;
			this.PreviewIdentifier = previewIdentifier;
			this.StartingWhitespaces = startingWhitespaces;
			this.EndingWhitespaces = endingWhitespaces;
			this.SegmentIndex = segmentIndex;
		}

	}
}
