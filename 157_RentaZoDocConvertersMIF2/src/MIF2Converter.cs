/*
 * Imports a MIF document into translatable sections and exports translated sections back into MIF,
 * keeping the untranslated skeleton on disk between the two directions. Import converts the MIF to
 * XML and passes it through a chain of rewrite steps, each reading the file the previous step
 * wrote in the skeleton directory, while a MifElementStore gathers fonts, conditions, paragraphs
 * and other elements. The extractor then builds sections from that store, and the store is
 * serialized into the same directory. Export reloads the store and the last XML file, writes
 * translated text into marker nodes, undoes the import rewrites on a temporary copy and streams it
 * back into MIF syntax with convertXMLtoMIF, so it needs a completed import in the same skeleton
 * directory with the same file names.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Xml;
using RentaZo.Common;

namespace RentaZo.DocConverters.MIF2
{
    public class MIF2Converter : ParagraphBasedConverterBase
    {
        public const string ExtensionDescriptionConst = "MIF Files (*.mif)";

        /// <summary>
        /// Replaced on every ImportDocument call by the passed configuration, so it holds the
        /// settings of the most recent import; ExportDocument uses its own parameter of the same
        /// name instead of this field.
        /// </summary>
        private MIF2Config config = new MIF2Config();

        public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

        /// <summary>
        /// Runs the import stages in a fixed order, each rewrite step reading the file the previous
        /// one wrote, and raises progress from 0 to 100 with a cancellation check after each stage.
        /// On cancellation it returns pbi as built so far without serializing the store, so the
        /// skeleton directory is then not usable for export.
        /// </summary>
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            // The as cast gives null for any configuration other than MIF2Config, and the config
            // property reads in the TagDefinition below would then throw, so callers must pass a
            // MIF2Config.
            config = documentConverterConfigurationBase as MIF2Config;

            pbio.ProgressListener.MaxProgress = 100;
            pbio.ProgressListener.CurrentProgress = 0;

            string mifFileName = pbio.FilePath;
            // One intermediate file per rewrite stage; ExportDocument reopens TagsReplaced.xml and
            // ImportObjectStore.xml by these exact names, so the names must stay in step with it.
            string convertedXmlPath = Path.Combine(pbio.SkeletonStorageDir, "MifToXmlOriginal.xml");
            string importObjectStorePath = Path.Combine(pbio.SkeletonStorageDir, "ImportObjectStore.xml");
            string objectSwappedXmlPath = Path.Combine(pbio.SkeletonStorageDir, "ImportObjectsReplaced.xml");
            string unnecessaryQuotesRemovedXmlPath = Path.Combine(pbio.SkeletonStorageDir, "RemovedQuotesXml.xml");
            string tagsReplacedXmlPath = Path.Combine(pbio.SkeletonStorageDir, "TagsReplaced.xml");

            ParagraphBasedImportResult pbi = new ParagraphBasedImportResult()
            {
                Sections = new List<TranslatableSection>()
            };

            // Filled by CollectInformation through ref, then each list is passed with its matching
            // store collection (variables, cross-references, Pgf, element definitions) to
            // SetUsedInFileProperties.
            List<string> variableResfIdStringList = new List<string>();
            List<string> xRefResfIdStringList = new List<string>();
            List<string> pgfResfIdStringList = new List<string>();
            List<string> eleDefResfIdStringList = new List<string>();

            MifElementStore mifElementStore = new MifElementStore();

            // The manipulator and the extractor both receive this same helper instance, so
            // whatever it holds is shared across the whole pipeline.
            MifImportHelper mifImportHelper = new MifImportHelper();
            MifXmlManipulator mifXmlManipulator = new MifXmlManipulator(mifImportHelper);
            MifContentExtractor mifContentExtractor = new MifContentExtractor(mifXmlManipulator, mifImportHelper);

            // These attribute lists are shared by several tag elements below; they differ only in
            // the attribute name and in the boolean flags passed to TagDefinitionAttribute.
            List<TagDefinitionAttribute> commonAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("val", false, false, false, true)
            };
            List<TagDefinitionAttribute> entityAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("val", false, true, false, true)
            };
            List<TagDefinitionAttribute> nameAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("name", false, false, false, true)
            };
            List<TagDefinitionAttribute> entityNameAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("name", false, true, false, true)
            };
            List<TagDefinitionAttribute> entityUniqueAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("Unique", false, true, false, true)
            };
            List<TagDefinitionAttribute> vPaintCharAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("name", false, true, false, true),
                new TagDefinitionAttribute("Unique", false, true, false, true),
                new TagDefinitionAttribute("mmqspecdisplay", true, false, false, true)
            };
            List<TagDefinitionAttribute> mathMacroAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("type", false, true, false, true),
                new TagDefinitionAttribute("Unique", false, true, false, true)
            };
            List<TagDefinitionAttribute> idAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("id", false, true, false, true)
            };
            List<TagDefinitionAttribute> nameOrIdAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("name", false, false, false, true),
                new TagDefinitionAttribute("id", false, true, false, true)
            };
            // Identical to idAttributes except for the last flag, and used only by the font
            // element.
            List<TagDefinitionAttribute> varAttribute = new List<TagDefinitionAttribute>()
            {
                new TagDefinitionAttribute("id", false, true, false, false)
            };
            List<TagDefinitionAttribute> guidAttributes = new List<TagDefinitionAttribute>
            {
                new TagDefinitionAttribute("guid", false, true, false, true)
            };

            // Declares every inline tag name the sections may carry and its attributes; v and xref
            // share the three-attribute list, and formatting, super/subscript and XML command
            // support come from the configuration.
            pbi.TagDefinition = new TagDefinition(new List<TagDefinitionElement>
            {
                new TagDefinitionElement("bb", TagDefinitionElement.RequiredType.Normal, entityNameAttributes),
                new TagDefinitionElement("cond", TagDefinitionElement.RequiredType.Normal, idAttributes),
                new TagDefinitionElement("cent", TagDefinitionElement.RequiredType.Normal, guidAttributes),
                new TagDefinitionElement("s-beg", TagDefinitionElement.RequiredType.Normal, nameOrIdAttributes),
                new TagDefinitionElement("ebb", TagDefinitionElement.RequiredType.Normal, entityAttributes),
                new TagDefinitionElement("s-end", TagDefinitionElement.RequiredType.Normal, entityNameAttributes),
                new TagDefinitionElement("fnote", TagDefinitionElement.RequiredType.Normal, idAttributes),
                new TagDefinitionElement("frm", TagDefinitionElement.RequiredType.Normal, idAttributes),
                new TagDefinitionElement("font", TagDefinitionElement.RequiredType.Normal, varAttribute),
                new TagDefinitionElement("hr", TagDefinitionElement.RequiredType.Normal, entityNameAttributes),
                new TagDefinitionElement("hy", TagDefinitionElement.RequiredType.Normal, entityNameAttributes),
                new TagDefinitionElement("m", TagDefinitionElement.RequiredType.Normal, mathMacroAttributes),
                new TagDefinitionElement("mq:ch", TagDefinitionElement.RequiredType.Normal, entityAttributes),
                new TagDefinitionElement("num", TagDefinitionElement.RequiredType.Normal, entityAttributes),
                new TagDefinitionElement("pr-end", TagDefinitionElement.RequiredType.Normal, commonAttributes),
                new TagDefinitionElement("sl", TagDefinitionElement.RequiredType.Normal, entityAttributes),
                new TagDefinitionElement("sf-beg", TagDefinitionElement.RequiredType.Normal, commonAttributes),
                new TagDefinitionElement("tbl", TagDefinitionElement.RequiredType.Normal, idAttributes),
                new TagDefinitionElement("txi", TagDefinitionElement.RequiredType.Normal, entityUniqueAttributes),
                new TagDefinitionElement("txie", TagDefinitionElement.RequiredType.Normal, commonAttributes),
                new TagDefinitionElement("ucond", TagDefinitionElement.RequiredType.Normal, commonAttributes),
                new TagDefinitionElement("v", TagDefinitionElement.RequiredType.Normal, vPaintCharAttributes),
                new TagDefinitionElement("xref", TagDefinitionElement.RequiredType.Normal, vPaintCharAttributes),
            },
            config.SupportsBasicFormating,
            config.SupportsSuperSubScript,
            config.SupportsXmlCommands);
            // Returned so the caller gets back the configuration this import actually used.
            pbi.ConfigAfterImport = config;

            // Runs before ConvertMifToXml, which receives the same store.
            mifElementStore.DetectEncoding(mifFileName, pbio.ProgressListener);

            MifXmlConverter mifxconverter = new MifXmlConverter();
            // The XmlWriter is disposed before the stream, so all XML is flushed into
            // MifToXmlOriginal.xml before the next step opens it.
            using (FileSystemStream memstream = FileSystem.File.Create(convertedXmlPath))
            {
                using (XmlWriter xmlElementWriter = XmlWriter.Create(memstream))
                {
                    mifxconverter.ConvertMifToXml(mifFileName, xmlElementWriter, mifElementStore);
                }
            }

            // Progress checkpoints are fixed values: XML conversion counts as the first 5 percent,
            // and section creation as the step from 40 to 80.
            pbio.ProgressListener.CurrentProgress = 5;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // Moves import objects out of the XML into ImportObjectStore.xml; export reverses this
            // with RestoreImportObjects using the same store path.
            mifXmlManipulator.ReplaceImportObjects(convertedXmlPath, objectSwappedXmlPath, importObjectStorePath);

            // Export reverses this step with AddQuotesWhereNeeded.
            mifXmlManipulator.RemoveQuotesWhereNeeded(objectSwappedXmlPath, unnecessaryQuotesRemovedXmlPath);

            pbio.ProgressListener.CurrentProgress = 10;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // Reads the quote-stripped file and fills the store's font and condition collections,
            // the active boolean condition expression and the four id lists, all by ref.
            mifXmlManipulator.CollectInformation(unnecessaryQuotesRemovedXmlPath, ref mifElementStore.FontCollection, ref mifElementStore.ConditionCollection, ref mifElementStore.ActiveBoolCondExpression,
                ref variableResfIdStringList, ref xRefResfIdStringList, ref pgfResfIdStringList, ref eleDefResfIdStringList, config, pbio);

            pbio.ProgressListener.CurrentProgress = 15;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // Takes only an input path, unlike the next step, which reads the same file and also
            // writes TagsReplaced.xml.
            mifXmlManipulator.StoreButNotReplaceTags(unnecessaryQuotesRemovedXmlPath, ref mifElementStore);

            pbio.ProgressListener.CurrentProgress = 20;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // TagsReplaced.xml is the skeleton that ExportDocument loads and fills.
            mifXmlManipulator.ReplaceAndStoreTags(unnecessaryQuotesRemovedXmlPath, tagsReplacedXmlPath, ref mifElementStore);

            pbio.ProgressListener.CurrentProgress = 30;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // These calls work only on the store, after both tag passes have filled it and before
            // any section is created from it.
            mifImportHelper.CollectHiddenConditionalTexts(ref mifElementStore);
            mifImportHelper.SetUsedInFileProperties(variableResfIdStringList, mifElementStore.VariableCollection);
            mifImportHelper.SetUsedInFileProperties(xRefResfIdStringList, mifElementStore.XRefCollection);
            mifImportHelper.SetUsedInFileProperties(pgfResfIdStringList, mifElementStore.PgfCollection);
            mifImportHelper.SetUsedInFileProperties(eleDefResfIdStringList, mifElementStore.ElementDefCollection);
            mifImportHelper.MergeParaLines(ref mifElementStore.ParaCollection);

            pbio.ProgressListener.CurrentProgress = 40;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // Sections come first from the store content and then from a second pass over
            // unreferenced frames, both appended to pbi.
            mifContentExtractor.CreateSecTexts(mifElementStore, ref pbi, config);
            mifContentExtractor.CreateSecTextFromUnreferencedFrames(mifElementStore, ref pbi, config);

            pbio.ProgressListener.CurrentProgress = 80;
            if (pbio.ProgressListener.IsCancelled)
            {
                return pbi;
            }

            // ExportDocument deserializes both parts, in the opposite order; a cancelled import
            // never reaches these calls.
            mifElementStore.SerializeCurrentState(pbio.SkeletonStorageDir);

            mifElementStore.SerializeAdditionalInformation(pbio.SkeletonStorageDir);
           

            pbio.ProgressListener.CurrentProgress = 100;
            return pbi;
        }


        /// <summary>
        /// Rebuilds the MIF from the skeleton: it loads the store and TagsReplaced.xml, writes
        /// translated sections into the marker nodes of the DOM, saves it to a temporary file,
        /// undoes the import rewrites there and streams the result to TargetPath. Each cancellation
        /// check returns before TargetPath is created.
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase config)
        {
            MifImportHelper mifImportHelper = new MifImportHelper();
            MifXmlManipulator mifXmlManipulator = new MifXmlManipulator(mifImportHelper);
            // As in import, this needs a MIF2Config; here the parameter is cast, and a null result
            // would fail at the ImportIndexMarkers read.
            MifExportHelper mifExportHelper = new MifExportHelper(mifImportHelper, (config as MIF2Config).ImportIndexMarkers);

            // Set by the MIFFile loop below and passed to convertXMLtoMIF, where it takes part in
            // choosing how values are converted.
            bool ProcessedFileVersionBelow7 = false;

            docExportInfo.ProgressListener.CurrentProgress = 0;

            if (docExportInfo.ProgressListener.IsCancelled)
            {
                return;
            }

            string filenameWithTags = Path.Combine(docExportInfo.SkeletonStorageDir, "TagsReplaced.xml");
            string importObjectStorePath = Path.Combine(docExportInfo.SkeletonStorageDir, "ImportObjectStore.xml");

            MifElementStore mifElementStore = new MifElementStore();

            mifElementStore.DeserializeAdditionalInformation(docExportInfo.SkeletonStorageDir);
            mifElementStore.DeserializeCurrentState(docExportInfo.SkeletonStorageDir);

            XmlDocument xmlDoc = new XmlDocument();
            using (FileSystemStream filestreamWithTags = FileSystem.File.OpenRead(filenameWithTags))
            {
                xmlDoc.Load(filestreamWithTags);
            }

            docExportInfo.ProgressListener.CurrentProgress = 10;


            // If several MIFFile nodes exist, the last one with a parseable val decides the flag;
            // a missing or unparseable val leaves the earlier value, false at first. The test is
            // <= 7, so val 7.00 parses to 7 and sets the flag, while 8.00 clears it.
            XmlNodeList mifFileVersionNodeList = xmlDoc.SelectNodes("//MIFFile");
            foreach (XmlNode node in mifFileVersionNodeList)
            {
                double mifFileVersionDouble = 0;

                XmlAttribute mifFileVersionAttribute = node.Attributes["val"];

                if ((mifFileVersionAttribute != null) && (double.TryParse(mifFileVersionAttribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out mifFileVersionDouble)))
                {
                    ProcessedFileVersionBelow7 = (mifFileVersionDouble <= 7) ? true : false;
                }

            }

            // All marker node lists are taken from the freshly loaded DOM before any export helper
            // changes it.
            XmlNodeList xmlParasToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedPara");
            XmlNodeList xmlTextLinesToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedTextLine");
            XmlNodeList xmlVariablesToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedVariableFormat");
            XmlNodeList xmlXRefsToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedXRefFormat");
            XmlNodeList xmlPgfsToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedPgf");
            XmlNodeList xmlEleDefsToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedElementDef");
            XmlNodeList xmlCondTextsToBeReplacedNodeList = xmlDoc.SelectNodes("//mmqReplacedConditionalContent");
            XmlNodeList xmlMathsToBeReplacedNodeList = xmlDoc.SelectNodes("//mmQReplacedMathElement");

            // Translated index entries are stored first, from sections whose origin is an index
            // marker or a main reference index marker.
            mifExportHelper.StoreTranslatedIndexEntries(sections, mifElementStore.GetSectionOrigins(TextSourceType.IndexMarker, TextSourceType.IndxMainRefMarker), mifElementStore);
            // Each export call receives the whole section list and the shared store, and writes
            // into xmlDoc in place.
            mifExportHelper.ExportParasOrTextLinesToXml<MifPara>(xmlParasToBeReplacedNodeList, mifElementStore.ParaCollection, mifElementStore, sections, xmlDoc);

            docExportInfo.ProgressListener.CurrentProgress = 30;
            if (docExportInfo.ProgressListener.IsCancelled)
            {
                return;
            }

            mifExportHelper.ExportParasOrTextLinesToXml<MifTextLine>(xmlTextLinesToBeReplacedNodeList, mifElementStore.TextLineCollection, mifElementStore, sections, xmlDoc);
            mifExportHelper.ExportElementToXml<MifVariableFormat>(xmlVariablesToBeReplacedNodeList, mifElementStore.VariableCollection, mifElementStore, sections, xmlDoc);
            mifExportHelper.ExportElementToXml<MifXRefFormat>(xmlXRefsToBeReplacedNodeList, mifElementStore.XRefCollection, mifElementStore, sections, xmlDoc);

            docExportInfo.ProgressListener.CurrentProgress = 50;
            if (docExportInfo.ProgressListener.IsCancelled)
            {
                return;
            }

            mifExportHelper.ExportElementToXml<MifPgf>(xmlPgfsToBeReplacedNodeList, mifElementStore.PgfCollection, mifElementStore, sections, xmlDoc);
            mifExportHelper.ExportElementDefToXml(xmlEleDefsToBeReplacedNodeList, mifElementStore.ElementDefCollection, mifElementStore, sections, xmlDoc);
            mifExportHelper.ExportHiddenCondTextToXml(xmlCondTextsToBeReplacedNodeList, mifElementStore, sections, xmlDoc);
            mifExportHelper.ExportMathsToXml(xmlMathsToBeReplacedNodeList, mifElementStore, sections, xmlDoc);

            // UnknownTagFound is set by the export helpers; it only adds a warning, and export
            // carries on.
            if (mifExportHelper.UnknownTagFound)
            {
                docExportInfo.ProgressListener.LogWarning(RentaZo.Common.RentaZoResourceManager.Instance.GetString("Mif2Converter.UnknownTagFound"));
            }

            // The temporary file lives only for this scope; every later rewrite works in place on
            // it, with the same path as input and output.
            using (TempPathHelper.GetTempFileForScope(out string temporaryFilename))
            {
                using (FileSystemStream memstream = FileSystem.File.Create(temporaryFilename))
                {
                    xmlDoc.Save(memstream);
                }
                // Font substitution runs only when substitution data is present, before quotes and
                // import objects are restored.
                if (!docExportInfo.ExportExtraInfo.FontSubstitutionData.IsEmpty)
                {
                    MifFontSubstitution mifFontSubstitution = new MifFontSubstitution(docExportInfo.ExportExtraInfo.FontSubstitutionData);
                    mifFontSubstitution.DoFontSubstitution(docExportInfo.LanguagePair, temporaryFilename, FileSystem);
                }

                // These undo RemoveQuotesWhereNeeded and ReplaceImportObjects from import, in the
                // opposite order.
                mifXmlManipulator.AddQuotesWhereNeeded(temporaryFilename, temporaryFilename);
                mifXmlManipulator.RestoreImportObjects(temporaryFilename, temporaryFilename, importObjectStorePath);

                // The encoding is read before the store reference is dropped; the DOM and store
                // are released and collected so that only the streaming reader holds the document
                // while the MIF is written.
                Encoding encoding = mifElementStore.EncodingForExport;
                xmlDoc = null;
                mifElementStore = null;
                GC.Collect();

                docExportInfo.ProgressListener.CurrentProgress = 80;
                if (docExportInfo.ProgressListener.IsCancelled)
                {
                    return;
                }

                using (FileSystemStream inputstrem = FileSystem.File.OpenRead(temporaryFilename))
                {
                    using (XmlTextReader xmlReader = new XmlTextReader(inputstrem))
                    {
                        // The two branches differ only in the writer encoding; with no stored
                        // encoding, StreamWriter uses its default UTF-8 without a byte order mark.
                        if (encoding != null)
                        {
                            using (Stream fileoutput = FileSystem.File.Create(docExportInfo.TargetPath))
                            {
                                using (StreamWriter Writer = new StreamWriter(fileoutput, encoding))
                                {
                                    convertXMLtoMIF(xmlReader, Writer, mifExportHelper, ProcessedFileVersionBelow7);
                                }
                            }
                        }
                        else
                        {
                            using (Stream fileoutput = FileSystem.File.Create(docExportInfo.TargetPath))
                            {
                                using (StreamWriter Writer = new StreamWriter(fileoutput))
                                {
                                    convertXMLtoMIF(xmlReader, Writer, mifExportHelper, ProcessedFileVersionBelow7);
                                }
                            }
                        }
                    }
                }
            }

            docExportInfo.ProgressListener.CurrentProgress = 100;
        }

        /// <summary>
        /// Streams the XML back into MIF angle-bracket syntax: each element becomes "&lt;Name
        /// value" closed by "&gt;", nested elements are indented one space per depth, and the
        /// ConvertedMif root is dropped. IsPrevOpenTagWritten is true when the last output ended a
        /// line and false when a tag or closing "&gt;" was left open on it, in which case the next
        /// element first writes a line break. At depth 0, &lt;A&gt;&lt;B val="1"/&gt;&lt;/A&gt;
        /// gives "&lt;A " and a line break, then " &lt;B 1&gt;" and a line break, then "&gt;", if
        /// the value passes conversion unchanged.
        /// </summary>
        private void convertXMLtoMIF(XmlTextReader textReader, StreamWriter swriter, MifExportHelper mifExportHelper, bool ProcessedFileVersionBelow7)
        {
            // Only non-root open elements raise it, so end elements lower it back in step.
            int depth = 0;
            bool IsPrevOpenTagWritten = true;

            while (textReader.Read())
            {
                switch (textReader.NodeType)
                {
                    case XmlNodeType.CDATA:
                        // The sequence "]]\>" in CDATA text is written back as "]]>", and a blank
                        // line follows.
                        swriter.Write(textReader.Value.Replace("]]\\>", "]]>") + "\r\n\r\n");
                        IsPrevOpenTagWritten = true;
                        break;

                    case XmlNodeType.Comment:
                        if (IsPrevOpenTagWritten)
                        {
                            swriter.Write("# " + textReader.Value + "\r\n");
                        }
                        else
                        {
                            // comment after open element tag, so we'll put a space before the # to indicate it belongs to the current element
                            swriter.Write(" # " + textReader.Value + "\r\n");
                        }
                        IsPrevOpenTagWritten = true;
                        break;

                    case XmlNodeType.Element:
                        if (textReader.Name != "ConvertedMif")
                        {
                            if (!IsPrevOpenTagWritten)
                            {
                                swriter.Write("\r\n");
                            }
                            for (int i = 0; i < depth; i++)
                            {
                                swriter.Write(" ");
                            }
                            swriter.Write("<" + textReader.Name + " ");
                            IsPrevOpenTagWritten = false;

                            if (textReader.HasAttributes)
                            {
                                // Only the val attribute is written; any other attribute is
                                // dropped. The value is converted according to the element name,
                                // the value and the file version flag.
                                string data = textReader.GetAttribute("val");
                                AsciiConversionTypeEnum type = mifExportHelper.GetAsciiConversionType(textReader.Name, data, ProcessedFileVersionBelow7);
                                data = CharacterMapping.Instance.ReplaceUnicodeWithAscii(data, type);
                                // An empty converted value ends the line for a non-empty element;
                                // an empty element instead gets its ">" below.
                                if (!string.IsNullOrEmpty(data))
                                {
                                    swriter.Write(data);
                                }
                                else if (!textReader.IsEmptyElement)
                                {
                                    IsPrevOpenTagWritten = true;
                                    swriter.Write("\r\n");
                                }
                            }
                            else
                            {
                                IsPrevOpenTagWritten = true;
                                swriter.Write("\r\n");
                            }
                            // If the line already ended, ">" goes on its own indented line;
                            // MIFFile and MIFEncoding also take this path, so their value and ">"
                            // share one line, as in "<MIFFile 7.00>" at depth 0. Any other empty
                            // element with a value gets ">" and a line break right after the
                            // value.
                            if (textReader.IsEmptyElement)
                            {
                                if (IsPrevOpenTagWritten || textReader.Name == "MIFFile" || textReader.Name == "MIFEncoding")
                                {
                                    for (int pSpaceCounter = 0; pSpaceCounter < depth; pSpaceCounter++)
                                    {
                                        swriter.Write(" ");
                                    }
                                    swriter.Write(">");
                                    IsPrevOpenTagWritten = false;
                                }
                                else
                                {
                                    swriter.Write(">\r\n");
                                    IsPrevOpenTagWritten = true;
                                }
                            }
                            else
                            {
                                depth++;
                            }
                        }
                        break;

                    // The root end writes nothing, but the flag is still cleared.
                    case XmlNodeType.EndElement:
                        if (textReader.Name != "ConvertedMif")
                        {
                            depth--;
                            for (int i = 0; i < depth; i++)
                            {
                                swriter.Write(" ");
                            }
                            swriter.Write(">");
                        }
                        IsPrevOpenTagWritten = false;
                        break;

                    case XmlNodeType.Whitespace:
                        break;

                    case XmlNodeType.XmlDeclaration:
                        break;

                    // Any other node type, such as plain text or a processing instruction, ends
                    // the export with an exception, so content must reach this method in val
                    // attributes, comments or CDATA.
                    default:
                        throw new Exception("Unhandled xml nodetype");
                }

            }
            swriter.Flush();
        }

        /// <summary>
        /// Ignores both file name arguments and always returns a new MIF2Config with its defaults.
        /// </summary>
        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new MIF2Config();
        }

        public override string ToString()
        {
            return "MIF2 Converter";
        }

        /// <summary>
        /// Type check matching the casts in ImportDocument and ExportDocument, both of which need a
        /// MIF2Config.
        /// </summary>
        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is MIF2Config;
        }
    }
}
