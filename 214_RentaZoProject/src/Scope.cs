using RentaZo.Common;

namespace RentaZo.Project
{
	public enum Scope
	{
		Project,
		ProjectForSelectedLanguages,
		SelectedDocuments,
		AllDocuments,
		ActiveDocument,
		Selection,
		FromCursor,
		TM,
		SpecifiedDocuments,
		OpennedDocuments,
		ProjectViews,
		SelectedNamedViews,
		SpecifiedViews,
		OpennedViews,
		/// <summary>
		/// None is the last member. It is not the default value; Project is 0.
		/// </summary>
		None,
		// Newer scopes, after None so the values above keep their numbers. Not aliases: the scope is
		// sent by name in telemetry.
		/// <summary>A ManualScopeDefinition's list of documents and rows.</summary>
		List,
		/// <summary>The active document with its filter and sorting reset.</summary>
		ActiveDocumentUnfiltered,
		/// <summary>One document.</summary>
		Document,
		/// <summary>Check the current translation memory.</summary>
		TMCheckCurrent,
		/// <summary>Check the translation memories of the current languages.</summary>
		TMCheckCurrentLanguages,
		/// <summary>Check all translation memories.</summary>
		TMCheckAll,
		/// <summary>The selected documents of the project.</summary>
		ProjectSelectedDocuments,
		/// <summary>An update of the segment info listing.</summary>
		SegmentInfoListingUpdate,
		/// <summary>No scope chosen yet (ScopeSelectionControl's setter then keeps Project as its last choice).</summary>
		Undefined,
		/// <summary>The segments hidden from a document's preview (120's LocalLockUnlockJob skips per-document reporting for it).</summary>
		HidePreviewSegments,
		/// <summary>120's AGTViewModel: the scope its interactive AGT dialog starts with (no other caller uses it).</summary>
		AllFilesAndTargetGeneratingFilters,
		/// <summary>The selected rows with their subsegments (120's ChangeSegmentStatusController writes no per-document progress for it).</summary>
		SelectionAndSubsegments,
		/// <summary>The active segment only (120's ChangeSegmentStatusController writes no per-document progress for it).</summary>
		ActiveSegment
	}
}
