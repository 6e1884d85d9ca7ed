/*
 * Prepares OpenDocument files for translation and writes the translated file back. The converter
 * unzips the package into a temporary folder and turns its content into an intermediate paragraphs
 * XML. An inner XMLConverter then supplies the characters, tags and segment parts from that XML.
 * On import, OpenDocument must run before GetNextChar; ImportFinished then serializes the
 * information container into the folder and zips the whole folder into the .mrd working file. On
 * export, the .mrd is unzipped again, the inner converter writes translated XML, the restored
 * container merges that XML back, and the folder is zipped to the target.
 * ODTConverterConfiguration holds the user options, saves them as XML attributes and owns the
 * information container, while ExcludedStyle is a style name and external flag compared by value.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Zip;
using RentaZo.Common;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.ODT
{
	/// <summary>
	/// Delegates character, tag and segment work to xmlConverter. It owns tmpPath, which links the
	/// import steps from OpenDocument until ImportFinished, Cancel or CleanupAfterException clears
	/// it.
	/// </summary>
	class ODTConverter : CharacterBasedConverterBase
	{
		#region Constructors
		public ODTConverter()
		{
		}
		#endregion
		#region Public consts

		public const string ExtensionDescriptionConst = "Open Document Format Files (*.odt, *.odf, *.odp, *.ods)";

		#endregion

		#region Public overriden properties & methods

		#region Public overridden read-only properties

		public override string ExtensionDescriptionRaw
		{
			get { return ExtensionDescriptionConst; }
		}

		#endregion
		#region Public overridden Configuration property
		/// <summary>
		/// An ODTConverterConfiguration is stored as the same instance. A plain
		/// XmlFilterConfiguration_v2 gets its base data copied into a new ODT configuration;
		/// because CopyData copies ODT fields only from an ODT source, the new instance keeps its
		/// field defaults (line break SegBreak, tab InlineTag, headers and footers imported). Any
		/// other type throws.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get { return config; }
			set
			{
				if (value is ODTConverterConfiguration)
				{
					config = value as ODTConverterConfiguration;
				}
                else if (value is XmlFilterConfiguration_v2)
                {
                    config = new ODTConverterConfiguration();
                    this.config.CopyData(value);
                }
				else
					throw new Exception("Unexpected config type!");
			}
		}
		#endregion

		#region Public overridden methods
		/// <returns>A character which is part of the document or (char)0 if the document is finished</returns>
		public override char GetNextChar()
		{
			// Progress of the converter should be it's progress + the progress of
			// the Xml converter.))
			ProgressN = this.xmlConverter.ProgressN;
			// Progress is copied from the inner converter before each read, so during import it
			// tracks that converter's share of MaxProgress.
			return this.xmlConverter.GetNextChar();
		}

		public override void OpenDocument(
			string filePath,
			ImportTask importTask)
		{
			// Any later call is ignored when it lacks the working directory; the folder is created
			// on demand rather than required to exist.
			this.origFilePath = filePath;

            IDirectoryInfo di = FileSystem.DirectoryInfo.New(this.workingDirectory);
			if (!di.Exists)
			{
				di.Create();
			}

			// Extraction happens only while tmpPath is null. A second OpenDocument before cleanup
			// skips unzipping and reprocesses the container already bound to the existing folder.
			if (this.tmpPath == null)
			{
				this.tmpPath = ODTCommon.GetTempraryFolderPath();

				di = FileSystem.DirectoryInfo.New(this.tmpPath);
				if (!di.Exists)
				{
					di.Create();
				}
				// On a failed extraction, tmpPath stays set, so CleanupAfterException can still
				// delete the partly filled folder.
				if (!ZipIOHelper.ExtractFile(this.origFilePath, this.tmpPath))
				{
					string errMessage = RentaZoResourceManager.Instance.GetString("OpenXmlFramework.CouldNotExtractFile");

					throw new Exception(errMessage);
				}
				// Without a configuration, a new one is created and bound to the folder. An
				// existing one keeps its user options and only gets a fresh information container
				// pointing at the new folder.
				if (config == null)
				{
					config = new ODTConverterConfiguration(tmpPath);
				}
				else
				{
					config.ResetInformationContainer(tmpPath);
                }
            }

            config.InformationContainter.ProcessContentForImport(this.FileSystem);
			string xmlOutputPath = "XmlImport/paragraphs.xml";
			// The same relative path is later combined with tmpPath for the inner converter, so
			// the container is expected to write this file inside the extracted folder.
			config.InformationContainter.CreateImportableXml(xmlOutputPath, this.FileSystem);

			// The base tag rules come from the embedded resource. Since that object is not an ODT
			// configuration, CopyData takes only its base data, and the user's ODT options survive
			// the copy.
			XmlFilterConfiguration_v2 configuration = new XmlFilterConfiguration_v2();
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.ODT.xmlfilterconfig.xml"))
			{
				configuration.LoadDataContent(stream);
			}

			config.CopyData(configuration);
			// These tag tweaks must follow CopyData, because the copy would replace them with the
			// resource's settings. The "text" attribute is registered only when hidden text is
			// excluded.
			XmlTag_v2 tag = config.GetTag("hidden");
			tag.NonTranslated = !config.ImportHiddenText;
			tag.Inline = true;
			tag.AddAttribute(new XmlAttribute_v2("id"));
			if (!config.ImportHiddenText)
				tag.AddAttribute(new XmlAttribute_v2("text"));
			tag = config.GetTag("comment");
			tag.NonTranslated = !config.ImportComments;
			tag.Inline = false;
			tag = config.GetTag("toc");
			tag.NonTranslated = !config.ImportTOC;
			tag.Inline = false;
			tag = config.GetTag("idx");
			tag.NonTranslated = !config.ImportIndex;
			tag.Inline = false;

			// Mapping for lb, pb and tab: SegBreak gives a non-inline tag with a break after it,
			// and InlineTagSegBreakAfter gives an inline tag with a break after it. InlineTag
			// gives an inline tag and leaves the break type as the resource set it.
			tag = config.GetTag("lb");
			if (config.LineBreakHandling != ODTTagImportType.InlineTag)
				tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.BreakAfterAnyTag;
			tag.Inline = (config.LineBreakHandling != ODTTagImportType.SegBreak);

			tag = config.GetTag("pb");
			if (config.LineBreakHandling != ODTTagImportType.InlineTag)
				tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.BreakAfterAnyTag;
			tag.Inline = (config.LineBreakHandling != ODTTagImportType.SegBreak);

			tag = config.GetTag("tab");
			if (config.TabHandling != ODTTagImportType.InlineTag)
				tag.BreakSegmentAfterTagType = XmlTag_v2.SegmentBreakType.BreakAfterAnyTag;
			tag.Inline = (config.TabHandling != ODTTagImportType.SegBreak);

			// Each field name collected by the container becomes an inline, non-translated tag,
			// with every listed attribute registered on it.
			foreach (KeyValuePair<string, List<string>> field in config.InformationContainter.Fields)
			{
				XmlTag_v2 fieldTag = new XmlTag_v2(field.Key);
				fieldTag.NonTranslated = true;
				fieldTag.Inline = true;
				foreach (string attribute in field.Value)
				{
					fieldTag.AddAttribute(new XmlAttribute_v2(attribute));
				}
				config.AddHandledTag(fieldTag);
			}

			// The inner converter keeps its working data under tmpPath/XmlImport/Mrd, so
			// ImportFinished packs that data into the .mrd together with the rest.
			this.xmlConverter.WorkingDirectory = Path.Combine(tmpPath, "XmlImport/Mrd");
			this.xmlConverter.WorkingFileName = "paragraphs.xml";
			this.xmlConverter.SetProgressListener(this.ProgressListener);
			this.xmlConverter.Configuration = config;

			this.xmlConverter.FileType = XmlType.odt;
			this.xmlConverter.OpenDocument(Path.Combine(tmpPath, xmlOutputPath), importTask);

			// *2 because we have both to extract the file and import it to the translators... increase the maximum progress bar!
			MaxProgress = this.xmlConverter.MaxProgress * 2;
			// Progress restarts at zero against the doubled maximum. The second half is filled by
			// ProgressCalculation while the folder is zipped.
			ProgressN = 0;
		}

		public override bool IsMyConfiguration(
			DocumentConverterConfigurationBase config)
		{
			return config is ODTConverterConfiguration;
		}

		public override void ExportDocument(
			ExSegmentCollection segmentedText,
			ExTranslationStatusCollection status,
			string targetPath,	// Translated file should be here...
			DocumentExportInfo documentExportInfo,
			List<TranslationRowImpl> rows = null)
		{
			// Export always uses a new temporary folder and unpacks the .mrd at the same path that
			// ImportFinished writes to.
			this.tmpPath = ODTCommon.GetTempraryFolderPath();

			string workingFilePath = this.workingDirectory + Path.DirectorySeparatorChar + this.workingFileName + ".mrd";

			if (!ZipIOHelper.ExtractFile(workingFilePath, this.tmpPath))
			{
				throw new ApplicationException("The mrd file can not be extracted.");
			}

			// Just to be sure...
			this.xmlConverter.WorkingDirectory = Path.Combine(tmpPath, "XmlImport/Mrd");
			this.xmlConverter.WorkingFileName = "paragraphs.xml";
			this.xmlConverter.SetProgressListener(this.ProgressListener);
			this.xmlConverter.Configuration = config;
			this.xmlConverter.FileType = XmlType.odt;
			// This resolves to tmpPath/XmlImport/Exp/<name>.xml, the file that ReadExportedXml
			// later reads by the same relative path.
			string xmlOutputPath =
				Path.Combine(
					Path.Combine(
						Path.Combine(
							tmpPath,
							"XmlImport"),
						"Exp"),
					this.workingFileName + ".xml");

			try
			{
				MemoryStream stream = new MemoryStream();
				
				// The inner converter must write the translated XML first. Only then is the
				// container saved at import restored, pointed at the current folder and
				// configuration, and made to read that XML.
				this.xmlConverter.ExportDocument(segmentedText, status, xmlOutputPath, documentExportInfo,rows);

				string infoBinPath = Path.Combine(tmpPath, "XmlImport/InformationContainter.bin");

				object binObject = SerializationHelper.DeserializeBinary(typeof(ODTInformationContainer), infoBinPath);
				config.InformationContainter = (ODTInformationContainer)binObject;
				config.InformationContainter.ExtractedDirectory = tmpPath;
				config.InformationContainter.configuration = this.config;
				config.InformationContainter.ReadExportedXml(Path.Combine(Path.Combine("XmlImport", "Exp"), this.workingFileName + ".xml"), this.FileSystem);
				// Order matters here. Content is processed for export, the folder is cleared of
				// extraction leftovers, and only then is the folder zipped to the target.
				config.InformationContainter.ProcessContentForExport(this.FileSystem);
				config.InformationContainter.ClearExtractedFolderAfterExport(this.FileSystem);

				ZipIOHelper.CompressDirectory(tmpPath, targetPath, null, null, true, true, null);
				// With UpdateFields set, the written package is reopened with Aspose.Words and
				// saved in the format that the source file's extension maps to.
				if (config.UpdateFields)
				{
					updateFields(targetPath, Path.GetExtension(documentExportInfo.SourceFilePath));
				}
			}
			catch (Exception)
			{
				// A partially written target is deleted on failure, and errors from that deletion
				// are swallowed. The bare throw rethrows the original exception with its stack
				// trace.
				try
				{
                    this.FileSystem.File.Delete(targetPath);
				}
				catch (Exception)
				{ }
				throw;
			}
			finally
			{
				// The temporary folder is removed whether the export succeeded or failed, and a
				// failing delete is ignored.
				try
				{
                    this.FileSystem.Directory.Delete(this.tmpPath, true);
				}
				catch (Exception)
				{ }
			}
		}


		private void updateFields(string path, string extension)
		{
            // when IL trimmer is running Aspose.Words must be referenced somewhere else, it gets removed otherwise and
            // license initalization is not working

            AsposeLicenseInit.AssureWordsLicenseSet();

			// The package is loaded from path, its fields are recomputed, and it is saved over the
			// same path. An extension such as ".odt" selects the save format.
			Aspose.Words.Document doc = new Aspose.Words.Document(path);
			doc.UpdateFields();
			Aspose.Words.SaveFormat saveType = Aspose.Words.FileFormatUtil.ExtensionToSaveFormat(extension);

			doc.Save(path, saveType);
		}

		public override void ImportFinished()
		{
			// The inner converter finishes first so that its Mrd data is on disk before the
			// container is serialized and the folder is zipped.
			this.xmlConverter.ImportFinished();
			string workingFilePath = this.workingDirectory + Path.DirectorySeparatorChar + this.workingFileName + ".mrd";

			SerializationHelper.SerializeBinary(config.InformationContainter, Path.Combine(tmpPath, "XmlImport/InformationContainter.bin"));

			// ProgressCalculation receives zip progress, and the folder is deleted afterwards
			// through CleanupAfterException, which also resets tmpPath.
			ZipIOHelper.CompressDirectory(tmpPath, workingFilePath, null, null, true, true, new ZipIOHelper.RecalculateProgressStatus(this.ProgressCalculation));
			this.CleanupAfterException();
		}

		public void ProgressCalculation(double progressdFilesLength, double directoryFullSize)
		{
			// Maps zip progress onto the second half of the bar. With MaxProgress 200 and 30 of 60
			// bytes processed, the result is 100 + 0.5 * 100 = 150.
			int progress = (int)(((double)this.MaxProgress/2) + (progressdFilesLength / directoryFullSize) * ((double)this.MaxProgress/2));
			this.ProgressN = progress;
		}
		
		public override void CleanupAfterException()
		{
			// Delete errors are ignored. tmpPath is reset to null in finally in every case, so the
			// next OpenDocument extracts into a new folder.
			if (this.tmpPath != null)
			{
				try
				{
                    this.FileSystem.Directory.Delete(this.tmpPath, true);
				}
				catch (Exception)
				{
				}
				finally
				{
					this.tmpPath = null;
				}
			}
		}

		public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
		{
			return new ODTConverterConfiguration();
		}

		public override ExITag FillTag(ExITag tagToBeFilled)
		{
			return this.xmlConverter.FillTag(tagToBeFilled);
		}

		protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
		{
			return this.xmlConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
		}

		public override void Cancel()
		{
			// The base and inner converters are cancelled before the temporary folder is removed.
			base.Cancel();
			this.xmlConverter.Cancel();
			this.CleanupAfterException();
		}
		public override string ToString()
		{
			return "ODT Filter";
		}
        #endregion
        #endregion

        #region Private Member Data
        /// <summary>
        /// One inner converter per instance serves both import and export and is reconfigured in
        /// each.
        /// </summary>
        private XMLConverter xmlConverter = new XMLConverter();
		private ODTConverterConfiguration config;
		private string origFilePath;
		/// <summary>
		/// Null means no extraction is active; OpenDocument and CleanupAfterException both test
		/// this.
		/// </summary>
		private string tmpPath = null; // Temporay path to store the extracted xml files...
		#endregion
	}
	/// <summary>
	/// User options for the ODT filter, layered on the XML filter configuration and persisted both
	/// by binary serialization and by the XML in SaveDataContent and LoadDataContent.
	/// </summary>
	[Serializable]
	public class ODTConverterConfiguration : XmlFilterConfiguration_v2
	{
		#region Private Enums
		private enum Versions
		{
			V1
		};
		#endregion
		#region Filter constants
		private const Versions CurrentVersion = Versions.V1;
		public const string Val_FilterName = "ODT Filter";
		private const string Att_Version = "version";
		private const string Val_Yes = "yes";
		private const string Val_No = "no";
		private const string Att_ImportHidden = "importhidden";
		private const string Att_ImportComments = "importcomments";
		private const string Att_ImportTOC = "importtoc";
		private const string Att_ImportIndex = "importindex";
		private const string Att_ImportHeaderAndFooter = "importheaderandfooter";
		private const string Att_UpdateFields = "updatefields";
		private const string Tag_ExcludedStyles = "ExcludedStyles";
		private const string Tag_ExcludedStyle = "ExcludedStyle";
		private const string Att_StyleName = "stylename";
		private const string Att_External = "external";
		private const string Att_LineBreakHandling = "linebreakhandling";
		private const string Att_TabHandling = "tabhandling";
		#endregion
		#region Constructors
		public ODTConverterConfiguration()
			: base(true,true)
		{
		}

		public ODTConverterConfiguration(string filename)
			: this()
		{
			this.informationContainer = new ODTInformationContainer(filename, this);
		}
		#endregion
		#region Public read-only properties
		public override ChainingInformation ChainingInformation
		{
			get
			{
				// Conversion ODF -> DOCX -> Original format is not possible
				return new ChainingInformation(true, false, true, false, true, false, true);
			}
		}

		public bool ImportHiddenText
		{
			get { return importHiddenText; }
			set { importHiddenText = value; }
		}
		public bool ImportTOC
		{
			get { return importTOC; }
			set { importTOC = value; }
		}
		public bool ImportIndex
		{
			get { return importIndex; }
			set { importIndex = value; }
		}
		public bool ImportHeaderAndFooter
		{
			get { return importHeaderAndFooter; }
			set { importHeaderAndFooter = value; }
		}
		public bool UpdateFields
		{
			get { return updateFields; }
			set { updateFields = value; }
		}
		
		/// <summary>
		/// ToArray returns a new array, so changing the array does not change the list; the
		/// ExcludedStyle objects themselves are shared.
		/// </summary>
		internal ExcludedStyle[] ExcludedStyles
		{
			get { return excludedStyles.ToArray(); }
		}

		public ODTTagImportType LineBreakHandling
		{
			get { return lineBreakHandling; }
			set { lineBreakHandling = value; }
		}

		public ODTTagImportType TabHandling
		{
			get { return tabHandling; }
			set { tabHandling = value; }
		}
		#endregion
		#region Private member variables

		/// <summary>
		/// Headers and footers are imported by default, while hidden text, TOC, index and field
		/// updating start off.
		/// </summary>
		private bool importHeaderAndFooter = true;
		
		private bool importHiddenText;

		private bool importTOC;

		private bool importIndex;

		/// <summary>
		/// Serialized data without this field still deserializes, and the flag is then false.
		/// </summary>
		[OptionalField]
		private bool updateFields;

		private List<ExcludedStyle> excludedStyles = new List<ExcludedStyle>();

		private ODTTagImportType lineBreakHandling = ODTTagImportType.SegBreak;

		private ODTTagImportType tabHandling = ODTTagImportType.InlineTag;
		#endregion
		#region Public functions
		/// <summary>
		/// supportsBasicFormatings is set to true even when config is null or not an ODT
		/// configuration. Excluded styles are copied as new objects, so the two configurations
		/// share neither the list nor its items.
		/// </summary>
		public override void CopyData(DocumentConverterConfigurationBase config)
		{
			base.CopyData(config);
			this.supportsBasicFormatings = true;

			if (config == null) return;
			if (!(config is ODTConverterConfiguration)) return;
			
			ODTConverterConfiguration c = config as ODTConverterConfiguration;

			this.importHiddenText = c.importHiddenText;
			this.importComments = c.importComments;
			this.importTOC = c.importTOC;
			this.importIndex = c.importIndex;
			this.importHeaderAndFooter = c.importHeaderAndFooter;
			this.updateFields = c.updateFields;

			this.lineBreakHandling = c.lineBreakHandling;
			this.tabHandling = c.tabHandling;

			this.excludedStyles.Clear();
			foreach (ExcludedStyle ex in c.ExcludedStyles)
			{
				this.excludedStyles.Add(new ExcludedStyle(ex.StyleName, ex.External));
			}
		}

		/// <summary>
		/// A duplicate is detected by name and flag together, so the same name with a different
		/// External value is added as a separate entry.
		/// </summary>
		internal void AddExcludedStyle(string styleName, bool external)
		{
			ExcludedStyle ex = new ExcludedStyle(styleName, external);
			bool exists = false;
			foreach (ExcludedStyle exc in this.excludedStyles)
			{
				if (exc.CompareTo(ex))
				{ exists = true; break; }
			}
			if (!exists)
			{
				this.excludedStyles.Add(ex);
			}
		}

		/// <summary>
		/// There could be several with the same parameteres...
		/// </summary>
		internal void RemoveExcludedStyle(ExcludedStyle excludedStyle)
		{
			// The loop runs backwards so that RemoveAt does not shift items still to be visited,
			// and every matching entry is removed.
			for (int i = this.excludedStyles.Count - 1; i >= 0; i--)
			{
				if (this.excludedStyles[i].CompareTo(excludedStyle))
				{
					this.excludedStyles.RemoveAt(i);
				}
			}
		}

		#region Save / Load

		/// <summary>
		/// The container is left out of binary serialization. It is rebuilt by
		/// ResetInformationContainer or set from the binary file during export.
		/// </summary>
		[NonSerialized]
		ODTInformationContainer informationContainer;

		public override void LoadDataContent(Stream stream)
		{
            // A missing root, a filtername other than Val_FilterName, or a missing or unknown
            // version raises InvalidDataException. Setting XmlResolver to null stops external
            // resources from being resolved.
            using (XmlTextReader xr = new XmlTextReader(stream))
			{
				xr.XmlResolver = null;
				xr.WhitespaceHandling = WhitespaceHandling.Significant;
				if (!xr.ReadToFollowing("RentaZoFilterConfiguration"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (!xr.MoveToAttribute("filtername"))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (xr.Value != Val_FilterName)
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
				if (!xr.MoveToAttribute(Att_Version))
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

				Versions ver;
				string v = xr.Value;
				if (v == Versions.V1.ToString())
					ver = Versions.V1;
				else
					throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");


				switch (ver)
				{
					case Versions.V1:
						{

							// Boolean attributes are optional. An absent attribute keeps the
							// current value, and any value other than "yes" counts as false.
							if (xr.MoveToAttribute(ODTConverterConfiguration.Att_ImportHidden))
							{
								importHiddenText = (xr.Value == Val_Yes);
							}
							if (xr.MoveToAttribute(ODTConverterConfiguration.Att_ImportComments))
							{
								importComments = (xr.Value == Val_Yes);
							}
							if (xr.MoveToAttribute(ODTConverterConfiguration.Att_ImportTOC))
							{
								importTOC = (xr.Value == Val_Yes);
							}
							if (xr.MoveToAttribute(ODTConverterConfiguration.Att_ImportIndex))
							{
								importIndex = (xr.Value == Val_Yes);
							}
							if (xr.MoveToAttribute(ODTConverterConfiguration.Att_ImportHeaderAndFooter))
							{
								importHeaderAndFooter = (xr.Value == Val_Yes);
							}
							if (xr.MoveToAttribute(ODTConverterConfiguration.Att_UpdateFields))
							{
								updateFields = (xr.Value == Val_Yes);
							}

							// A missing handling attribute falls back to the field default. An
							// unknown value throws, and the accepted names are the enum names that
							// SaveDataContent writes via ToString.
							if (!xr.MoveToAttribute(Att_LineBreakHandling))
							{
								lineBreakHandling = ODTTagImportType.SegBreak;
							}
							else
							{
								string attrVal = xr.Value;

								switch (attrVal)
								{
									case "InlineTagSegBreakAfter":
										lineBreakHandling = ODTTagImportType.InlineTagSegBreakAfter;
										break;
									case "InlineTag":
										lineBreakHandling = ODTTagImportType.InlineTag;
										break;
									case "SegBreak":
										lineBreakHandling = ODTTagImportType.SegBreak;
										break;
									default:
										throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
								}
							}

							if (!xr.MoveToAttribute(Att_TabHandling))
							{
								tabHandling = ODTTagImportType.InlineTag;
							}
							else
							{
								switch (xr.Value)
								{
									case "InlineTagSegBreakAfter":
										tabHandling = ODTTagImportType.InlineTagSegBreakAfter;
										break;
									case "InlineTag":
										tabHandling = ODTTagImportType.InlineTag;
										break;
									case "SegBreak":
										tabHandling = ODTTagImportType.SegBreak;
										break;
									default:
										throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
								}
							}

							// read the content
							if (!xr.ReadToFollowing(Tag_ExcludedStyles))
							{
								throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
							}

							// The list is cleared only after ExcludedStyles is found. The loop
							// stops at that element's end tag or at end of file, and every
							// ExcludedStyle must carry both attributes.
							this.excludedStyles.Clear();
							while ((xr.NodeType != XmlNodeType.EndElement || xr.Name != Tag_ExcludedStyles) && !xr.EOF)
							{
								if (xr.Name == Tag_ExcludedStyle)
								{
									string styleName = String.Empty;
									bool external = false;
									if (!xr.MoveToAttribute(Att_StyleName))
									{
										throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
									}
									else styleName = xr.Value;
									if (!xr.MoveToAttribute(Att_External))
									{
										throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
									}
									else external = xr.Value == Val_Yes;
									this.excludedStyles.Add(new ExcludedStyle(styleName, external));
								}
								xr.Read();
							}

							break;
						}
					default:
						return;
				}
			}
		}

		public override void SaveDataContent(Stream stream)
		{
			// The XmlTextWriter is given the NonClosingStream wrapper rather than the caller's
			// stream; disposing an XmlTextWriter closes the stream it writes to.
			using (NonClosingStream ns = new NonClosingStream(stream))
			{
				using (XmlTextWriter tw = new XmlTextWriter(ns, Encoding.UTF8))
				{
					tw.Formatting = Formatting.Indented;
					tw.WriteStartElement("RentaZoFilterConfiguration");
					tw.WriteAttributeString("filtername", Val_FilterName);
					tw.WriteAttributeString(Att_Version, Versions.V1.ToString());
					tw.WriteAttributeString(Att_ImportHidden, this.importHiddenText ? Val_Yes : Val_No);
					tw.WriteAttributeString(Att_ImportComments, this.importComments ? Val_Yes : Val_No);
					tw.WriteAttributeString(Att_ImportTOC, this.importTOC ? Val_Yes : Val_No);
					tw.WriteAttributeString(Att_ImportIndex, this.importIndex ? Val_Yes : Val_No);
					tw.WriteAttributeString(Att_ImportHeaderAndFooter, this.importHeaderAndFooter ? Val_Yes : Val_No);
					tw.WriteAttributeString(Att_UpdateFields, this.updateFields ? Val_Yes : Val_No);
					tw.WriteAttributeString(Att_LineBreakHandling, this.lineBreakHandling.ToString());
					tw.WriteAttributeString(Att_TabHandling, this.tabHandling.ToString());

					tw.WriteStartElement(Tag_ExcludedStyles);
					foreach (ExcludedStyle exStyle in this.excludedStyles)
					{
						tw.WriteStartElement(Tag_ExcludedStyle);
						tw.WriteAttributeString(Att_StyleName, exStyle.StyleName);
						tw.WriteAttributeString(Att_External, exStyle.External ? Val_Yes : Val_No);

						tw.WriteEndElement();
					}
					// A full end tag is written even for an empty list. LoadDataContent's loop
					// needs an explicit end element for ExcludedStyles to stop before end of file.
					tw.WriteFullEndElement();

					// Write end tag of the root element
					tw.WriteFullEndElement();

					tw.Flush();
				}
			}
		}
		#endregion

		#endregion

		internal void ResetInformationContainer(string tmpPath)
		{
			// Replaces the container so that it is bound to the given folder, while all user
			// options stay unchanged.
			this.informationContainer = new ODTInformationContainer(tmpPath, this);
		}

		internal ExcludedStyle GetCorrespondingExcludedStyle(string styleID)
		{
			// Matches by name only and ignores External. It returns the first match, or null when
			// no entry matches.
			foreach (ExcludedStyle stl in excludedStyles)
			{
				if (stl.StyleName == styleID)
				{
					return stl;
				}
			}
			return null;
		}

		internal ODTInformationContainer InformationContainter
		{
			get { return informationContainer; }
			set { informationContainer = value; }
		}
	}
	/// <summary>
	/// Holds a style name and an external flag that are fixed at construction and compared by value
	/// in CompareTo.
	/// </summary>
	[Serializable]
	class ExcludedStyle
	{
		private string styleName = string.Empty;
		private bool external;

		public string StyleName
		{
			get { return styleName; }
		}

		public bool External
		{
			get { return external; }
		}

		public ExcludedStyle(string styleName, bool external)
		{
			this.styleName = styleName;
			this.external = external;
		}

		public ExcludedStyle(ExcludedStyle e)
		{
			this.styleName = e.styleName;
			this.external = e.external;
		}

		/// <summary>
		/// Returns the primary items that have no equal in secondary, with repeated primary items
		/// each kept. For example, primary {A/false, B/true} and secondary {B/false} returns both,
		/// because B differs in its flag.
		/// </summary>
		internal static List<ExcludedStyle> GetRemovedElements(List<ExcludedStyle> primary, List<ExcludedStyle> secondary)
		{
			List<ExcludedStyle> removed = new List<ExcludedStyle>();

			foreach (ExcludedStyle pItem in primary)
			{
				bool found = false;
				foreach (ExcludedStyle sItem in secondary)
				{
					if (pItem.CompareTo(sItem))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					removed.Add(pItem);
				}
			}
			return removed;
		}


		/// <summary>
		/// Compares two excluded styles by style name and external flag
		/// </summary>
		public bool CompareTo(ExcludedStyle c)
		{
			// Tests equality of name and flag rather than ordering. A null argument throws
			// NullReferenceException when c.styleName is read.
			if (this.styleName == c.styleName && this.external == c.external)
				return true;
			return false;
		}
	}
}
