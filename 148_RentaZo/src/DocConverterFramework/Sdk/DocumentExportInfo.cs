/*
 * Carries the settings one document export needs: its name and identifiers, the language pair,
 * extra options, the list of embedded documents and a few flags that can be changed after
 * construction. ExportAdditionalInfo groups the font substitution data, comment-level switches,
 * document comments and the track-changes mode, and is fixed once built. A static helper derives
 * the character normalization direction from the language pair alone, independent of any instance
 * state.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using RentaZo.Languages;

namespace RentaZo.DocConverterFramework.Sdk
{
	public class DocumentExportInfo
	{
		private string sourceFilePath;
		/// <summary>
		/// Immutable record of one embedded document or image exported with its parent; every field
		/// is set once in the constructor.
		/// </summary>
		public class EmbeddedDocument
		{
			public readonly string DocumentName;
			public readonly string FilePath;
			public readonly string FilterName;
			public readonly bool IsImage;
			public readonly string OriginalSourcePath;

			public EmbeddedDocument(string documentName, string filePath, string filterName, bool isImage, string sourcePath)
			{
				this.DocumentName = documentName;
				this.FilePath = filePath;
				this.FilterName = filterName;
				this.IsImage = isImage;
				this.OriginalSourcePath = sourcePath;
			}
		}

		/// <summary>
		/// One switch per comment level; each property can only be set through the constructor.
		/// </summary>
		public class CommentExportBehaviourInfo
		{
			public bool ExportInfoLevelComments { get; private set; }
			public bool ExportWarningLevelComments { get; private set; }
			public bool ExportErrorLevelComments { get; private set; }
			public bool ExportOtherLevelComments { get; private set; }

			public CommentExportBehaviourInfo(bool exportInfoLevelComments, bool exportWarningLevelComments, bool exportErrorLevelComments, bool exportOtherLevelComments)
			{
				ExportErrorLevelComments = exportErrorLevelComments;
				ExportInfoLevelComments = exportInfoLevelComments;
				ExportOtherLevelComments = exportOtherLevelComments;
				ExportWarningLevelComments = exportWarningLevelComments;
			}

			/// <summary>
			/// Builds a new instance on each read with every level off, so by default no comments
			/// of any level are exported.
			/// </summary>
			public static CommentExportBehaviourInfo DefaultCommentExportBehaviour
			{
				get { return new CommentExportBehaviourInfo(false, false, false, false); }
			}
		}

		public enum TrackChangesExport
		{
			Accept, Reject, Export,
			// Not given by the export settings (the OpenXML preview export).
			UndefinedInTMX,
			// 082's import worker (preview export made during import) and bilingual RTF export: no track changes
			Disabled
		}

		/// <summary>
		/// Immutable bundle passed to the DocumentExportInfo constructor and exposed through
		/// ExportExtraInfo.
		/// </summary>
		public class ExportAdditionalInfo
		{
			public readonly FontSubstitutionData FontSubstitutionData;
			public readonly CommentExportBehaviourInfo CommentExportBehaviour;
			public readonly DocumentComments DocumentComments;
			public readonly TrackChangesExport TrackChangesExportType;

			public ExportAdditionalInfo(FontSubstitutionData fontSubstitutionData, CommentExportBehaviourInfo commentExportBehaviour, DocumentComments docComments, TrackChangesExport trackChangesExportType)
			{
				FontSubstitutionData = fontSubstitutionData;
				CommentExportBehaviour = commentExportBehaviour;
				DocumentComments = docComments;
				TrackChangesExportType = trackChangesExportType;
			}
		}

		public ExportAdditionalInfo ExportExtraInfo { get; private set; }
		public readonly LanguagePair LanguagePair;
		public string DocumentName { get; private set; }
		public Guid DocumentGuid { get; private set; }
		public Guid DocumentBirthId { get; private set; }
		/// <summary>
		/// Public, mutable and initially empty; callers add entries directly, and
		/// cloneEmbededDocuments copies whatever it holds at the time of the call.
		/// </summary>
		public List<EmbeddedDocument> EmbeddedDocuments = new List<DocumentExportInfo.EmbeddedDocument>();

		/// <summary>
		/// The source document's path.
		/// </summary>
		public string SourceFilePath
		{
			get { return sourceFilePath; }
			set { this.sourceFilePath = value; }
		}

		private bool simpleFormattingForBilingualRTF;
		public bool SimpleFormattingForBilingualRTF
		{
			get { return this.simpleFormattingForBilingualRTF; }
			set { this.simpleFormattingForBilingualRTF = value; }
		}

		public string UserNameInProject { get; set; }
		public bool IsSelectionExport { get; private set; }

		/// <summary>
		/// The translated image file name.
		/// </summary>
		public string TranslatedImageFileName { get; set; }

		public LeverageExportOptions XMLLeverageExportOptions { get; set; }
		/// <summary>
		/// Only identity, language pair, extra info and the selection flag are set here;
		/// SourceFilePath, UserNameInProject, TranslatedImageFileName, XMLLeverageExportOptions and
		/// the bilingual RTF flag stay at their defaults until assigned.
		/// </summary>
		public DocumentExportInfo(string docName, Guid docGuid, Guid docBirthId, LanguagePair langPair, ExportAdditionalInfo extraInfo, bool isSelectionExport = false)
		{
			LanguagePair = langPair;
			DocumentName = docName;
			DocumentGuid = docGuid;
			DocumentBirthId = docBirthId;
			ExportExtraInfo = extraInfo;
			IsSelectionExport = isSelectionExport;
		}

		/// <summary>
		/// Returns a new list holding new EmbeddedDocument objects built from each entry's fields,
		/// so later changes to either list do not affect the other.
		/// </summary>
		protected List<EmbeddedDocument> cloneEmbededDocuments()
		{
			List<EmbeddedDocument> cloneOFEmbededDocuments = new List<DocumentExportInfo.EmbeddedDocument>();

			foreach (EmbeddedDocument doc in EmbeddedDocuments)
			{
				cloneOFEmbededDocuments.Add(new EmbeddedDocument(doc.DocumentName, doc.FilePath, doc.FilterName, doc.IsImage, doc.OriginalSourcePath));
			}

			return cloneOFEmbededDocuments;
		}

		/// <summary>
		/// Depends only on the pair. For example, a non-CCJK source with a CCJK target gives
		/// FromNonJC2JC, the reverse gives FromJC2NonJC, and two CCJK or two non-CCJK languages
		/// give NoNormalization.
		/// </summary>
		public static NormalizationDirection DetermineNormalizationDirection(LanguagePair languagePair)
		{
			var normDirection = NormalizationDirection.NoNormalization;

			// A "kor" language counts as non-CCJK on both sides even when IsCCJK is true for it,
			// so an English to Korean pair yields NoNormalization.
			var sourceIsCJK = LanguageData.IsCCJK(languagePair.Source) && (languagePair.Source.LangCode != "kor");
			var targetIsCJK = LanguageData.IsCCJK(languagePair.Target) && (languagePair.Target.LangCode != "kor");

			// The two conditions are mutually exclusive, so at most one of these assignments runs.
			if (!sourceIsCJK && targetIsCJK)
				normDirection = NormalizationDirection.FromNonJC2JC;

			if (sourceIsCJK && !targetIsCJK)
				normDirection = NormalizationDirection.FromJC2NonJC;

			return normDirection;
		}
	}
}
