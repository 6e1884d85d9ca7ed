using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common.Job;
using RentaZo.TranslationEnvironment;
using RentaZo.ReferenceDocuments.Alignment;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;

namespace RentaZo.Project
{
	/// <summary>
	/// (In no part: written from the calls TranslationDocImportControllerBase's filter import of one file makes on
	/// 082's older ConvertController, built (it drives the older converter contract, which no built filter takes), which converted into the older in-memory document's segment collections.)
	/// Converts one file on the built filter path, as LocalImportController and 016's AlignerUnitImporter do: the file
	/// is examined as an import task (the converter given, else the one of the filter name, else the one the factory
	/// detects, with its configuration), then imported by the import worker with the target language's segmentation.
	/// The converted rows stay in <see cref="ImportTask"/> for the caller to store as a document of the project.
	/// </summary>
	public class ImportTaskConvertController : ConvertControllerBase
	{
		private readonly string filePath;
		private IDocumentConverter documentConverter;
		private ISegmentMatcher segmentMatcher;
		private LanguagePair languagePair;
		private string documentName;
		private readonly CancellableProgressContext progress = new CancellableProgressContext();

		/// <summary>True when no filter takes the file.</summary>
		public bool NotSupportedFile;

		/// <summary>The task the file was converted in (its rows, storage folder and report); null before the import.</summary>
		public ImportTask ImportTask { get; private set; }

		public ImportTaskConvertController(string filePath, IDocumentConverter converter, string filterName, string filterXmlConfigString, bool displayMessageBoxIfDocFormatNotSupported, bool createPreviewAllowed, bool isAlignmentImport)
		{
			this.filePath = filePath;
			this.documentConverter = converter ?? (filterName != null
				? DocumentConverterFactory.GetConverterByFilterName(filterName)
				: DocumentConverterFactory.GetConverter(filePath));
			this.NotSupportedFile = this.documentConverter == null;
		}

		public override IDocumentConverter DocumentConverter
		{
			get { return this.documentConverter; }
		}

		public override ISegmentMatcher SegmentMatcher
		{
			get { return this.segmentMatcher; }
		}

		/// <summary>
		/// Sets the name of the document to make, the language pair and the segmentation; the working directory is the
		/// task's own storage folder on the built path.
		/// </summary>
		public void Configure(string workingDirectory, string documentName, LanguagePair languagePair, ISegmentMatcher segmentMatcher, object progressListener, bool isAlignmentImport)
		{
			this.documentName = documentName;
			this.languagePair = languagePair;
			this.segmentMatcher = segmentMatcher;
		}

		public override void ImportDocument()
		{
			if (!this.ImportDocument(this.filePath, true))
			{
				throw new AsyncProcessingBase.ProcessingCancelledException();
			}
		}

		/// <summary>
		/// Converts the file into <see cref="ImportTask"/>. Returns false when the import was cancelled; throws the
		/// import's error when the filter fails.
		/// </summary>
		public bool ImportDocument(string fileName, bool autoPopulateTarget)
		{
			if (this.NotSupportedFile)
			{
				throw new InvalidOperationException("The document type is not supported.");
			}

			ImportTask[] tasks = FileImportTask.Examine(FileImportTask.Create(this.documentConverter, fileName, this.documentName, this.languagePair.Source.LangCode, this.languagePair.Target.LangCode));
			if (this.progress.Cancelled || tasks.Length == 0)
			{
				return false;
			}

			// One file, one task: the examiner hands back the task it configured.
			this.ImportTask = tasks[0];
			var matchers = new Dictionary<string, ISegmentMatcher> { { this.languagePair.Target.LangCode, this.segmentMatcher } };
			new ImportWorker(matchers, this.ImportTask).DoImport(this.progress, autoPopulateTarget);
			if (this.progress.Cancelled)
			{
				return false;
			}
			if (this.ImportTask.Status != ImportTask.ImportStatus.Successful)
			{
				throw this.ImportTask.ImportError ?? new InvalidOperationException("The document could not be imported: " + this.ImportTask.Status);
			}
			return true;
		}

		/// <summary>Stops the import running: the import worker stops at its next check.</summary>
		public void HandleCancel()
		{
			this.progress.Cancelled = true;
		}

		/// <summary>Drops the filter and the task (call it once the converted document is stored).</summary>
		public void ClearAndReleaseDocConverter()
		{
			if (this.ImportTask != null)
			{
				this.ImportTask.Dispose();
				this.ImportTask = null;
			}
			this.documentConverter = null;
		}
	}
}
