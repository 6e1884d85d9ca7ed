using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverterFramework
{
	/// <summary>
	/// Base of the filters written on the old converter API: the controller opens the document, reads it
	/// character by character through GetNextChar until endOfFileChar, and hands the segments back for export.
	/// </summary>
	public abstract class DocumentConverterBase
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

		public abstract DocumentConverterConfigurationBase Configuration { get; set; }

		public abstract DocumentConverterConfigurationBase GetDefaultConfiguration();

		public abstract void OpenDocument(string filePath);

		public abstract char GetNextChar();

		public abstract void ImportFinished();

		public abstract void ExportDocument(SegmentCollection segmentedText, string targetPath);

		public abstract ConverterConfiguratorControlBase CreateConfigControl(string fileName);

		public abstract ConverterConfiguratorControlBase GetConfigControl();

		protected abstract SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset);
	}
}
