using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Members take implicit values from zero upward, and serialized data stores those numbers, so
	/// reordering or inserting members would change how old records read.
	/// </summary>
#if OLDER_STATE_COPY // an older copy: LegacyTranslationSegmentStatus.cs holds the LegacyTranslationState its callers use
	[Serializable]
	internal enum LegacyTranslationState
	{
		NotStarted,
		PreTranslated,
		PartiallyEdited,
		ManuallyConfirmed,
		AssembledFromFragments,
		AutoJoined,
		AutoSplit,
		AutoSplitAndEmpty
	}
#endif

	/// <summary>
	/// Binary serialization matches fields by name and type, so renaming, retyping or removing a
	/// field stops old documents from deserializing into this struct.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "Bináris formázó, végül is.")]
	[Serializable]
	internal struct LegacyWord
	{
		public int Start;

		public int Length;

		public bool Punctuation;

		public bool Asian;

		public bool RightToLeft;
	}

	internal enum LegacyITagType
	{
		Open,
		Close,
		OpenClose
	}

	/// <summary>
	/// Values are implicit and order-dependent, so new reasons belong only at the end.
	/// </summary>
	internal enum LegacyMinorCreationReason
	{
		Import,
		BilingualExport,
		Reimport,
		ClonedFromOtherTargetLang,
		CreateHandoff,
		CreateDelivery,
		BeforeReceivingDelivery,
		AfterReceivingDelivery,
		BeforeBilingualUpdate,
		AfterBilingualUpdate,
		Snapshot,
		Export,
		EnterProject,
		Synchro,
		BeforePreTranslate,
		AfterPreTranslate,
		Delivered,
		Returned,
		WorkflowStatusChanged,
		FinalizeBeforeReimport,
		LaunchProject,
		MashineTranslationInitiated,
		MashineTranslationResultsFetched,
		UnknownReason
	}

	[Serializable]
	internal struct SQLDocumentTableEntry
	{
		public int DocumentID;

		public string DocumentName;

		public bool IsView;

		public int NumberOfRows;

		public uint TimeStamp;

		public uint ImportedTimeStamp;

		public uint ConfirmedCount;

		public uint ProofreadCount;

		public uint LockedCount;

		public Guid ProjectGuid;
	}

	[Serializable]
	internal struct SQLDocumentRowTableEntry
	{
		public int DocumentID;

		public int FirstSegmentIdx;

		public List<LegacySegment> SrcSegments;

		public List<LegacySegment> DestSegments;

		public List<LegacyTranslationSegmentStatus> RowStatus;
	}
}
