using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	/// <summary>
	/// (The older record's members, TranslationDocInfo's; in no part; written from their caller, 237's
	/// HandoffHubHandoffCreateJob, which makes the record of each server document it hands off: a new record by the
	/// document's guid, then its languages, source file, filter, segment count, and marks it valid.) The setters of
	/// SourceFilePath, FilterName and AllSegmentCount stand beside their getters (ProjectTranslationDocumentInfo.cs).
	/// </summary>
	public partial class ProjectTranslationDocumentInfo
	{
		private RentaZo.Common.LanguagePair languagePair;

		/// <summary>
		/// A new record of the given document (as CreateNew(Guid, string) makes one), whose target language is set after,
		/// by documentLanguagePair.
		/// </summary>
		public static ProjectTranslationDocumentInfo CreateNew(Guid documentGuid)
		{
			return CreateNew(documentGuid, null);
		}

		/// <summary>
		/// The document's source and target language (also read by the older two-column RTF exporter,
		/// LogicAndData/BilingualImportExport/TwoColumnRTFExporter.cs). Set, the record takes the target's language code (the
		/// record keeps no source language of its own: the pair as set is given back); unset, the open document's pair (its
		/// translation environment's), else the pair of no source and the record's target.
		/// </summary>
		public RentaZo.Common.LanguagePair documentLanguagePair
		{
			get { return languagePair ?? (Document != null ? Document.TranslationEnv.LanguagePair : new RentaZo.Common.LanguagePair(null, TargetLangCode)); }
			set
			{
				languagePair = value;
				setFileAndFilter(value == null || value.Target == null ? null : value.Target.LangCode, SourceFilePath, FilterName);
			}
		}

		/// <summary>
		/// Whether the record was made complete (the older record's flag, kept with the record only: nothing saves it).
		/// </summary>
		public bool Valid { get; set; }

		/// <summary>
		/// The record takes a new static info of the given target language, source file and filter; its other static fields,
		/// its dynamic info, counts and storage stay. A view has no file or filter of its own to set.
		/// </summary>
		private void setFileAndFilter(string targetLangCode, string originalFile, string filterName)
		{
			DocumentStaticInfo s = DocumentInfo.StaticInfo;
			if (s.ViewInfo != null)
				throw new NotSupportedException("A view has no language, source file or filter of its own.");
			DocumentInfo original = DocumentInfo;
			DocumentInfo = new DocumentInfo(new DocumentStaticInfo(s.DocumentGuid, targetLangCode, s.DocumentType, s.StorageDirectoryName, s.LangIndependentGroupId,
					s.BirthId, originalFile, filterName, s.HasSkeleton, s.MultiDocGroupId, s.ParentDocumentBirthId, s.ParentDocumentImportPath,
					s.FilterConfigName, s.ImportedAt, s.ExternalToolDocumentId, s.PackageId),
				original.DynamicInfo, original.SegmentStatistics, original.DocumentComments, original.ImageInfo, original.AnalyzedSize);
			DocumentInfo.InheritStorageRelatedConstants(original);
		}
	}
}
