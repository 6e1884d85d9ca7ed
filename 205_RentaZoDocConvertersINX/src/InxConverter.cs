using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;

using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.INX.Export;
using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.INX
{
	/// <summary>
	/// The INX (InDesign Interchange) filter, written from its callers (148 names it, the configuration, its settings
	/// UI and InxProgressManager use it): the import splits the document by IEDCreator into the IED, kept in the working
	/// folder, and the XML of the stories to import, which the XML filter imports; the export has the XML filter write
	/// the translated stories, StoryInxWriter turns them back into INX stories and INXCreator puts them into the IED.
	/// </summary>
	public class InxConverter : CharacterBasedConverterBase
	{
		public const string ExtensionDescriptionConst = "InDesign Interchange Files (*.inx)";
		private const string XmlFilterConfigResource = "RentaZo.DocConverters.INX.xmlfilterconfig.xml";

		private InxConverterConfiguration config = new InxConverterConfiguration();
		private readonly XMLConverter xmlConverter = new XMLConverter();

		public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

		/// <summary>An INX boolean value: "b_t" is true, anything else false.</summary>
		internal static bool GetBoolValue(string value)
		{
			return value == "b_t";
		}

		/// <summary>The progress of the import (InxProgressManager maps its sessions onto it).</summary>
		internal int CurrentProgress
		{
			get { return this.Progress; }
			set { this.Progress = value; }
		}

		private string XmlPath => Path.Combine(this.workingDirectory, this.workingFileName + ".xml");

		private string IedPath => Path.Combine(this.workingDirectory, this.workingFileName + ".ied");

		public override void OpenDocument(string filePath, ImportTask importTask)
		{
			Progress = 0;
			MaxProgress = 0;
			if (!FileSystem.DirectoryInfo.New(this.workingDirectory).Exists)
				FileSystem.DirectoryInfo.New(this.workingDirectory).Create();

			// The document's master pages and layers, the lists of the invisible ones kept in step, their visibility as
			// the settings say; the configuration is not to be changed after the IED is made.
			this.config.SourceFileName = filePath;
			this.config.finalizeVisibilities();
			this.config.Used = true;
			using (StreamWriter ied = new StreamWriter(FileSystem.File.Create(this.IedPath)))
			using (StreamWriter xml = new StreamWriter(FileSystem.File.Create(this.XmlPath)))
				this.config.IEDCreator.CreateIED(ied, xml, this.config.SpecialCharList);

			this.SetUpXmlConverter();
			this.xmlConverter.OpenDocument(this.XmlPath, importTask);
			this.MaxProgress = this.xmlConverter.MaxProgress;
			ProgressN = 0;
		}

		// The XML filter with the stories' tags (the embedded XML filter settings) and the UTF-8 output INXCreator reads.
		private void SetUpXmlConverter()
		{
			this.xmlConverter.WorkingDirectory = this.workingDirectory;
			this.xmlConverter.WorkingFileName = this.workingFileName;
			this.xmlConverter.FileType = XmlType.inx;
			this.xmlConverter.SetProgressListener(this.ProgressListener);
			if (this.config == null)
				this.config = new InxConverterConfiguration();
			XmlFilterConfiguration_v2 xmlClientConfig = new XmlFilterConfiguration_v2();
			using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(XmlFilterConfigResource))
				xmlClientConfig.LoadDataContent(resStream);
			this.config.CopyData(xmlClientConfig);
			this.config.OutputEncodingKey = Encoding.UTF8.CodePage;
			this.xmlConverter.Configuration = this.config;
		}

		public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status,
			string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
		{
			this.SetUpXmlConverter();
			string translatedXml;
			using (TempPathHelper.GetTempFileForScope(out translatedXml))
			{
				string stories;
				using (TempPathHelper.GetTempFileForScope(out stories))
				{
					this.xmlConverter.ExportDocument(segmentedText, status, translatedXml, documentExportInfo, rows);
					using (XmlTextReader xml = new XmlTextReader(FileSystem.File.OpenRead(translatedXml)))
					using (StreamWriter sw = new StreamWriter(FileSystem.File.Create(stories)))
						StoryInxWriter.Write(xml, sw);
					using (XmlTextReader orig = new XmlTextReader(FileSystem.File.OpenRead(stories)))
					using (XmlTextReader ied = new XmlTextReader(FileSystem.File.OpenRead(this.IedPath)))
					using (StreamWriter inx = new StreamWriter(FileSystem.File.Create(targetPath)))
					{
						orig.XmlResolver = null;
						ied.XmlResolver = null;
						ied.WhitespaceHandling = WhitespaceHandling.All;
						INXCreator.CreateInxFromXmlAndIed(orig, ied, inx);
					}
				}
			}
		}

		public override ExITag FillTag(ExITag tagToBeFilled)
		{
			return this.xmlConverter.FillTag(tagToBeFilled);
		}

		public override char GetNextChar()
		{
			ProgressN = this.xmlConverter.ProgressN;
			return this.xmlConverter.GetNextChar();
		}

		public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
		{
			return config is InxConverterConfiguration;
		}

		public override void ImportFinished()
		{
			this.xmlConverter.ImportFinished();
			try
			{
				IOHelper.DeleteFileRetry(this.XmlPath);
			}
			catch (Exception)
			{
			}
		}

		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			return this.xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
		}

		public override string ToString()
		{
			return "Inx Converter";
		}

		public override DocumentConverterConfigurationBase Configuration
		{
			get { return this.config; }
			set { this.config = value as InxConverterConfiguration; }
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			return new InxConverterConfiguration();
		}

		public override void CleanupAfterException()
		{
			this.xmlConverter.CleanupAfterException();
			foreach (string path in new[] { this.XmlPath, this.IedPath })
			{
				try
				{
					if (FileSystem.File.Exists(path))
						IOHelper.DeleteFileRetry(path);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
