using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Base of the filters written on the old converter API: the controller opens the document, reads it
	/// character by character through GetNextChar until endOfFileChar, and hands the segments back for export.
	/// The factory hands its filters on as IDocumentConverter (and callers test a converter for this base). The older
	/// controller that drove this API is not built: the import worker's character-based controller drives it, through
	/// the framework's calls handed on to the old ones below.
	/// </summary>
	public abstract class DocumentConverterBase : CharacterBasedConverterBase, ICharacterBasedConverter
	{
		protected char endOfFileChar = '\x00';

		private bool cancelled;

		/// <summary>The old API's flag, which the filter sets; the job's cancel (the progress listener) counts too.</summary>
		public new bool Cancelled
		{
			get { return this.cancelled || base.Cancelled; }
			set { this.cancelled = value; }
		}

		public virtual bool SupportsServerSideOperations
		{
			get { return true; }
		}

		public abstract override DocumentConverterConfigurationBase Configuration { get; set; }

		public abstract DocumentConverterConfigurationBase GetDefaultConfiguration();

		/// <summary>The framework's form of the call: a filter of the old API has one default configuration.</summary>
		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string fileName = null, string[] fileNames = null)
		{
			return GetDefaultConfiguration();
		}

		public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
		{
			return GetDefaultConfiguration().GetType().IsInstanceOfType(configuration);
		}

		public override bool AvailableForNewFilterConfigResourceCreation
		{
			get { return true; }
		}

		public abstract void OpenDocument(string filePath);

		/// <summary>The controller has set the working folder and file name (the old controller's Configure).</summary>
		public override void OpenDocument(string filePath, ImportTask importTask)
		{
			this.endOfDocumentRead = false;
			OpenDocument(filePath);
		}

		private bool endOfDocumentRead;

		/// <summary>
		/// The old API ends the document with a bare endOfFileChar; the framework's controller reads the end of the
		/// document as the escape character followed by '\0'. Other characters pass as they are (both use the same escape sequences).
		/// </summary>
		char ICharacterBasedConverter.GetNextChar()
		{
			if (this.endOfDocumentRead)
				return '\0';
			char c = GetNextChar();
			if (c != this.endOfFileChar)
				return c;
			this.endOfDocumentRead = true;
			return '\uE033';
		}

		public abstract void ExportDocument(SegmentCollection segmentedText, string targetPath);

		/// <summary>The framework's export: the segments' texts handed on as the old API's segments.</summary>
		public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
		{
			SegmentCollection segments = new SegmentCollection();
			foreach (ExSegment exSegment in segmentedText)
			{
				RentaZo.Common.Segment segment = new RentaZo.Common.Segment();
				segment.resetText(exSegment.Text);
				segments.Add(segment);
			}
			ExportDocument(segments, targetPath);
		}

		public abstract ConverterConfiguratorControlBase CreateConfigControl(string fileName);

		public abstract ConverterConfiguratorControlBase GetConfigControl();
	}
}
