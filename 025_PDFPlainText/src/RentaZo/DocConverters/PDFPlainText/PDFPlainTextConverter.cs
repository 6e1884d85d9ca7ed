using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverters.DOCX;
using RentaZo.DocConverters.PlainText;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using System.Xml;
using System.Linq;
using Aspose.Pdf;
using SaveOptions = Aspose.Pdf.SaveOptions;
using Aspose.Pdf.Facades;
using Bridarix.Utils;
using System.Reflection;

namespace RentaZo.DocConverters.PDFPlainText
{
	public enum PdfConversionType
	{
		TextFlow,
		KeepFormatting
	};

	public enum PdfImportType
	{
		DOCX,
		PlainText,
		// The settings UI's (092) name for the DOCX import (the PDF laid out as a DOCX file first).
		OpenXmlAsDocx = DOCX,
		// The older settings control's (025, built in 092 as RentaZo.DocConverters.PDFPlainText.Legacy) import through the
		// TransPDF service (its radio button); nothing in the program sets it, and this converter imports only DOCX and PlainText.
		TransPDF
	};

	/// <summary>
	/// Converter for PDF documents.
	/// </summary>
	public class PDFPlainTextConverter: PlainTextConverter,
		IDocumentExaminer
	{
		private string filePathPdf;
		private string filePathTxt;

		public const string ExtensionDescriptionConst = "Plain text from PDF files (*.pdf)";

		/// <summary>
		/// Gets extension description.
		/// </summary>
		public override string ExtensionDescriptionRaw
		{
			get
			{
				return ExtensionDescriptionConst;
			}
		}

		private PDFPlainTextConverterConfig config = new PDFPlainTextConverterConfig();

		internal PDFPlainTextConverterConfig Config 
		{
			get 
			{
				if (config == null)
				{
					config = new PDFPlainTextConverterConfig();
				}
				return config;
			}
		}

		public PdfImportType ImportType 
		{
			get
			{
				return Config.ImportType;
			}
			set
			{
				Config.ImportType = value;
			}
		}

		public bool RecognizeBullets 
		{
			get
			{
				return Config.RecognizeBullets;
			}
			set
			{
				Config.RecognizeBullets = value;
			}
		}

		public float RelativeHorizontalProximity 
		{
			get
			{
				return Config.RelativeHorizontalProximity;
			}
			set
			{
				Config.RelativeHorizontalProximity = value;
			}
		}

		public bool ProximityIsSet 
		{
			get
			{
				return Config.ProximityIsSet;
			}
			set
			{
				Config.ProximityIsSet = value;
			}
		}


		public PdfConversionType ConversionType 
		{
			get
			{
				return Config.ConversionType;
			}
			set
			{
				Config.ConversionType = value;
			}
		}

		#region IDocumentExaminer Members
		public List<ImportTask> ExamineFile(ImportTask importTask, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			return new List<ImportTask>{ importTask };  // nothing to do
		}
		
		public List<ImportTask> ExamineAfterUserConfigurations(ImportTask input, IProgressContext progress, Func<ImportTask, IProgressContext, IDocumentConverter> converterCreatorFactoryMethod)
		{
			PDFPlainTextConverterConfig newConfig;
			// In a filter chain this converter's settings are the first filter configuration. A
			// config of any other type fails the cast here.
			if (input.ImportOptions.ImportConfig is IChainedConfig)
				newConfig = (PDFPlainTextConverterConfig)(input.ImportOptions.ImportConfig as IChainedConfig).GetFirstFilterConfiguration();
			else
				newConfig = (PDFPlainTextConverterConfig)input.ImportOptions.ImportConfig;

			// The export extension follows the chosen import path. Plain text exports as "txt",
			// and every other import type exports as "docx".
			string ext = newConfig.ImportType == PdfImportType.PlainText ? "txt" : "docx";
			input.ImportOptions.SetAspect(new ExportExtensionChangeAspect(ext)); // we want finishing to use the mfu from here as well
			return new List<ImportTask>{ input };  // nothing to do
		}

		public List<string> GetEmbeddedFilesRelativePathList(string originalPath)
		{
			return new List<string>();
		}

		// A monolingual filter, as the DOCX filter it hands on to: the bilingual language check does not apply.
		public bool ExamineOneEmptyIntersectOfCommonLangCodesBetweenImportTasksVsIncomingLanguages(ImportTask input)
		{
			throw new NotSupportedException();
		}

		#endregion

		public override void OpenDocument(string filePath, ImportTask importTask)
		{
			// The private field is read directly here, while other members go through Config,
			// which recreates it if it is null.
			if (config.ImportType == PdfImportType.DOCX)
			{
				string docXPath = "";

				try
				{
					docXPath = ConvertToDocx(filePath);
				}
				catch (Exception ex)
				{
					progressListener.LogWarningLocalized(ExceptionMessageSources.None, "DocConverter.PDFPlainText.DOCXConverter.ConversionError");
					throw ex;
				}

				// This runs after the DOCX file exists and before the inner converter is created,
				// so the base formatting flags match the DOCX settings in use.
				Config.FinalizeBasicCommandOptions();
				ConfigureDOCXConverter(this.workingDirectory, this.workingFileName);
				// From here on, character reading, tag filling, segment replacement and finishing
				// are all delegated to docxConverter. That converter exists only on this DOCX
				// path, or after ConfigureDOCXConverter during export.
				docxConverter.OpenDocument(docXPath, importTask);
				this.MaxProgress = docxConverter.MaxProgress;
				this.ProgressN = docxConverter.ProgressN;
			}
			else
			{
				filePathPdf = filePath;
				// The text file is placed in the working directory and named after the working
				// file, so the base converter reads it from there.
				filePathTxt = Path.Combine(this.workingDirectory, this.workingFileName + ".txt");

				// do we just want to open the txt file directly?
				if (Path.GetExtension(filePath).ToLowerInvariant() == ".txt")
				{
					// A ".txt" input skips extraction and is copied as-is. File.Copy throws if the
					// target already exists.
					FileSystem.File.Copy(filePath, filePathTxt);
				}
				else
				{
					PdfToTextExitCode exitCode;
					string errorMessage;
					try
					{
						exitCode = XPDFWrapper.ConvertPDFToPlainText(filePathPdf, filePathTxt, out errorMessage);
					}
					catch (Exception ex)
					{
						throw new ApplicationException(RentaZoResourceManager.Instance.GetString("DocConverter.PDFPlainText.PDFToPlainText.Error"), ex);
					}

					// Any exit code other than NoError aborts the import. The tool's standard
					// error text goes into the message.
					if (exitCode != PdfToTextExitCode.NoError)
					{
						throw new Exception(string.Format(RentaZoResourceManager.Instance.GetString("DocConverter.PDFPlainText.PDFToPlainText.Error"), errorMessage));
					}
				}

				// text file encoding is always UTF-8
				currentEncoding = Encoding.UTF8;
				// The base configuration is replaced before base.OpenDocument so that the text is
				// read as UTF-8 from the first look-ahead.
				base.config = new PlainTextFilterConfiguration();
				base.config.CurrentEncoding = Encoding.UTF8;

				base.OpenDocument(filePathTxt, importTask);  // Will call LookAheadUntilStartOfDocumentText and CheckEncodingAndBOM.
				// And armed with the encoding we have read, a second LookAheadUntilStartOfDocumentText which might provide non-empty Preamble.
				// Another reason to call LookAheadUntilStartOfDocumentText: if the encoding we have read was ASCII, and then when the rest of
				// the text has some non-ASCII special char or emoji, LookAheadUntilStartOfDocumentText would not pass that. That is why it
				// is better to get everythign right first time with UTF-8.

				var maxProgr = base.MaxProgress;
				// The text pass has already run, so the total is doubled and the current position
				// is set to that halfway mark. Later reading then fills the second half. Example:
				// 500 units of work from the base become a total of 1000, with progress starting
				// at 500.
				base.MaxProgress *= 2;
				this.ProgressN = maxProgr;
			}
		}

		public string ConvertToDocx(string inputFilePath)
		{
			// The output name is fixed, so two conversions in the same working directory target
			// the same file.
			string outputDocFilePath = Path.Combine(workingDirectory, "temp.docx");
			// A ".docx" input is copied unchanged and none of the PDF conversion options apply.
			if (Path.GetExtension(inputFilePath).ToLowerInvariant() == ".docx")
			{
				FileSystem.File.Copy(inputFilePath, outputDocFilePath);
				return outputDocFilePath;
			}

			filePathPdf = inputFilePath;
			string tempFolder;
			// The temporary folder is created for this scope only. Output is written straight to
			// the working directory, so the temp path is not used for the result.
			using (Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out tempFolder))
			{
				FileSystem.Directory.CreateDirectory(tempFolder);
				string tempDocFilePath = Path.Combine(tempFolder, "temp.doc");
				DocSaveOptions options = new DocSaveOptions
				{
					Format = DocSaveOptions.DocFormat.DocX,
					RecognizeBullets = RecognizeBullets,
					Mode = (ConversionType == PdfConversionType.TextFlow) ? DocSaveOptions.RecognitionMode.EnhancedFlow : DocSaveOptions.RecognitionMode.Textbox,
					RelativeHorizontalProximity = ProximityIsSet ? RelativeHorizontalProximity : 1f,
					AddReturnToLineEnd = false,
				};

				PDFAsposeSingleThreadSaver.Save(inputFilePath, outputDocFilePath, options);

				return outputDocFilePath;
			}
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			return new PDFPlainTextConverterConfig();
		}

		public override DocumentConverterConfigurationBase Configuration 
		{
			get
			{
				return config;
			}
			set
			{
				// Settings are copied into the existing instance rather than replacing it. This
				// keeps the reference that Config and the properties hold.
				config.CopyData(value as PDFPlainTextConverterConfig);
			}
		}

		/// <summary>
		/// Returns the name of this filter.
		/// </summary>
		/// <returns>Filter name.</returns>
		public override string ToString()
		{
			return "PDF plain text filter";
		}

		public override char GetNextChar()
		{
			if (Config.ImportType == PdfImportType.PlainText)
			{
				// On cancellation a '\0' is returned to end reading of the plain text.
				if (Cancelled)
				{
					this.Cancel();
					return '\0';
				}
				return base.GetNextChar();
			}
			else
			{
				// Progress is mirrored from the inner converter on every character, because in
				// DOCX mode the inner converter does the reading.
				ProgressN = docxConverter.ProgressN;
				return docxConverter.GetNextChar();
			}
		}

		public override void ImportFinished()
		{
			if (Config.ImportType == PdfImportType.PlainText)
				base.ImportFinished();
			else
			{
				docxConverter.ImportFinished();
				// The inner converter's configuration is copied back after finishing, so settings
				// it changed during import are saved with this config.
				Config.DOCXConfiguration.CopyData(docxConverter.Configuration);
				this.previewCreationFailed = docxConverter.PreviewCreationFailed;
			}
		}

		public override ExITag FillTag(ExITag tagToBeFilled)
		{
			if (Config.ImportType == PdfImportType.PlainText)
				return base.FillTag(tagToBeFilled);
			else
				return docxConverter.FillTag(tagToBeFilled);
		}

		public override void CleanupAfterException()
		{
			if (Config.ImportType == PdfImportType.PlainText)
				base.CleanupAfterException();
			else if (docxConverter != null)
				docxConverter.CleanupAfterException();
		}

		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			if (Config.ImportType == PdfImportType.PlainText)
				return base.ReplaceCurrentSegmentPartWithID(segmentPartStringID, length, offset);
			else
				return docxConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
		}

		public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo documentExportInfo, List<TranslationRowImpl> rows = null)
		{
			if (Config.ImportType == PdfImportType.PlainText)
				base.ExportDocument(segmentedText, status, targetPath, documentExportInfo, rows);
			else
			{
				string docPath = Path.Combine(this.workingDirectory, "doc.mrd");
				// This build's DOCX and plain-text filters keep no doc.mrd: the DOCX file the import laid the PDF out as
				// (ConvertToDocx) is read in its place, and a plain-text import has none.
				if (!FileSystem.File.Exists(docPath))
					docPath = Path.Combine(this.workingDirectory, "temp.docx");
				//read the first four bytes identifying the file type
				int magicNumber = 0;
				// The file type is read from the stored "doc.mrd" rather than from
				// Config.ImportType. This lets the export follow whatever format was actually
				// produced during import.
				if (FileSystem.File.Exists(docPath))
				using (Stream mrdFileStream = FileSystem.FileStream.New(docPath, FileMode.Open))
				{
					byte[] bytes = new byte[4];
					mrdFileStream.Read(bytes, 0, 4);
					magicNumber = BitConverter.ToInt32(bytes, 0);
				}

				// DOCX format
				if (67324752 == magicNumber)
				{
					ConfigureDOCXConverter(this.workingDirectory, this.workingFileName);
					if (targetPath.EndsWith(".txt"))
					{
						// Only a trailing "txt" is replaced. "out.txt" becomes "out.docx", and any
						// other extension is passed through unchanged.
						targetPath = targetPath.Substring(0, targetPath.Length - 3) + "docx";
					}
					// Status is passed as null to the DOCX export, unlike the plain-text branch,
					// which forwards it.
					docxConverter.ExportDocument(segmentedText, null, targetPath, documentExportInfo, rows);
				}
				else // plain text
					base.ExportDocument(segmentedText, status, targetPath, documentExportInfo, rows);
			}
		}

		public override void ExportToPlainText(ExSegmentCollection segmentedText, string targetPath, Encoding encoding)
		{
			base.ExportToPlainText(segmentedText, targetPath, encoding);
		}
		#region docx converter
		private DOCXConverter docxConverter;

		private void ConfigureDOCXConverter(string workingDir, string workingFile)
		{
			// A new inner converter is created on every call, and it picks up the current DOCX
			// settings, listener, preview and language pair.
			docxConverter = new DOCXConverter();

			docxConverter.WorkingDirectory = workingDir;
			docxConverter.WorkingFileName = workingFile;
			docxConverter.SetProgressListener(this.ProgressListener);

			docxConverter.Configuration = Config.DOCXConfiguration;
			docxConverter.CanEmitBreakingWS = this.CanEmitBreakingWS;
			docxConverter.ProgressListener = progressListener;
			// Each call subscribes a handler on the new instance only, so handlers on earlier
			// instances are not reused.
			docxConverter.OnProgressChanged += docxConverter_OnProgressChanged;
			docxConverter.CreatePreview = createPreview;
			docxConverter.LanguagePair = languagePair;
			docxConverter.UseAsposeForPreview = true;
		}
		
		void docxConverter_OnProgressChanged(int maxProgress, int progress)
		{
			this.ProgressN = docxConverter.ProgressN;
			if (this.MaxProgress != docxConverter.MaxProgress)
				this.MaxProgress = docxConverter.MaxProgress;
		}
		#endregion

		public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
		{
			return config is PDFPlainTextConverterConfig;
		}
	}

	[Serializable]
	public class PDFPlainTextConverterConfig : DocumentConverterConfigurationBase
	{
		private DOCXConverterConfiguration docxconfiguration = new DOCXConverterConfiguration();

		public PDFPlainTextConverterConfig() : base(false, false, false)
		{

		}

		public DOCXConverterConfiguration DOCXConfiguration
		{
			get
			{
				return docxconfiguration;
			}
		}

		private enum PDFPlainTextConverterConfigVersion
		{
			V0,
			V1
		}

		const string CurrentVersion = "V1";

		const string Att_ImportType = "importtype";
		const string Att_DOCXImportOptions = "docximportoptions";
		const string Att_RecognizeBullets = "RecognizeBullets";
		const string Att_ConversionType = "conversionoptions";
		const string Att_ProximityIsSet = "ProximityIsSet";
		const string Att_Proximity = "Proximity";
		const string Val_Yes = "yes";
		const string Val_No = "no";
		public const string Val_FilterName = "PDF plain text filter";
		const string Att_Version = "version";

		private PdfImportType _importType;

		public PdfImportType ImportType
		{
			get
			{
				return _importType;
			}
			set
			{
				_importType = value;
			}
		}

		private PdfConversionType _conversionType;
		public PdfConversionType ConversionType
		{
			get
			{
				return _conversionType;
			}
			set
			{
				_conversionType = value;
			}
		}

		private bool _proximityIsSet;
		public bool ProximityIsSet
		{
			get
			{
				return _proximityIsSet;
			}
			set
			{
				_proximityIsSet = value;
			}
		}

		private float _relativeHorizontalProximity;
		public float RelativeHorizontalProximity
		{
			get
			{
				return _relativeHorizontalProximity;
			}
			set
			{
				_relativeHorizontalProximity = value;
			}
		}

		private bool recognizeBullets;
		public bool RecognizeBullets
		{
			get
			{
				return recognizeBullets;
			}
			set
			{
				recognizeBullets = value;
			}
		}

		public override ChainingInformation ChainingInformation
		{
			get
			{
				// The seven flags are passed positionally to ChainingInformation, and their order
				// must match its constructor.
				return new ChainingInformation(true, false, true, false, true, false, true);
			}
		}

		#region xml serialization
		public override void SaveDataContent(Stream stream)
		{
			using (NonClosingStream nonClosingStream = new NonClosingStream(stream))
			using (XmlTextWriter writer = new XmlTextWriter(nonClosingStream, Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartElement("RentaZoFilterConfiguration");
				writer.WriteAttributeString("filtername", Val_FilterName);
				writer.WriteAttributeString(Att_Version, CurrentVersion);
				writer.WriteAttributeString(Att_ImportType, this.ImportType.ToString());
				writer.WriteAttributeString(Att_ConversionType, this.ConversionType.ToString());
				writer.WriteAttributeString(Att_RecognizeBullets, this.RecognizeBullets ? Val_Yes : Val_No);
				writer.WriteAttributeString(Att_ProximityIsSet, this.ProximityIsSet ? Val_Yes : Val_No);
				// The invariant culture keeps the decimal separator stable across machines.
				// LoadDataContent parses with the same culture.
				writer.WriteAttributeString(Att_Proximity, this.RelativeHorizontalProximity.ToString(CultureInfo.InvariantCulture.NumberFormat));

				if (docxconfiguration != null)
				{
					// The nested DOCX settings are written as text into a single attribute, and
					// the XML writer escapes them. LoadDataContent reverses this through a stream.
					using (Stream innerStream = new MemoryStream())
					using (StreamReader innerReader = new StreamReader(innerStream))
					{
						docxconfiguration.SaveDataContent(innerStream);
						innerStream.Seek(0, SeekOrigin.Begin);
						writer.WriteAttributeString(Att_DOCXImportOptions, innerReader.ReadToEnd());
					}
				}
				writer.WriteFullEndElement();
			}
		}

		public override void LoadDataContent(Stream stream)
		{
			using (XmlTextReader reader = new XmlTextReader(stream))
			{
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.Significant;
				if (!reader.ReadToFollowing("RentaZoFilterConfiguration"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				if (!reader.MoveToAttribute("filtername"))
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}
				if (reader.Value != Val_FilterName)
				{
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				}

				bool transitionToV1 = false;
				PDFPlainTextConverterConfigVersion version;
				if (!reader.MoveToAttribute(Att_Version))
				{
					// A missing version attribute marks old V0 data, which always loads as
					// plain-text import with the other fields left unchanged.
					transitionToV1 = true;
					version = PDFPlainTextConverterConfigVersion.V0;
				}
				else
				{
					string verString = reader.Value;
					if (verString == CurrentVersion)
						version = PDFPlainTextConverterConfigVersion.V1;
					else
					{
						// Only "V1" is accepted. Any other version string aborts loading.
						throw new ApplicationException("Unexpected version of filter configuration file.");
					}
				}

				switch (version)
				{
					case PDFPlainTextConverterConfigVersion.V0:
						ImportType = PdfImportType.PlainText; // set default value
						break;
					case PDFPlainTextConverterConfigVersion.V1: 
						// In V1 data without an import type, the default is DOCX. The unsupported
						// "TransPDF" value also falls through to DOCX after a warning.
						ImportType = PdfImportType.DOCX; // set default value
						if (reader.MoveToAttribute(Att_ImportType))
						{
							switch (reader.Value)
							{
								case "PlainText":
									ImportType = PdfImportType.PlainText;
									break;
								case "DOCX":
									ImportType = PdfImportType.DOCX;
									break;
								case "TransPDF":
									Logger.WriteWarning("TransPDF is no longer supported by rentaZo. We imported the selected file using the \"Import by converting to DOCX\" option.");
									break;
							}
						}
						// A missing DOCX attribute sets the nested settings to null. The members
						// below then report plain-text behaviour for them.
						if (!reader.MoveToAttribute(Att_DOCXImportOptions))
							docxconfiguration = null;
						else 
						{
							if (docxconfiguration == null)
								docxconfiguration = new DOCXConverterConfiguration();
							using (Stream innerStream = new MemoryStream())
							using (StreamWriter innerWriter = new StreamWriter(innerStream))
							{
								innerWriter.Write(reader.Value);
								innerWriter.Flush();
								innerStream.Seek(0, SeekOrigin.Begin);
								docxconfiguration.LoadDataContent(innerStream);
							}
						}
						if (!reader.MoveToAttribute(Att_ConversionType))
						{
							ConversionType = PdfConversionType.TextFlow;
						}
						else
						{
							// Enum.Parse throws on an unknown name, so a bad value fails the whole
							// load.
							ConversionType = (PdfConversionType)Enum.Parse(typeof(PdfConversionType), reader.Value);
						}
						if (reader.MoveToAttribute(Att_RecognizeBullets))
						{
							RecognizeBullets = reader.Value == Val_Yes;
						}
						if (reader.MoveToAttribute(Att_ProximityIsSet))
						{
							ProximityIsSet = reader.Value == Val_Yes;
						}
						if (reader.MoveToAttribute(Att_Proximity))
						{
							RelativeHorizontalProximity = Single.Parse(reader.Value, CultureInfo.InvariantCulture.NumberFormat);
						}
						break;
				}
			}
		}
		#endregion

		public override bool IsTargetLanguageDependent
		{
			get
			{
				return false;
			}
		}

		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			// The cast throws for a config of another type, so the type check below never returns
			// early.
			var otherconfig = (PDFPlainTextConverterConfig)config;
			this.ImportType = otherconfig.ImportType;
			baseCopyData(config);
			if (!(config is PDFPlainTextConverterConfig)) return;
			PDFPlainTextConverterConfig config2 = config as PDFPlainTextConverterConfig;

			using (MemoryStream ms = new MemoryStream())
			{
				config2.SaveDataContent(ms);
				// GetBuffer returns the whole internal array, which can be longer than the data
				// written. Reading stops at the end of the XML element.
				byte[] buffer = ms.GetBuffer(); // do not close the memorystream, see GetBuffer() help

				using (MemoryStream ms2 = new MemoryStream(buffer))
				using (StreamReader reader = new StreamReader(ms2))
				{
					ms2.Position = 0;
					LoadDataContent(ms2);
					// The nested DOCX settings are recreated after loading, because
					// LoadDataContent may have set them to null. They are then copied directly
					// from the source.
					if (docxconfiguration == null)
						docxconfiguration = new DOCXConverterConfiguration();
					if (config2.docxconfiguration != null)
						docxconfiguration.CopyData(config2.docxconfiguration);
				}
			}
		}

		internal void FinalizeBasicCommandOptions()
		{
			// Plain-text import, or missing DOCX settings, turns off formatting and XML commands.
			// In that case the super/subscript flag is left as it was.
			if (this.ImportType == PdfImportType.PlainText || docxconfiguration == null)
			{
				supportsBasicFormatings = false;
				supportsXmlCommands = false;
			}
			else
			{
				supportsXmlCommands = docxconfiguration.SupportsXmlCommands;
				supportsBasicFormatings = docxconfiguration.SupportsBasicFormating;
				supportsSuperSubScript = docxconfiguration.SupportsSuperSubScript;
			}
		}

		public override object TagList
		{
			get 
			{
				if (ImportType == PdfImportType.PlainText)
					return null;
				if (docxconfiguration == null)
					return null;
				return docxconfiguration.TagList;
			}
		}

		public override object EntityList
		{
			get
			{
				if (ImportType == PdfImportType.PlainText)
					return null;
				if (docxconfiguration == null)
					return null;
				return docxconfiguration.EntityList;
			}
		}
		
		public override bool IsValidXmlConfig
		{
			get
			{
				if (ImportType == PdfImportType.PlainText)
					return false;
				if (docxconfiguration == null)
					return false;
				return docxconfiguration.IsValidXmlConfig;
			}
		}
		
		public override bool ShowITagsInPreview
		{
			get
			{
				if (ImportType == PdfImportType.PlainText)
					return false;
				if (docxconfiguration == null)
					return false;
				return docxconfiguration.ShowITagsInPreview;
			}
		}

		public override string LogicalFilterName
		{
			get
			{
				// Example: a base name "X" with DOCX import gives "X.DOCX".
				return string.Format("{0}.{1}", base.LogicalFilterName, ImportType);
			}
		}
	}

	internal static class XPDFWrapper
	{
		internal static PdfToTextExitCode ConvertPDFToPlainText(string pdfPath, string targetTxtPath, out string errorMessage)
		{
			var FileSystem = DocConverterFileSystem.Default;
			errorMessage = string.Empty;

			// figure out XPDF binary path
			string assemblyPath = new Uri(Assembly.GetAssembly(typeof(Language)).CodeBase).LocalPath;
			string xpdfbinpath = Path.Combine(Path.GetDirectoryName(assemblyPath), "XPDF");

			// create the arguments for pdftotext 
			// ( see: http://www.glyphandcog.com/XpdfMan.html )
			// specifically "-cfg" must come first: http://www.glyphandcog.com/glyphandcog/rt.jsp?id=317
			string arguments = string.Format("-cfg \"{2}\" \"{0}\" \"{1}\"",
				pdfPath,
				targetTxtPath,
				Path.Combine(xpdfbinpath, "rentazo-xpdfrc"));

			if (!FileSystem.Directory.Exists(Path.GetDirectoryName(targetTxtPath)))
			{
				FileSystem.Directory.CreateDirectory(Path.GetDirectoryName(targetTxtPath));
			}


			var process = new System.Diagnostics.Process();
			process.StartInfo.FileName = Path.Combine(xpdfbinpath, "pdftotext.exe");
			process.StartInfo.Arguments = arguments;
			process.StartInfo.WorkingDirectory = xpdfbinpath;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

			PdfToTextExitCode exitCode;
			bool started = false;
			try
			{
				process.Start();
				started = true;
				// Standard error is read to the end before WaitForExit. Waiting first could block
				// if the tool filled the error pipe.
				errorMessage = process.StandardError.ReadToEnd();
				process.WaitForExit();
				exitCode = (PdfToTextExitCode)process.ExitCode;
			}
			finally
			{
				// If the start or the wait throws, a process that is still running is killed, and
				// any failure while killing it is ignored.
				if (started && !process.HasExited)
				{
					try
					{
						process.Kill();
					}
					catch
					{ }
				}
				process.Dispose();
			}
			return exitCode;
		}
	}

	/// <summary>
	/// These values are compared directly against the pdftotext process exit code.
	/// </summary>
	internal enum PdfToTextExitCode
	{
		NoError = 0,
		PdfFileError = 1,
		OutputFileError = 2,
		PdfPermissionError = 3,
		OtherError = 99
	}
}
