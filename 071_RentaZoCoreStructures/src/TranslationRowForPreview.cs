using System;

namespace RentaZo.CoreStructures {

	/// <summary>
	/// A row for preview purposes. Contains the preparsed source and the target text along structural label numbers and preview identifiers.
	/// </summary>
	public class TranslationRowForPreview {

		/// <summary>
		/// Full source segment.
		/// </summary>
		public readonly Segment Source;

		/// <summary>
		/// Full target segment.
		/// </summary>
		public readonly Segment Target;

		/// <summary>
		/// Structural labels. Same number as ExternalPreviewIdentifiers.
		/// </summary>
		public readonly int[] StructuralLabels;

		/// <summary>
		/// External preview identifiers. Same number as StructuralLabels.
		/// </summary>
		public readonly string[] ExternalPreviewIdentifiers;

		/// <summary>
		/// The leading whitespaces are parsed into this formatted string. May be null or empty.
		/// </summary>
		public readonly FormattedString StartingWhitespaces;

		/// <summary>
		/// The trailing whitespaces are parsed into this formatted string. May be null or empty.
		/// </summary>
		public readonly FormattedString EndingWhitespaces;

		/// <summary>
		/// True if segment is confirmed.
		/// </summary>
		public bool IsConfirmed;

		/// <summary>
		/// Segment index in document.
		/// </summary>
		public readonly int SegmentIndex;

		/// <summary>
		/// Document guid this row was imported from
		/// </summary>
		public readonly Guid SrcDocumentGuid;

		/// <summary>
		/// Original file name this row was imported from
		/// </summary>
		public readonly string SrcDocumentName;

		/// <summary>
		/// Original document path this row was imported from
		/// </summary>
		public readonly string SrcDocumentImportPath;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="source">Source segment.</param>
		/// <param name="target">Target segment.</param>
		/// <param name="structuralLabels">Structural labels.</param>
		/// <param name="externalPreviewIdentifiers">External Preview Identifiers.</param>
		/// <param name="startingWhitespaces">Starting whitespaces.</param>
		/// <param name="endingWhitespaces">Ending whitespaces.</param>
		/// <param name="isConfirmed">Is this segment confirmed?</param>
		/// <param name="segmentIndex">Segment index.</param>
		/// <param name="srcDocumentGuid">Guid of the original source documetn</param>
		/// <param name="srcDocumentName">Name of the original source document (not path)</param>
		/// <param name="srcDocumentImportPath">Source document import path</param>
		public TranslationRowForPreview( Segment source, Segment target, int[] structuralLabels, string[] externalPreviewIdentifiers, FormattedString startingWhitespaces, FormattedString endingWhitespaces, bool isConfirmed, int segmentIndex,
			Guid srcDocumentGuid, string srcDocumentName, string srcDocumentImportPath ) {
			// Both arrays are required and must match in length, since index i of one pairs with
			// index i of the other.
			if (structuralLabels == null)
				throw new ArgumentNullException( "structuralLabels" );
			if (externalPreviewIdentifiers == null)
				throw new ArgumentNullException( "externalPreviewIdentifiers" );
			if (structuralLabels.Length != externalPreviewIdentifiers.Length)
				throw new Exception( "The number of the items in the arrays structuralLabels and externalPreviewIdentifiers has to be the same." );
			// The arrays are stored by reference, so changes made by the caller later are visible
			// through this row.
			this.Source = source;
			this.Target = target;
			this.StructuralLabels = structuralLabels;
			this.ExternalPreviewIdentifiers = externalPreviewIdentifiers;
			this.StartingWhitespaces = startingWhitespaces;
			this.EndingWhitespaces = endingWhitespaces;
			this.IsConfirmed = isConfirmed;
			this.SegmentIndex = segmentIndex;
			this.SrcDocumentGuid = srcDocumentGuid;
			this.SrcDocumentName = srcDocumentName;
			this.SrcDocumentImportPath = srcDocumentImportPath;
		}

	}
}
