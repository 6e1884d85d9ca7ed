using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.FormTools;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.Job;
using ImportMetaData = RentaZo.DocConverterFramework.Sdk.ImportMetaData;
using MetaDataType = RentaZo.DocConverterFramework.Sdk.MetaDataType;
using SubSegmentLookupInfo = RentaZo.CoreStructures.RowDecorations.SubSegmentLookupInfo;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// (In no part: written from the calls 120's AlignerDocImportController and CorpusAlignmentDocImportController make
	/// on 082's older ConvertController, built (it drives the older converter contract, which no built filter takes), which filled an older SegmentCollection with its older convert pipeline.)
	/// Imports one file of an alignment pair into aligner units on the built filter path: the file is examined as an
	/// import task (the converter the user picked, else the one the factory detects, with its default configuration),
	/// imported by the import worker with the pair's segmentation rules of its side, and every imported row's source
	/// segment becomes an aligner unit. The source file is imported in the source language, the target file in the
	/// target language.
	/// </summary>
	public class AlignerUnitImporter
	{
		private readonly string workingFileName;
		private readonly LanguagePair languagePair;
		private readonly ISegmentMatcher segmentMatcher;
		private IDocumentConverter documentConverter;
		private ImportTask importTask;
		private readonly CancellableProgressContext progress = new CancellableProgressContext();

		/// <summary>True when no filter takes the file.</summary>
		public bool NotSupportedFile;

		public AlignerUnitImporter(string filePath, string workingDirectory, string workingFileName, LanguagePair lp, ISegmentMatcher sm, bool displayMessageBoxIfDocFormatNotSupported, IProgressSimpleListener progressListener, IDocumentConverter converter, string filterNameUsedForImport, string filterXmlConfigString, bool CreatePreviewAllowed)
			: this(filePath, workingDirectory, workingFileName, lp, sm, displayMessageBoxIfDocFormatNotSupported, progressListener, converter, filterNameUsedForImport, filterXmlConfigString, CreatePreviewAllowed, true)
		{
		}

		public AlignerUnitImporter(string filePath, string workingDirectory, string workingFileName, LanguagePair lp, ISegmentMatcher sm, bool displayMessageBoxIfDocFormatNotSupported, IProgressSimpleListener progressListener, IDocumentConverter converter, string filterNameUsedForImport, string filterXmlConfigString, bool CreatePreviewAllowed, bool isAlignmentImport)
		{
			this.workingFileName = workingFileName;
			this.languagePair = lp;
			this.segmentMatcher = sm;
			this.documentConverter = converter ?? (filterNameUsedForImport != null
				? DocumentConverterFactory.GetConverterByFilterName(filterNameUsedForImport)
				: DocumentConverterFactory.GetConverter(filePath));
			this.NotSupportedFile = this.documentConverter == null;
		}

		/// <summary>The filter that imports the file.</summary>
		public IDocumentConverter DocumentConverter
		{
			get { return this.documentConverter; }
		}

		/// <summary>
		/// Imports the file into the units (source: the pair's source language and segmentation rules, else the
		/// target's). Returns false when the import was cancelled; throws the import's error when the filter fails.
		/// </summary>
		public bool ImportDocument(string filepath, AlignerUnitCollection units, bool source)
		{
			if (this.NotSupportedFile)
			{
				throw new InvalidOperationException("The document type is not supported.");
			}

			string langCode = (source ? this.languagePair.Source : this.languagePair.Target).LangCode;
			string otherLangCode = (source ? this.languagePair.Target : this.languagePair.Source).LangCode;
			this.importTask = FileImportTask.Create(this.documentConverter, filepath, this.workingFileName, langCode, otherLangCode);
			ImportTask[] tasks = FileImportTask.Examine(this.importTask);
			if (this.progress.Cancelled)
			{
				return false;
			}

			var matchers = new Dictionary<string, ISegmentMatcher> { { otherLangCode, source ? this.segmentMatcher : new TargetSideSegmentMatcher(this.segmentMatcher) } };
			foreach (ImportTask task in tasks)
			{
				new ImportWorker(matchers, task).DoImport(this.progress, false);
				if (this.progress.Cancelled)
				{
					return false;
				}
				if (task.Status != ImportTask.ImportStatus.Successful)
				{
					throw task.ImportError ?? new InvalidOperationException("The document could not be imported: " + task.Status);
				}
				foreach (var row in task.Content.Rows)
				{
					TranslationRowImpl tr = row.TranslationRow;
					units.Add(new AlignerUnit(tr.Source, tr.Meta, Guid.NewGuid(), false, new List<int>(), new List<SubSegmentLookupInfo>()));
				}
			}
			return true;
		}

		/// <summary>Stops the import running: the import worker stops at its next check.</summary>
		public void HandleCancel()
		{
			this.progress.Cancelled = true;
		}

		/// <summary>Drops the filter and the task; the controller needs a new converter before it imports again.</summary>
		public void ClearAndReleaseDocConverter()
		{
			if (this.importTask != null)
			{
				this.importTask.Dispose();
				this.importTask = null;
			}
			this.documentConverter = null;
		}

		/// <summary>The pair's segmentation with the target language's rules (the import worker asks for the source's).</summary>
		private class TargetSideSegmentMatcher : ISegmentMatcher
		{
			private readonly ISegmentMatcher inner;

			internal TargetSideSegmentMatcher(ISegmentMatcher inner)
			{
				this.inner = inner;
			}

			public IList<int> GetSplitPositions(string plainText, bool source)
			{
				return this.inner.GetSplitPositions(plainText, false);
			}

			public bool IsOnlyWhiteSpace(string input)
			{
				return this.inner.IsOnlyWhiteSpace(input);
			}

			public void WhiteSpaceCount(ref int startCount, ref int endCount, StringBuilder buffer)
			{
				this.inner.WhiteSpaceCount(ref startCount, ref endCount, buffer);
			}
		}
	}
}
