/*
 * Declares interfaces only, with no implementations: small contracts through which code reads or
 * sets document data such as timestamps, dirty flags, assigned user names, row ranges, segment
 * counts and analyzed sizes. Several of them split one concern into a server-side and a local
 * side. The two dynamic-info interfaces expose set-only timestamps, so holders of those interfaces
 * can push values but cannot read them back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Bridarix.Utils;

namespace RentaZo.CoreStructures
{
	public interface IFuzzyScoreCalculator
	{
		uint CalculateFuzzyScore(Segment segment1, Segment segment2, string langCode);
	}

	/// <summary>
	/// It extends IDisposable, so whoever obtains an implementation is responsible for disposing
	/// it.
	/// </summary>
	public interface IGraphicsProvider : IDisposable
	{
		Font GetDisplayFont(FontStyle style, bool CJK, bool subOrSuper);
		int BasicFontHeight { get; }
		int SubScriptOffset { get; }
		InlineTagShowState InlineTagShowState { get; }
		bool ShowNonPrintable { get; }
	}

	public interface IDocInfoSkeletonFlagAccessor
	{
		bool SkeletonFilesExistAndAreAvailableInProject { get; }
		bool SkeletonFilesExistButShouldBeDownloadedFromServer { get; set; }
		void SetHasSkeletonFlag();
	}

	public interface IDocumentCommentsStorage
	{
		// copy comments from the server to local
		void MergeComments(IEnumerable<Comment> updaterComments); 

		// copy comments from local to server - that has been successfully modified on the server
		void SetDocumentSyncOnClient(IEnumerable<Comment> comments, TimeStamp serverTimeStamp);

		/// <summary>
		/// ResetDirty and the read-only LocalCopyChanged are separate members, so clearing the
		/// changed state is an explicit call rather than a property write.
		/// </summary>
		void ResetDirty();

		bool LocalCopyChanged { get; }

		TimeStamp ServerTimeStamp { get; set; }
	}

	public interface IDocumentDynamicInfoServerSync
	{
		TimeStamp ServerLastSplitJoinTimeStamp { set; }
		TimeStamp LQAModelLastChangedTimeStamp { set; }
	}

	public interface IDocumentDynamicInfoStorageService
	{
		TimeStamp LastSaved { set; }
		TimeStamp LastSplitJoin { set; }
	}

	/// <summary>
	/// The two per-part flags are settable, while LocalCopyChangedAny is read-only.
	/// </summary>
	public interface IDocumentImageInfoStorage
	{
		bool LocalCopyChangedImageProperties { get; set; }
		bool LocalCopyChangedLocalizedImageFile { get; set; }
		bool LocalCopyChangedAny { get; }

		TimeStamp ImagePropertiesServerTimestamp { get; set; }
		TimeStamp LocalizedImageFileServerTimestamp { get; set; }
	}

	/// <summary>
	/// This interface returns info needed for sync.
	/// </summary>
	public interface IDocumentInfo
	{
		string DisplayName { get; }
		string TargetLangCode { get; }
		Guid DocumentGuid { get; }
		Guid IdentifyingGuid { get; }
		Guid LangIndependentGroupId { get; }

		SegmentCounts ProgressInfo { get; }

		string TranslatorName { get; }
		string Reviewer1Name { get; }
		string Reviewer2Name { get; }
		string SourceFilePath { get; }

		int MajorVersion { get; }
		int MinorVersion { get; }

		int LastRowIndex { get; }
		int FirstRowIndex { get; }

		bool IsThisDivision();
	}

	/// <summary>
	/// Just for checking the existing slice info.
	/// </summary>
	public interface IDocumentSliceInfo
	{
		Guid SliceId { get; }
		Guid FirstRowGuid { get; }
		Guid LastRowGuid { get; }
		int FirstRowIndex { get; set; }
		int LastRowIndex { get; set; }

		SegmentCounts SegmentStatistics { get; }

		string TranslatorName { get; }
		string Reviewer1Name { get; }
		string Reviewer2Name { get; }
		bool Dirty { get; }
	}

	/// <summary>
	/// EnumerateSlicesIfAny returns the same interface, so callers can walk a document's slices and
	/// read each one's analyzed size the same way.
	/// </summary>
	public interface IHasDocumentAnalyzedSize
	{
		Guid DocumentGuid { get; }
		DocumentAnalyzedSize AnalyzedSize { get; }
		IEnumerable<IHasDocumentAnalyzedSize> EnumerateSlicesIfAny();
	}
}
