/*
 * Converts PSD text layers into translatable sections and back. Import parses the file, turns each
 * eligible text paragraph into a section (formatting runs become fmt tags and breaking whitespace
 * can become mq:ch tags), then replaces the paragraph in the layer with a unique label "MQLAB<n>".
 * It saves that labelled copy as doc.mrd and the style table as styles.xml. Export re-parses
 * doc.mrd, finds each paragraph by its label text, writes the translated text and style runs into
 * it, and saves the target PSD. The label number stored in each section's meta is the only link
 * between the two directions.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Text;
using RentaZo.CoreStructures;
using System.Runtime.InteropServices;

namespace RentaZo.DocConverters.PSD
{
  public class PSDConverter : ParagraphBasedConverterBase
  {
    public const string ExtensionDescriptionConst = "Photoshop files (*.psd)";

	/// <summary>
	/// Counter behind the MQLAB labels; it is kept on the instance and only increases, so every
	/// paragraph turned into a section gets a distinct label, across every collector.
	/// </summary>
	private int partLabelNumber;

    public override string ExtensionDescriptionRaw { get { return ExtensionDescriptionConst; } }

	/// <summary>
	/// Progress slices: parsing 0-25, document model 25-30, section creation up to 35, skeleton
	/// export 35-90, styles 90-100.
	/// </summary>
	public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
	{
		pbio.ProgressListener.MaxProgress = 100;
		PSDConfig config = documentConverterConfigurationBase as PSDConfig;
		ParagraphBasedImportResult result = new ParagraphBasedImportResult();
		result.Sections = new List<TranslatableSection>();

		result.TagDefinition = new TagDefinition(createTagDefinitionElements(),
				config.SupportsBasicFormating,
				config.SupportsSuperSubScript,
				config.SupportsXmlCommands,
				false,
				false,
				null,
				null,
				false,
				false,
				null);

		result.ConfigAfterImport = config;

		Dictionary<Style, int> styleDictionary = new Dictionary<Style, int> ();
		Dictionary<string, int> sectionDefaultStyleDictionaryX = new Dictionary<string, int> ();
		PSDFileStructure psdFile = new PSDFileStructure (pbio.FilePath , new ProgressInfo(pbio.ProgressListener, 0, 25));

		Document document = new Document (psdFile, new ProgressInfo(pbio.ProgressListener, 25, 5));
		pbio.ProgressListener.CurrentProgress = 30;

		foreach (TextEntryCollector curTextCollector in document.TextDictionary.TextEntryCollectors)
		{
			// Uses the non-short-circuit | on bools; the collector is imported when its layer is
			// visible or ImportHidden is set, and unlocked or ImportLocked is set.
			if ((curTextCollector.LayerOfText.IsHidden == false | config.ImportHidden) &&
				(curTextCollector.LayerOfText.IsLocked == false | config.ImportLocked))
			{
				createSectionsFromTextCollector(pbio.MustNotEmitBreakingWS, curTextCollector, styleDictionary, sectionDefaultStyleDictionaryX, result.Sections);
			}
		}

		pbio.ProgressListener.CurrentProgress = 35;

		// The skeleton is written only after every collector has had its paragraphs replaced by
		// labels, so doc.mrd holds the labels instead of the source text.
		psdFile.ExportDocument(Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"), new ProgressInfo(pbio.ProgressListener, 35, 55));

		pbio.ProgressListener.CurrentProgress = 90;
		exportStyles(styleDictionary, sectionDefaultStyleDictionaryX, Path.Combine(pbio.SkeletonStorageDir, "styles.xml"));
		pbio.ProgressListener.CurrentProgress = 100;

		return result;
	}
		
	
	/// <summary>
	/// Turns each non-blank paragraph of one collector into a section and swaps the paragraph text
	/// for its label, so both the sections list and the collector change. Without style runs, no
	/// default style is recorded for the label, and export then falls back to -1.
	/// </summary>
	private void createSectionsFromTextCollector(bool mustNotEmitBreakingWS, TextEntryCollector textCollector, Dictionary<Style, int> styleDictionary, Dictionary<string, int> defaultStyleDictionary,  List<TranslatableSection> sections)
	{
		// Must run before the paragraph texts and style runs are read, because the
		// run-to-paragraph matching below relies on run lengths lining up with paragraph lengths.
		textCollector.AdjustStylesToParagraphs();
		SectionText curSectionText;

		List<string> paragraphTexts = textCollector.GetParagraphsTexts();
		IList<StyleRun> styleRuns = textCollector.GetStyleRuns();

		if (styleRuns == null)
		{
			for (int i = 0 ; i < paragraphTexts.Count; i++)
			{
				if (paragraphTexts[i] != "")
				{
					curSectionText = new SectionText();
					appendToSectionText(mustNotEmitBreakingWS, paragraphTexts[i], curSectionText);

					if (isOkaySection (curSectionText))
					{
						var section = new TranslatableSection(curSectionText, null, SectionSegmentationMode.SegmentSource, SectionSplitJoinMode.NoJoinPrevNext, true);
						SectionMeta meta = section.CreateNewMeta(false, curSectionText.Length, -1, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
						meta.PartLabels.Add(partLabelNumber);
						sections.Add(section); 
						// The paragraph now holds "MQLAB<n>", which is the text that the export
						// lookup searches for.
						textCollector.SaveParagraphText("MQLAB"+partLabelNumber.ToString (), i);
						partLabelNumber++;
					}
				}
			}
		}
		else
		{
			int styleRunPosition = 0;
			int paragraphPosition = 0;
			int startedFrom = 0;
			curSectionText = null;

			for (int i = 0; i < paragraphTexts.Count; i++) 
			{
				int cutTo = 0;
				// An empty paragraph is taken to use exactly one style run, so startedFrom skips
				// one run to stay in step with the next paragraph.
				if (paragraphTexts[i] == "") 
				{
					paragraphPosition ++;
					styleRunPosition ++;
					startedFrom ++;
				} 
				else 
				{
					curSectionText = new SectionText ();
					List<StyleRun> paragraphStyleRuns = new List<StyleRun> ();

					int totalStyleRunLength = 0;
					// Collects consecutive runs until their summed length reaches the paragraph
					// length. Example: paragraph length 9 with runs of 6 and 5 takes both (6 < 9,
					// 11 >= 9) and the next paragraph starts at run index 2.
					for (int j = startedFrom; j < styleRuns.Count; j++)
					{
						totalStyleRunLength += styleRuns [j].Length;
						paragraphStyleRuns.Add (styleRuns [j]);
						if (paragraphTexts [i].Length <= totalStyleRunLength )
						{
							startedFrom = j + 1;
							break;
						}		                
					}

					// The default style is the one shared by the first and last runs of the
					// paragraph; if they differ, there is no default and defaultStyleId stays -1.
					Style defaultStyle = paragraphStyleRuns [0].Style.Equals (paragraphStyleRuns.Last ().Style) ? paragraphStyleRuns [0].Style : null;
					int defaultStyleId = -1;
					if (defaultStyle != null) 
					{
						if (!styleDictionary.ContainsKey (defaultStyle))
							styleDictionary.Add (defaultStyle, styleDictionary.Count + 1);
						defaultStyleId = styleDictionary [defaultStyle];
					}

					cutTo = 0;

					// A single run is always its own default style, so the text goes in without
					// fmt tags.
					if (paragraphStyleRuns.Count == 1)
						appendToSectionText (mustNotEmitBreakingWS, paragraphTexts[i] , curSectionText);
					else 
					{
						for (int j = 0; j < paragraphStyleRuns.Count; j++) 
						{
							Style curStyle = paragraphStyleRuns [j].Style;
							// Clamps the piece to the characters that remain in the paragraph:
							// with 9 characters and 6 already cut, a run of length 5 takes only 3.
							int curStringLength = paragraphStyleRuns [j].Length > paragraphTexts [i].Length - cutTo ? paragraphTexts [i].Length - cutTo : paragraphStyleRuns [j].Length ;
							string curString = paragraphTexts [i].Substring (cutTo, curStringLength);

							if (!curStyle.Equals (defaultStyle)) 
							{
								int newStyleNumber;
								if (styleDictionary.ContainsKey (curStyle))
									newStyleNumber = styleDictionary [curStyle];
								else 
								{
									newStyleNumber = styleDictionary.Count + 1;
									styleDictionary.Add (curStyle, newStyleNumber);
								}
								// Pieces whose style differs from the default are wrapped in an
								// open and close fmt pair; the open tag's id attribute carries the
								// style number that styles.xml uses as its key.
								curSectionText.AppendITag (new SectionTag (SectionTag.Types.Open, "fmt"));
								curSectionText.Chars.Last ().ITag.Attributes.Add (new SectionAttribute ("id", newStyleNumber.ToString ()));

								appendToSectionText (mustNotEmitBreakingWS, curString, curSectionText);
								cutTo += curString.Length;

								curSectionText.AppendITag (new SectionTag (SectionTag.Types.Close, "fmt"));
							} 
							else 
							{
								appendToSectionText (mustNotEmitBreakingWS, curString, curSectionText);
								cutTo += curString.Length;
							}
						}
					}

					if  (isOkaySection (curSectionText))
					{
						var section = new TranslatableSection(curSectionText, null, SectionSegmentationMode.SegmentSource, SectionSplitJoinMode.NoJoinPrevNext, true);
						SectionMeta meta = section.CreateNewMeta(false, curSectionText.Length, -1, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
						meta.PartLabels.Add(partLabelNumber);
						sections.Add(section);

						string segmentId = String.Format ("MQLAB{0}", partLabelNumber);
						// Add throws on a duplicate key, but partLabelNumber makes each segmentId
						// new.
						defaultStyleDictionary.Add (segmentId, defaultStyleId);
					    textCollector.SaveParagraphText(segmentId , i);
						partLabelNumber++;
					}
				}
			}
		}
		// Writes the labelled paragraphs back into the collector's layer text, so the skeleton
		// export picks them up.
		textCollector.AssembleTextFromParagraphs ();
	}


	
	/// <summary>
	/// When mustNotEmitBreakingWS is set, each \r, \n or \t is replaced by an empty mq:ch tag whose
	/// val attribute holds that character. A \r\n or \n\r pair uses up both characters but emits
	/// one tag with the first one's value: "a\r\nb" gives "a", a tag with val "\r", then "b".
	/// </summary>
	private void appendToSectionText(bool mustNotEmitBreakingWS, string text, SectionText source)
	{
		if (mustNotEmitBreakingWS && (text.Contains('\r') || text.Contains('\n') || text.Contains('\t')))
		{
			int index;
			while ((index = text.IndexOfAny(new[] { '\r', '\n', '\t' })) != -1)
			{
				char pos = text[index];
				if (index > 0)
				{
					source.AppendString(text.Substring(0, index), false, false, false, false, false);
				}
				SectionTag sectionTag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
				sectionTag.Attributes.Add(new SectionAttribute("val", pos.ToString()));
				source.AppendITag(sectionTag, false, false, false, false, false);

				// Looks ahead only when a next character exists, so a break at the end of the text
				// never reads past the string.
				if (text.Length >= (index + 2))
				{
					if (pos == '\n' && text[index + 1] == '\r')
					{
						text = text.Substring(index + 2);
					}
					else if (pos == '\r' && text[index + 1] == '\n')
					{
						text = text.Substring(index + 2);
					}
					else
					{
						text = text.Substring(index + 1);
					}
				}
				else
				{
					text = text.Substring(index + 1);
				}
			}
		}

		// Appends what is left after the last break; with the flag off, this is the whole text.
		source.AppendString(text, false, false, false, false, false);
	}


	/// <summary>
	/// A section is kept only if at least one plain character is not whitespace; a section of only
	/// tags (mq:ch or fmt) or only spaces is rejected, so it gets no label.
	/// </summary>
	private bool isOkaySection(SectionText source)
	{
		if (source.Chars.Count == 0) 
			return false;

		foreach (SectionChar sectionChar in source.Chars)
			if (sectionChar.Char != null)
				if (!char.IsWhiteSpace((char)sectionChar.Char))
					return true;
					
		return false;
	}



    /// <summary>
    /// Paragraphs in the skeleton read "MQLAB&lt;n&gt;"; each section's label is used to find its
    /// paragraph, which then receives the translated text and styles before the whole PSD is
    /// written to TargetPath.
    /// </summary>
    public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
    {
		docExportInfo.ProgressListener.MaxProgress = 100;

		PSDFileStructure psdFileStructure = new PSDFileStructure (Path.Combine(docExportInfo.SkeletonStorageDir , "doc.mrd"), new ProgressInfo(docExportInfo.ProgressListener, 0, 25));

		docExportInfo.ProgressListener.CurrentProgress = 25;
		Document document = new Document (psdFileStructure,  new ProgressInfo(docExportInfo.ProgressListener, 25, 10));

		docExportInfo.ProgressListener.CurrentProgress = 35;
		Dictionary<int, TdtaNode> styleNodeDictionary = new Dictionary<int, TdtaNode>();   
	    Dictionary<string, int> sectionDefaultStyleDictionary = new Dictionary<string, int>();
		readStyleDictionary (Path.Combine(docExportInfo.SkeletonStorageDir , "styles.xml"), out styleNodeDictionary, out sectionDefaultStyleDictionary);

		docExportInfo.ProgressListener.CurrentProgress = 45;
	    // Keys are the current paragraph texts, which in the skeleton are the labels, so they
	    // match the names built from the part labels below.
	    SortedDictionary<string, TextLocationInfo> textLocationDictionary = createTextLocationDict(document.TextDictionary.TextEntryCollectors, sectionDefaultStyleDictionary);

	    foreach (TranslatableSection trans in sections)
	    {
	        // Only the first part label of the first meta is used; import adds exactly one label
	        // per section.
	        int labelNumber = trans.MetaList.First().PartLabels.First();
	        string labelName = "MQLAB" + labelNumber.ToString();

	        // A label with no matching paragraph makes the dictionary indexer throw
	        // KeyNotFoundException.
	        modifyParagraphTextAndstyles(trans, styleNodeDictionary, textLocationDictionary[labelName]);
	    }

		// Text and styles are rebuilt for every collector after all sections are applied, so
		// paragraphs changed in one collector are all assembled together.
		foreach (TextEntryCollector curTextCollector in document.TextDictionary.TextEntryCollectors)
		{
			curTextCollector.AssembleTextFromParagraphs();
			curTextCollector.AssembleStyles();
		}

		docExportInfo.ProgressListener.CurrentProgress = 50;
		psdFileStructure.ExportDocument (docExportInfo.TargetPath, new ProgressInfo(docExportInfo.ProgressListener, 50, 50));
		docExportInfo.ProgressListener.CurrentProgress = 100;	
    }


    /// <summary>
    /// Flattens the target into plain text and builds parallel lists of style nodes and run
    /// lengths. Text outside fmt tags gets the paragraph's default style node. Example: "Hi &lt;fmt
    /// id=2&gt;there&lt;/fmt&gt;!" gives lengths 3, 5, 1 with default, style 2, default.
    /// </summary>
    private void modifyParagraphTextAndstyles(TranslatableSection trans, Dictionary<int, TdtaNode> styleNodeDictionary, TextLocationInfo textLocationInfo)
    {
		// Counts source characters plus mq:ch tags, since each such tag adds its val to the
		// rebuilt text; this is passed on as the paragraph's original length.
		int originalLength = trans.Source.Chars.Count(c => c.Char != null || (c.ITag != null && c.ITag.Name == "mq:ch"));
	
		bool defaultStyleOn = true;
	    int actualStyle = -1;
	    int actualPosition = 0;


	    List<TdtaNode> styles = new List<TdtaNode>();
	    List<int> length = new List<int>();

		// Null when no default style was stored for this paragraph, for example id -1.
		TdtaNode defaultTdtaNode =  (styleNodeDictionary.ContainsKey (textLocationInfo.DefaultStyleId)) ? styleNodeDictionary [textLocationInfo.DefaultStyleId] : null;

		StringBuilder textMemoryStream = new StringBuilder();
	    foreach (SectionChar curChar in trans.Target.Chars)
	    {
	        
	        if (curChar.Char != null)
	        {
	            textMemoryStream.Append(curChar.Char);
	        }
	        else if (curChar.ITag.Name == "mq:ch")
	        {
				string outString = "";
				foreach (SectionAttribute curAttribute in curChar.ITag.Attributes)
	            {
	                if (curAttribute.Name == "val")
	                    outString = curAttribute.Value;
	            }
	            textMemoryStream.Append(outString);
	        }
	        else if (curChar.ITag.Name == "fmt")
	        {
	            // An open tag first closes off any default-styled text gathered since the last
	            // boundary, skipping zero-length runs, and then starts the tagged run.
	            if (curChar.ITag.TagType == SectionTag.Types.Open)
	            {
	                actualStyle = Convert.ToInt32(curChar.ITag.Attributes.First(a => a.Name == "id").Value);

	                if (textMemoryStream.Length - actualPosition != 0)
	                {
	                    if (!defaultStyleOn)
	                    {
	                        styles.Add(styleNodeDictionary[actualStyle]);
	                    }
	                    else
	                    {
	                        styles.Add(defaultTdtaNode);
	                    }

	                    length.Add(textMemoryStream.Length - actualPosition);
	                }
	                actualPosition = textMemoryStream.Length;
	                defaultStyleOn = false;
	            }
	            else if (curChar.ITag.TagType == SectionTag.Types.Close)
	            {
	                // A close tag records the run even if it is empty, then returns to the default
	                // style.
	                int l = textMemoryStream.Length - actualPosition;
	                length.Add(l);
	                if (!defaultStyleOn)
	                {
	                    styles.Add(styleNodeDictionary[actualStyle]);
	                }
	                else
	                {
	                    styles.Add(defaultTdtaNode);
	                }
	                actualPosition = textMemoryStream.Length;
	                defaultStyleOn = true;
	            }
	        }
	        else
	        {
	            throw new Exception("Unexpected inline tag type");
	        }
	    }
	        
	    // Trailing text after the last tag becomes a final run.
	    if (textMemoryStream.Length - actualPosition != 0)
	    {
	        length.Add(textMemoryStream.Length - actualPosition);
	        if (!defaultStyleOn)
	        {
	            styles.Add(styleNodeDictionary[actualStyle]);
	        }
	        else
	        {
	            styles.Add(defaultTdtaNode);
	        }
		}

		// An empty target still gets one run of length 1 with the default style, so the style data
		// is never empty.
		if (length.Count == 0) 
		{
			length.Add (1);
			styles.Add (defaultTdtaNode);
		}	

	    // The paragraph's label text is overwritten here with the translation.
	    textLocationInfo.TextCollector.SaveParagraphText(textMemoryStream.ToString(), textLocationInfo.ParagraphIndex);
	    textLocationInfo.TextCollector.AddStyleData (styles, length, textLocationInfo.ParagraphIndex, originalLength);
    }

	private string getStringFromSection(SectionText target)
	{
		StringBuilder outString = new StringBuilder ();

		foreach (SectionChar curChar in target.Chars)
		{
			if (curChar.Char != null)
			{
				outString.Append (curChar.Char);
			} 
			else if (curChar.ITag.Name == "mq:ch") 
			{
				string sopport = "";
				foreach (SectionAttribute curAttribute in curChar.ITag.Attributes) 
				{
					if (curAttribute.Name == "val")
						sopport = curAttribute.Value;
				}
				outString.Append (sopport);
			}
		}

		return outString.ToString ();
	}


	/// <summary>
	/// Maps each non-empty paragraph text to its collector and index; when the same text appears
	/// more than once, the first occurrence wins. The default style id is looked up by the same
	/// text, with -1 when absent.
	/// </summary>
	private SortedDictionary<string, TextLocationInfo> createTextLocationDict(List<TextEntryCollector> textEntryCollectors, Dictionary<string, int> defaultStyleDict)
	{
		SortedDictionary<string, TextLocationInfo> outDictionary = new SortedDictionary<string, TextLocationInfo> ();
		
		foreach (TextEntryCollector curTextCollector in textEntryCollectors)
		{
			List<string> paragraphTexts = curTextCollector.GetParagraphsTexts();
			for (int i = 0; i < paragraphTexts.Count; i++) 
			{
				if (paragraphTexts[i] != "" && !outDictionary.ContainsKey (paragraphTexts [i])) 
				{
					int defaulatStyleSortofNumber = -1;

					if (defaultStyleDict.ContainsKey (paragraphTexts [i]))
						defaulatStyleSortofNumber = defaultStyleDict [paragraphTexts [i]];
					
					var newTextLocationInfo = new TextLocationInfo (curTextCollector, i, defaulatStyleSortofNumber);
					outDictionary.Add (paragraphTexts [i], newTextLocationInfo);
				}
			}
		}
		return outDictionary;
	}


	/// <summary>
	/// Writes styles.xml as styledata with a styles list (numeric id plus each Style's own export)
	/// and a defaultstyles list mapping each label to its default style id, which
	/// readStyleDictionary reads back.
	/// </summary>
	void exportStyles (Dictionary<Style, int> styleDictionary, Dictionary<string, int> defaultStyleDictionary, string path)
	{
        using (StreamWriter writer = new StreamWriter(FileSystem.File.Create(path)))
		{
	        var xmlSettings = new XmlWriterSettings()
	        {
	            Indent = true,
	            IndentChars = "  ",
	            Encoding = Encoding.Unicode
	        };
			using(XmlWriter xmlWriter = XmlWriter.Create(writer, xmlSettings))
	        {
				xmlWriter.WriteStartElement("styledata");

				xmlWriter.WriteStartElement("styles");
	            foreach (var pair in styleDictionary)
	            {
					xmlWriter.WriteStartElement("style");
					xmlWriter.WriteAttributeString("id", pair.Value.ToString());
					pair.Key.Export(xmlWriter);
					xmlWriter.WriteEndElement();
	            }
				xmlWriter.WriteEndElement();

				xmlWriter.WriteStartElement ("defaultstyles");
	            foreach (var pair in defaultStyleDictionary)
	            {
					xmlWriter.WriteStartElement("section");
					xmlWriter.WriteAttributeString("id", pair.Key);
					xmlWriter.WriteAttributeString("defaultstyle", pair.Value.ToString());
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();

				xmlWriter.WriteEndElement();
			}
		}
	}


	/// <summary>
	/// Rebuilds both dictionaries from styles.xml: style ids to decoded style nodes, and labels to
	/// default style ids. It relies on each style element being followed by a definition element
	/// with a length attribute and base64 content.
	/// </summary>
	void readStyleDictionary(string path, out Dictionary<int, TdtaNode> styleDict, out Dictionary<string, int> defaultStyleDict)
	{
		styleDict = new Dictionary<int, TdtaNode>();
		defaultStyleDict = new Dictionary<string, int>();
	
		using (StreamReader streamReader = new StreamReader(FileSystem.File.OpenRead(path)))
		{
			using (XmlTextReader reader = new XmlTextReader(streamReader))
			{
				// DTD processing is prohibited and no resolver is set, so the file cannot pull in
				// external entities.
				reader.DtdProcessing = DtdProcessing.Prohibit;
				reader.XmlResolver = null;
				while (readToNextXmlElement(reader))
				{
					switch (reader.Name)
					{
						case "style":
						{
							int styleNumberInDocument = Convert.ToInt32(reader.GetAttribute("id"));
							// Jumps forward to the definition element; reading its base64 content
							// also moves the reader past it.
							reader.ReadToFollowing ("definition");
							int length = Convert.ToInt32(reader.GetAttribute("length"));
							byte[] data = new byte[length];
							reader.ReadBase64(data, 0, data.Length);
							MemoryStream stream = new MemoryStream(data);

							TdtaReader tdtaReader = new TdtaReader(stream);
							TdtaNode tdtaNode = TdtaNode.ReadSeparateTdtaNode(tdtaReader);

							styleDict.Add(styleNumberInDocument, tdtaNode);
						} break;

						case "section":
						{
							int defaultStyleSortofNumber = Convert.ToInt32(reader.GetAttribute("defaultstyle"));
							string sectionName = reader.GetAttribute("id");

							defaultStyleDict.Add(sectionName, defaultStyleSortofNumber);
							// Each branch must move the reader forward, because
							// readToNextXmlElement returns at once while the reader still sits on
							// an element, and the loop would then never end.
							reader.Read ();							
						} break;

						default:
						{
							reader.Read();
						} break;
					}
				}
			}
		}
	}


	/// <summary>
	/// Returns true while the reader is on an element and does not advance in that case; otherwise
	/// it reads forward until it reaches one, returning false at the end of the input.
	/// </summary>
	private bool readToNextXmlElement(XmlTextReader reader)
	{
		do
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				return true;
			}
		} while (reader.Read());
		return false;
	}


    public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
    {
      return new PSDConfig();
    }

    public override string ToString()
    {
      return "PSD filter";
    }

    public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
    {
      return configuration != null && configuration is PSDConfig;
    }

    /// <summary>
    /// Declares the fmt inline tag with its id attribute, matching the tags emitted during import
    /// and parsed during export.
    /// </summary>
    private List<TagDefinitionElement> createTagDefinitionElements() 
    {
      List<TagDefinitionElement> elements = new List<TagDefinitionElement>();
      List<TagDefinitionAttribute> attributes;

      attributes = new List<TagDefinitionAttribute>();
      attributes.Add(new TagDefinitionAttribute("id", true, true, false, true));
      elements.Add(new TagDefinitionElement("fmt", TagDefinitionElement.RequiredType.Optional, attributes));

      return elements;
	}
  }
}
