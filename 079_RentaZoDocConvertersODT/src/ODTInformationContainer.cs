/*
 * Loads the style definitions of an unpacked ODT document and drives the conversion of its content
 * in both directions. The constructor reads styles.xml and the automatic styles of content.xml
 * into Styles (interpreted bold, italic, underline, hidden and right-to-left values) and
 * FullStyles (raw elements), then resolves inherited values. ProcessContentForImport must run
 * first: it creates Content, which CreateImportableXml, ReadExportedXml and
 * ProcessContentForExport all use. It also fills the catalogue dictionaries that the export reads
 * back, and ClearExtractedFolderAfterExport removes the working files afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.CompilerServices;
using System.IO;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;
using RentaZo.Utils.Zip;

namespace RentaZo.DocConverters.ODT
{
	[Serializable]
	internal class ODTInformationContainer
	{
		private const string contentFileName = "content.xml";
		private const string styleFileName = "styles.xml";
		private const string StyleLocalName = "style";
		private const string AutomaticStyleLocalName = "automatic-styles";

	    /// <summary>
	    /// Created by ProcessContentForImport and null until then, so every other content method
	    /// depends on that call having run.
	    /// </summary>
	    private ODTContent Content;

		/// <summary>
		/// Interpreted styles keyed by style name; a later element with the same name replaces an
		/// earlier one, so content.xml styles override styles.xml ones.
		/// </summary>
		private Dictionary<string, Style> Styles;

		/// <summary>
		/// Raw style elements used when writing styles back; CreateBIUStyles replaces the whole
		/// dictionary, so a reference taken before that call still points to the old one.
		/// </summary>
		private Dictionary<string, ODTStyleElement> FullStyles;

		internal Dictionary<string, ODTElement> UninterpretedFormatings { get; set; }

		internal Dictionary<string, string> UFCatIdStyleNamePairs { get; set; }

		internal Dictionary<string, OpenCloseTagPair> OpenClosePairs { get; set; }

		internal Dictionary<string, ODTElement> HiddenElements { get; set; }
		internal Dictionary<string,List<string>> Fields { get; private set; }

		/// <summary>
		/// Not serialized, so after deserialization configuration and ExtractedDirectory are null
		/// and must be set again before ProcessContentForExport or any method that builds a path.
		/// </summary>
		[NonSerialized()]
		public ODTConverterConfiguration configuration;

		[NonSerialized()]
		public string ExtractedDirectory;

		internal ODTInformationContainer(string extractedDirectory,ODTConverterConfiguration configuration)		
		{
			this.configuration = configuration;

			this.ExtractedDirectory = extractedDirectory;

			Styles = new Dictionary<string,Style>();
			FullStyles = new Dictionary<string,ODTStyleElement>();
			UninterpretedFormatings = new Dictionary<string, ODTElement>();
			UFCatIdStyleNamePairs = new Dictionary<string, string>();
			OpenClosePairs = new Dictionary<string, OpenCloseTagPair>();
			HiddenElements = new Dictionary<string, ODTElement>();
			Fields = new Dictionary<string, List<string>>();
			
			var fileSystem = DocConverterFileSystem.Default;

			ProcessStyles(fileSystem);
		}

		
		/// <summary>
		/// Reads styles.xml fully, then content.xml only up to the end of its automatic-styles
		/// section, and resolves inheritance once both are loaded so a parent defined in either
		/// file is found.
		/// </summary>
		private void ProcessStyles(IFileSystem fileSystem)
		{
			IFileInfo xmlFileInfo = fileSystem.FileInfo.New(Path.Combine(this.ExtractedDirectory, styleFileName));

			if (!xmlFileInfo.Exists)
			{
				throw new System.ApplicationException("Styles.xml is missing");
			}
			
			using (var fs = fileSystem.File.OpenRead(xmlFileInfo.FullName))
			{
				using (XmlTextReader reader = new XmlTextReader(fs))
				{
					// A null XmlResolver keeps the reader from fetching any external DTD or entity
					// the file names.
					reader.XmlResolver = null;

					// The start tag of office:automatic-styles or office:master-styles sets its
					// flag, and the end tag, having the same name, clears it.
					bool autoStyle = false;
					bool masterStyle = false;

						while (!(reader.EOF))
						{						
							if (reader.Name == "office:automatic-styles")
							{
								if (reader.NodeType == XmlNodeType.Element)
									autoStyle = true;
								else
									autoStyle = false;
							}
							else if (reader.Name == "office:master-styles")
							{
								if (reader.NodeType == XmlNodeType.Element)
									masterStyle = true;
								else
									masterStyle = false;
							}

							if (reader.NodeType == XmlNodeType.Element && reader.LocalName == StyleLocalName)
							{
								// ReadElement consumes the whole element and leaves the reader on
								// the next node, which is why this branch does not call Read.
								ODTStyleElement fullStyle = ODTStyleElement.ReadElement(reader);
								fullStyle.FromStylesXml = true;
								fullStyle.AutomaticStyle = autoStyle;
								fullStyle.MasterStyle = masterStyle;
								
								Style tempStyle = Style.ReadStyle(fullStyle);
								Styles[tempStyle.Name] = tempStyle;
								// For styles exported from rentaZo:
								// Full Styles with Bold Italic Underline attributes
								// use styles without Bold Italic Underline atttributes in transforming styles to mmq styles.
								if (fullStyle.GetAttribute("style_name").StartsWith("mmq_") && fullStyle.GetAttribute("style_name").LastIndexOf("_") > 3 &&
									fullStyle.HasAttribute("style_display-name") && fullStyle.GetAttribute("style_display-name").StartsWith("mmq_"))
								{

									// For style name mmq_Body_BU the last underscore is at 8, so
									// Substring(4, 4) yields Body; LastIndexOf greater than 3
									// requires an underscore after the mmq_ prefix.
									string tempName = fullStyle.GetAttribute("style_name").Substring(4, fullStyle.GetAttribute("style_name").LastIndexOf("_") - 4);
									ODTStyleAttribute nameAttr = new ODTStyleAttribute("style_name", tempName);
									fullStyle.RemoveAttribute("style_name");
									fullStyle.AddAttribute(nameAttr);

									Style tempStyle2 = Style.ReadStyle(fullStyle);
									// Keyed by the stripped name, this element takes the place of
									// any FullStyles entry under the base name, while Styles keeps
									// it under the full mmq_ name.
									FullStyles[tempStyle2.Name] = fullStyle;
								}
								else
								{ 
									FullStyles[tempStyle.Name] = fullStyle;
								}
								
							}
							else
							{
								reader.Read();
							}
						}
				}
			}


			xmlFileInfo = fileSystem.FileInfo.New(Path.Combine(ExtractedDirectory, contentFileName));

			if (!xmlFileInfo.Exists)
			{
				throw new System.ApplicationException("Styles.xml is missing");
			}

			using (var fs = fileSystem.File.OpenRead(xmlFileInfo.FullName))
			{
				using (XmlTextReader reader = new XmlTextReader(fs))
				{
					reader.XmlResolver = null;

					while (!reader.EOF)
					{
						// Content styles go into both dictionaries with FromStylesXml,
						// AutomaticStyle and MasterStyle left false.
						if(reader.NodeType == XmlNodeType.Element &&
							 reader.LocalName == StyleLocalName)
						{									
							ODTStyleElement styleElement = ODTStyleElement.ReadElement(reader);
							
							Style tempStyle = Style.ReadStyle(styleElement);
							Styles[tempStyle.Name] = tempStyle;
							FullStyles[tempStyle.Name] = styleElement;

						}
						else if(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == AutomaticStyleLocalName)
						{
							// Scanning stops at the end of automatic-styles, so later styles and
							// the document body are not read here.
							break;
						}
						else
						{
							reader.Read();
						}
					}
				}
			}

			UpdateInheretedFormatingProperties();
		}

		/// <summary>
		/// Strips the bold, italic and underline attributes from every raw style, so the copies and
		/// variants made in CreateBIUStyles start without them.
		/// </summary>
		private void RemoveBIUAttributesFromStyles()
		{
			foreach (ODTStyleElement style in FullStyles.Values)
			{
				style.RemoveBIUAttributes();
			}
		}

		/// <summary>
		/// Rebuilds FullStyles from eight parentless styles, one per bold/italic/underline
		/// combination, plus each existing style not named mmq_ or emptystyle_ and its seven
		/// non-plain variants. Variants are made only for family paragraph or text or no family;
		/// Dictionary.Add throws if a generated name repeats.
		/// </summary>
		private void CreateBIUStyles()
		{
			Dictionary<string, ODTStyleElement> newDict = new Dictionary<string, ODTStyleElement>();

			// With no name the result is emptystyle__ followed by the letters, e.g. emptystyle__BI
			// for bold and italic.
			ODTStyleElement newelement = ODTStyleElement.GetFormattedElement(false, false, false);

			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(false, false, true);


			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(false, true, false);


			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(false, true, true);


			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(true, false, false);

			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(true, false, true);

			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(true, true, false);

			newDict.Add(newelement.GetNameAttributeValue(), newelement);

			newelement = ODTStyleElement.GetFormattedElement(true, true, true);

			newDict.Add(newelement.GetNameAttributeValue(), newelement);
			
			// Add the styles we want to export
			foreach(KeyValuePair<string, ODTStyleElement> pair in FullStyles)
			{
				// Their variants are regenerated below; mmq_ styles that passed the check in
				// ProcessStyles are already keyed by their base name and so are kept.
				if (pair.Key.StartsWith("mmq_") || pair.Key.StartsWith("emptystyle_"))
				{
					// mmq styles created from imported documents will be re-created
					continue;
				}

				newDict.Add(pair.Key, pair.Value);
				
				if (pair.Value.HasAttribute("style_family") &&
						!pair.Value.GetAttribute("style_family").Equals("paragraph") &&
						!pair.Value.GetAttribute("style_family").Equals("text"))
				{
					continue;
				}

				// The plain combination is left out because the copied original stands for it; key
				// Body yields mmq_Body_U through mmq_Body_BIU.
				newelement = ODTStyleElement.GetFormattedElement(false, false, true, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);

				newelement = ODTStyleElement.GetFormattedElement(false, true, false, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);

				newelement = ODTStyleElement.GetFormattedElement(false, true, true, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);

				newelement = ODTStyleElement.GetFormattedElement(true, false, false, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);

				newelement = ODTStyleElement.GetFormattedElement(true, false, true, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);

				newelement = ODTStyleElement.GetFormattedElement(true, true, false, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);

				newelement = ODTStyleElement.GetFormattedElement(true, true, true, pair.Key, pair.Value);
				newDict.Add(newelement.GetNameAttributeValue(), newelement);
			}

			FullStyles = newDict;
		}

		private void UpdateInheretedFormatingProperties()
		{
			foreach (var styleElement in Styles)
			{
				styleElement.Value.UpdateInheritedFormatingProperties(Styles);
			}
		}

		/// <summary>
		/// Order matters: formatting indicators are inserted while Styles still hold the
		/// interpreted bold, italic and underline values, then those attributes are stripped from
		/// the raw elements and the variants generated before tag names are set and formatting is
		/// catalogued against FullStyles.
		/// </summary>
		internal void ProcessContentForImport(IFileSystem fileSystem)
		{
			long tempRentazoLTagIndex = 0;
			long tempUCFIndex = 0;

			Content = new ODTContent(Path.Combine(ExtractedDirectory, contentFileName), Path.Combine(ExtractedDirectory, styleFileName));
			
			Content.LinearizeContent(ref tempRentazoLTagIndex, configuration.ImportHeaderAndFooter, Fields);

			Content.InsertInterpretedFormatingIndicators(Styles, Fields);
			
			RemoveBIUAttributesFromStyles();
			CreateBIUStyles();

		    Content.SetTagNames();

			Content.CatalogiseUFs(ref tempUCFIndex, UninterpretedFormatings, UFCatIdStyleNamePairs);

			Content.UniteAndStructuralizeUFs(FullStyles, UFCatIdStyleNamePairs);

			Content.CreateOpenCloseIndexMarkTags(OpenClosePairs);

			Content.ReplaceHiddenTags(configuration.ImportHiddenText, HiddenElements);
		}

		/// <summary>
		/// Writes the content under an ImportableParagraphs root inside ExtractedDirectory,
		/// creating missing folders and replacing any file already at that path.
		/// </summary>
		internal void CreateImportableXml(string xmlRelativePath, IFileSystem fileSystem)
		{
			string folderPath = Path.Combine(ExtractedDirectory, xmlRelativePath);

			fileSystem.Directory.CreateDirectory(Path.GetDirectoryName(folderPath));

			using (var fs = fileSystem.File.Create(folderPath))
			{
				using(XmlTextWriter tr = new XmlTextWriter(fs, Encoding.UTF8))
				{
					tr.WriteStartElement("ImportableParagraphs");

					long tempcounter = 0;

					Content.CreateImportableXml(tr, ref tempcounter);

					tr.WriteFullEndElement();
				}
			}
		}

		/// <summary>
		/// Positions the reader on ImportableParagraphs before Content reads the paragraphs back;
		/// Content must exist from the import.
		/// </summary>
		internal void ReadExportedXml(string xmlRelativePath, IFileSystem fileSystem)
		{
			string folderPath = Path.Combine(ExtractedDirectory, xmlRelativePath);

			using (var fs = fileSystem.File.OpenRead(folderPath))
			{
				using (XmlTextReader tr = new XmlTextReader(fs))
				{
					tr.XmlResolver = null;

					tr.ReadToFollowing("ImportableParagraphs");

					Content.ReadExportedXml(tr);
				}
			}

		}



		/// <summary>
		/// Restore steps run in the reverse of the import order (hidden tags, index marks, UF
		/// structure, catalogue), then formatting is applied with both style dictionaries and
		/// content.xml is written back.
		/// </summary>
		internal void ProcessContentForExport(IFileSystem fileSystem)
		{
			Content.RestoreHiddenTags(configuration.ImportHiddenText, HiddenElements);

			Content.RestoreIndexMarkTags(OpenClosePairs);
			Content.DestructuralizeUFs();
			Content.DecatalogizeUFs(UninterpretedFormatings);

			Content.InvertBreakHandlingOptions();
            
			Content.ProcessInterpretedFormatingIndicators(Styles, FullStyles);
			Content.DelinearizeContent(Path.Combine(ExtractedDirectory, contentFileName), FullStyles, configuration.ImportHeaderAndFooter, fileSystem);

		}

		/// <summary>
		/// Deletes the XmlImport and MMQSafeCopy folders with their contents, plus the top-level
		/// files matching mmq-*.*.
		/// </summary>
		internal void ClearExtractedFolderAfterExport(IFileSystem fileSystem)
		{
			string xmlImportFolderPath = Path.Combine(ExtractedDirectory, "XmlImport");

			fileSystem.Directory.Delete(xmlImportFolderPath, true);

			string[] files = fileSystem.Directory.GetFiles(ExtractedDirectory, "mmq-*.*");

			foreach (var file in files)
			{
				fileSystem.File.Delete(file);
			}

			string safeCopyFolderPath = Path.Combine(ExtractedDirectory, "MMQSafeCopy");

			fileSystem.Directory.Delete(safeCopyFolderPath,true);
		}

	}
}
