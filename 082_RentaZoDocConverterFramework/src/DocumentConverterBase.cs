using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Base of the filters written on the old converter API: the controller opens the document, reads it
	/// character by character through GetNextChar until endOfFileChar, and hands the segments back for export.
	/// The factory hands its filters on as IDocumentConverter (and callers test a converter for this base), so it is a ConverterBase.
	/// </summary>
	public abstract class DocumentConverterBase : ConverterBase
	{
		protected char endOfFileChar = '\x00';
		protected string workingDirectory;
		protected string workingFileName;

		public string WorkingDirectory
		{
			get { return this.workingDirectory; }
			set { this.workingDirectory = value; }
		}

		public string WorkingFileName
		{
			get { return this.workingFileName; }
			set { this.workingFileName = value; }
		}

		public bool Cancelled { get; set; }

		protected int Progress { get; set; }

		protected int MaxProgress { get; set; }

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

		public abstract char GetNextChar();

		public abstract void ImportFinished();

		public abstract void ExportDocument(SegmentCollection segmentedText, string targetPath);

		public abstract ConverterConfiguratorControlBase CreateConfigControl(string fileName);

		public abstract ConverterConfiguratorControlBase GetConfigControl();

		protected abstract SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset);
	}
}
