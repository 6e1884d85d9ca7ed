/*
 * Holds the settings for one bilingual document export: an export mode, boolean flags for several
 * output formats, a per-language subfolder flag and an array of target file paths. The
 * parameterless constructor sets the defaults. The mode constructor chains to it, and each factory
 * method uses that constructor and then overrides only the flags for its format through an object
 * initializer, so flags for other formats keep their defaults. The properties only read and write
 * the backing fields and apply no checks.
 */
using System;

namespace RentaZo.Project
{
	/// <summary>
	/// Runtime serialization takes every instance field, including the compiler-generated backing
	/// fields of the auto-properties, so adding a non-serializable field type here would break
	/// serialization.
	/// </summary>
	[Serializable]
	public class BiLingualExportOption
	{
		// Base
		TranslationDocExportController.ExportModeEnum exportMode;

		// Bilingual RTF
		private bool bilingRTFSuppressContext;
		private bool bilingRTFSegmentedContextEmptyTranslation;
		private bool bilingRTFExportSimpleFormatting;

		// XLIFF
		private bool bilingXLIFFincludeMultipleDocs;
		private bool bilingXLIFFincludeSkeleton;
		private bool bilingXLIFFincludePreview;
		private bool bilingXLIFFsaveAsCompressed;

		// TwoColumnRTF
		public bool TwoColumnRTF_ExportAllDocToSingleRTF { get; set; }

		public bool TwoColumnRTF_ExportComment { get; set; }

		public bool TwoColumnRTF_ExportSegStatus { get; set; }

		public bool TwoColumnRTF_ExportLockedSegments { get; set; }

		public bool TwoColumnRTF_FormatTagsWithStyle { get; set; }

		public bool TwoColumnRTF_ExportITagsFullText { get; set; }

		public bool TwoColumnRTF_ExportTwoTargetColumn { get; set; }

		public bool TwoColumnRTF_SecondTargetColumnEmpty { get; set; }

		// all
		private bool createSubfoldersForEachLang;

		/// <summary>
		/// No constructor or factory assigns this field, so it is null until a caller sets
		/// TargetFilePaths.
		/// </summary>
		private string[] targetFilePaths;

		/// <summary>
		/// Most flags default to false, but segmented-context-empty-translation, XLIFF preview and
		/// four of the two-column flags (comment, status, tag style, locked segments) start as
		/// true. The remaining two-column properties keep the bool default, false.
		/// </summary>
		public BiLingualExportOption()
		{
			this.bilingRTFSuppressContext = false;
			this.bilingRTFSegmentedContextEmptyTranslation = true;
			this.bilingRTFExportSimpleFormatting = false;

			this.bilingXLIFFincludeMultipleDocs = false;
			this.bilingXLIFFincludeSkeleton = false;
			this.bilingXLIFFincludePreview = true;
			this.bilingXLIFFsaveAsCompressed = false;

			this.createSubfoldersForEachLang = false;

			this.TwoColumnRTF_ExportComment = true;
			this.TwoColumnRTF_ExportSegStatus = true;
			this.TwoColumnRTF_FormatTagsWithStyle = true;
			this.TwoColumnRTF_ExportLockedSegments = true;
		}

		/// <summary>
		/// The call to this() runs first, so the defaults are in place before the mode is stored,
		/// and object initializers in the factories run after both.
		/// </summary>
		public BiLingualExportOption(TranslationDocExportController.ExportModeEnum exportMode) : this()
		{
			this.exportMode = exportMode;
		}

		public static BiLingualExportOption CreateForRentaZoBilingual()
		{
			return new BiLingualExportOption(TranslationDocExportController.ExportModeEnum.RentaZoBilingual);
		}

		/// <summary>
		/// The include-preview flag is not a parameter here, so an XLIFF option built this way
		/// keeps its default of true unless BilingualXLIFFIncludePreview is set afterwards.
		/// </summary>
		public static BiLingualExportOption CreateForXLIFF(bool bilingXLIFFincludeMultipleDocs, bool bilingXLIFFincludeSkeleton, bool bilingXLIFFsaveAsCompressed)
		{
			return new BiLingualExportOption(TranslationDocExportController.ExportModeEnum.XLIFF)
			{
				bilingXLIFFincludeMultipleDocs = bilingXLIFFincludeMultipleDocs,
				bilingXLIFFincludeSkeleton = bilingXLIFFincludeSkeleton,
				bilingXLIFFsaveAsCompressed = bilingXLIFFsaveAsCompressed
			};
		}

		public static BiLingualExportOption CreateForBilingRTF(bool bilingRTFSuppressContext, bool bilingRTFSegmentedContextEmptyTranslation, bool bilingRTFSimpleFormatting)
		{
			return new BiLingualExportOption(TranslationDocExportController.ExportModeEnum.BilingualRTF)
			{
				bilingRTFSuppressContext = bilingRTFSuppressContext,
				bilingRTFSegmentedContextEmptyTranslation = bilingRTFSegmentedContextEmptyTranslation,
				bilingRTFExportSimpleFormatting = bilingRTFSimpleFormatting
			};
		}

		/// <summary>
		/// The parameter order differs from the property order, and exportLockedSegments comes
		/// last, so positional callers must follow this signature. Every two-column property is
		/// assigned, so none of the constructor defaults survive.
		/// </summary>
		public static BiLingualExportOption CreateForTwoColumnRTF(bool exportAllDocToSingleRTF, bool exportComment,
			bool exportSegStatus, bool formatTagsWithStyle,  bool exportITagsFullText, bool exportTwoTargetColumn, bool secondTargetColumnEmpty,
			bool exportLockedSegments)
		{
			return new BiLingualExportOption(TranslationDocExportController.ExportModeEnum.TwoColumnRTF)
			{
				TwoColumnRTF_ExportAllDocToSingleRTF = exportAllDocToSingleRTF,
				TwoColumnRTF_ExportComment = exportComment,
				TwoColumnRTF_ExportSegStatus = exportSegStatus,
				TwoColumnRTF_FormatTagsWithStyle = formatTagsWithStyle,
				TwoColumnRTF_ExportITagsFullText = exportITagsFullText,
				TwoColumnRTF_ExportTwoTargetColumn = exportTwoTargetColumn,
				TwoColumnRTF_SecondTargetColumnEmpty = secondTargetColumnEmpty,
				TwoColumnRTF_ExportLockedSegments = exportLockedSegments
			};
		}

		public TranslationDocExportController.ExportModeEnum ExportMode
		{
			get
			{
				return this.exportMode;
			}
			set
			{
				this.exportMode = value;
			}
		}

		public bool BilingualRTFSupressContext
		{
			get
			{
				return this.bilingRTFSuppressContext;
			}
			set
			{
				this.bilingRTFSuppressContext = value;
			}
		}

		/// <summary>
		/// This property is backed by bilingRTFSegmentedContextEmptyTranslation, whose constructor
		/// default is true.
		/// </summary>
		public bool BilingualRTFExportEmptySegmented
		{
			get
			{
				return this.bilingRTFSegmentedContextEmptyTranslation;
			}
			set
			{
				this.bilingRTFSegmentedContextEmptyTranslation = value;
			}
		}

		public bool BilingualRTFSimpleFormatting
		{
			get
			{
				return this.bilingRTFExportSimpleFormatting;
			}
			set
			{
				this.bilingRTFExportSimpleFormatting = value;
			}
		}

		public bool BilingualXLIFFIncludeMultipleDocs
		{
			get
			{
				return this.bilingXLIFFincludeMultipleDocs;
			}
			set
			{
				this.bilingXLIFFincludeMultipleDocs = value;
			}
		}

		public bool BilingualXLIFFIncludeSkeleton
		{
			get
			{
				return this.bilingXLIFFincludeSkeleton;
			}
			set
			{
				this.bilingXLIFFincludeSkeleton = value;
			}
		}

		/// <summary>
		/// The factories do not take this flag as a parameter, so this setter is the only way to
		/// change its default of true.
		/// </summary>
		public bool BilingualXLIFFIncludePreview
		{
			get
			{
				return this.bilingXLIFFincludePreview;
			}
			set
			{
				this.bilingXLIFFincludePreview = value;
			}
		}

		public bool BilingualXLIFFSaveAsCompressed
		{
			get
			{
				return this.bilingXLIFFsaveAsCompressed;
			}
			set
			{
				this.bilingXLIFFsaveAsCompressed = value;
			}
		}

		public bool CreateSubfoldersForEachLang
		{
			get
			{
				return this.createSubfoldersForEachLang;
			}
			set
			{
				this.createSubfoldersForEachLang = value;
			}
		}

		/// <summary>
		/// The getter returns the stored array itself, so changes a caller makes to its elements
		/// also change this option's paths.
		/// </summary>
		public string[] TargetFilePaths
		{
			get
			{
				return this.targetFilePaths;
			}
			set
			{
				this.targetFilePaths = value;
			}
		}
	}
}
