/*
 * Rebuilds a translated XML file from a stored skeleton and an ordered list of translated
 * sections. ExportDocument loads the target-language skeleton through CreateXmlDocumentForExport,
 * then for each import rule that applies to the target language (or translates in place) it
 * selects content nodes by XPath. For each node, createInnerContent replaces every MMQLABEL
 * placeholder with section text and re-serializes the result as XML bytes, which are parsed back
 * and assigned to the node, restoring CDATA where stored properties require it. The section index
 * is shared by reference across all rules, nodes and placeholders, so sections are consumed
 * strictly in skeleton order, and the finished document is saved to the target path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using Wmhelp.XPath2;

namespace RentaZo.DocConverters.MuLiXML
{
    class BasicDotNetExport
    {
        const string AttributeContentExportLocation = "content";

        internal static void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, MuLiXMLConfig config)
        {
            var fileSystem = DocConverterFileSystem.Default;
            // The skeleton lives in the storage directory as "doc.<target code>.mrd", e.g. target
            // "de" gives "doc.de.mrd".
            var fileName = Path.Combine(docExportInfo.SkeletonStorageDir, "doc." + docExportInfo.LanguagePair.Target.LangCode + ".mrd");
            var xmlDocWrapper = CreateXmlDocumentForExport(fileName, config.InputEncodingKey);

            // Only rules for the target language or in-place rules are processed, and their order
            // here fixes the order in which sections are consumed.
            var targetRules = config.ImportRules.Where(p => p.RentaZoLanguageCode == docExportInfo.LanguagePair.Target.LangCode || p.InPlaceTranslation).ToList();
            // Shared by reference through every helper below; each fully written section advances
            // it by one, so a mismatch between placeholders and sections shifts all later output.
            var sectionIndex = 0;
            // The CDATA properties may be null, in which case the CDATA restoration below is
            // skipped entirely.
            var importableTagsCDataPropsList = CDataHandler.ReadSegmentsCDataPropsFromXml(CDataHandler.CreateFilePath(docExportInfo.SkeletonStorageDir));
            // Used only as a factory to produce CDATA sections whose OuterXml text is then
            // assigned as markup.
            XmlDocument cDataCreator = new XmlDocument();

            foreach (var rule in targetRules)
            {
                var contentXpathIterator = xmlDocWrapper.SelectNodes(rule.ContentXPath);

                List<XPathItem> contexts = null;
                if (!string.IsNullOrEmpty(rule.ContextXPath))
                {
                    contexts = xmlDocWrapper.NormalizedSelectNodes(rule.ContextXPath);
                }

                // When a context XPath is configured, its result count must equal the number of
                // content nodes, otherwise export stops with a localized error; the contexts are
                // not otherwise used here.
                if (contexts != null && contexts.Count != contentXpathIterator.Count)
                {
                    throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.UnexpectedNrOfContextIDs.Error"));
                }

                for (int i = 0; i < contentXpathIterator.Count; i++)
                {
                    var contentXpath = contentXpathIterator[i];
                    // Each content XPath result must be a node, because its XmlNode is needed to
                    // replace its inner XML.
                    if (!contentXpath.IsNode)
                    {
                        throw new Exception(RentaZoResourceManager.Instance.GetString("MuLiXMLConverter.InvalidXPath.Error"));
                    }

                    var contentNode = ((IHasXmlNode)contentXpath).GetNode();
                    var innerContentXmlBytes = createInnerContent(contentNode, sections, ref sectionIndex, config, rule.InPlaceTranslation);

                    using (var innerCntStm = new MemoryStream(innerContentXmlBytes))
                    {
                        using (var xmlReader = new XmlTextReader(innerCntStm))
                        {
                            // For attributes the bytes hold a wrapper element with a content
                            // attribute; the attribute's serialized value is escaped with
                            // SecurityElement.Escape, turning characters such as & and < into
                            // entities, before being assigned as the attribute's InnerXml.
                            if (contentNode.NodeType == XmlNodeType.Attribute)
                            {
                                XmlDocument innerXmlDoc = new XmlDocument();
                                innerXmlDoc.Load(xmlReader);

                                var innerNav = innerXmlDoc.CreateNavigator();
                                var iterator = innerNav.XPath2Select("//@content");
                                // A single MoveNext suffices because the wrapper always has
                                // exactly one content attribute.
                                iterator.MoveNext();
                                contentNode.InnerXml = SecurityElement.Escape((iterator.Current as XPathNavigator).InnerXml);
                            }
                            else
                            {
                                // Read positions on the wrapper element "a", and ReadInnerXml
                                // returns its children as markup without the wrapper itself.
                                xmlReader.Read();
                                var result = xmlReader.ReadInnerXml();

                                if (importableTagsCDataPropsList != null)
                                {
                                    // Stored CDATA properties are matched by position i and only
                                    // used when their count equals the number of content nodes of
                                    // this rule; otherwise the result is assigned unchanged.
                                    if (importableTagsCDataPropsList.Count == contentXpathIterator.Count)
                                    {
                                        var currentCDataProperties = importableTagsCDataPropsList[i];
                                        if (!importableTagsCDataPropsList[i].SourceHasImportableContent)
                                        {
                                            // So the tags might not have been recognized as possibly importable previously (no importable content in source).
                                            // Then they have to be checked wether they were surrounded by CDATA in target. If yes, the CDATA must be recreated manually for the output file,
                                            // as the XmlDocument (wrapper.Document) creates cdata markup when the property 'InnerXml' is set.
                                            if (currentCDataProperties.TargetSurroundedByCData)
                                            {
                                                // OuterXml yields the "<![CDATA[...]]>" text, which
                                                // the InnerXml assignment below parses back into a
                                                // real CDATA node.
                                                var cData = cDataCreator.CreateCDataSection(result);
                                                result = cData.OuterXml;
                                            }
                                        }
                                        else
                                        {
                                            // Now we're only going to fix issues if content has potentially been translated (source had content).
                                            // If there has been importable cdata in source, target should also have it, but does not have to be translated at all.
                                            // We need to readd CDATA in target if translated. If not translated, target wont be surrounded by CDATA because rentaZo migh have
                                            // deleted it for the target when adding them during adding skeleton to db. Then we have to readd CDATA. If target is empty we should
                                            // probably also readd CDATA if the source had it.
                                            if ((currentCDataProperties.TargetSurroundedByCData && !currentCDataProperties.TargetEmpty) || (currentCDataProperties.SourceSurroundedByCData && currentCDataProperties.TargetEmpty))
                                            {
                                                var cData = cDataCreator.CreateCDataSection(result);
                                                result = cData.OuterXml;
                                            }
                                        }
                                    }
                                }

                                // InnerXml parses the string, so result must be a well-formed
                                // fragment, or the assignment throws.
                                contentNode.InnerXml = result;
                            }
                        }
                    }
                }
            }

            // The wrapper keeps the code page chosen at load time.
            xmlDocWrapper.SaveXmlDocument(docExportInfo.TargetPath);
        }

        /// <summary>
        /// Loads the skeleton into a whitespace-preserving XmlDocument and wraps it with the code
        /// page of the encoding used.
        /// </summary>
        internal static XmlDocumentWrapper CreateXmlDocumentForExport(string filePath, int defaultEncodingKey)
        {
            var fileSystem = DocConverterFileSystem.Default;
            // A null result means no encoding was determined for the file, so the configured code
            // page key is used; Encoding.GetEncoding throws for an unknown code page.
            Encoding encoding = StaticMethods.GetEncodingToUse(filePath);
            if (encoding == null)
            {
                encoding = Encoding.GetEncoding(defaultEncodingKey);
            }

            XmlDocument doc = new XmlDocument();
            // Preserving whitespace keeps the skeleton's layout so the saved output matches the
            // original formatting.
            doc.PreserveWhitespace = true;

            using (var docStm = fileSystem.File.OpenRead(filePath))
            {
                // With byte-order-mark detection on, a BOM in the file overrides the chosen
                // encoding for reading, though the wrapper still receives the chosen encoding's
                // code page.
                using (var reader = new StreamReader(docStm, encoding, true))
                {
                    using (var xmlReader = new XmlTextReader(reader))
                    {
                        xmlReader.DtdProcessing = DtdProcessing.Ignore; // Do not validate types of doc.

                        doc.Load(xmlReader);
                    }
                }
            }

            XmlDocumentWrapper wrapper = new XmlDocumentWrapper(doc, encoding.CodePage);
            return wrapper;
        }

        /// <summary>
        /// Dispatches on node type; both paths consume sections through the same index i.
        /// </summary>
        static byte[] createInnerContent(XmlNode node, List<TranslatableSection> sections, ref int i, MuLiXMLConfig config, bool inPlaceTranslation)
        {
            if (node.NodeType == XmlNodeType.Attribute)
            {
                return createInnerContentFromAttribute(node.InnerXml, sections, ref i, config, inPlaceTranslation);
            }

            return createInnerContentFromNonAttribute(node.InnerXml, sections, ref i, config, inPlaceTranslation);
        }

        /// <summary>
        /// Produces the bytes of &lt;a xmlns:mq="mmq-mulixml" content="..."&gt;, where the
        /// attribute value is the skeleton text with each MMQLABEL replaced by section text.
        /// </summary>
        static byte[] createInnerContentFromAttribute(string sklContent, List<TranslatableSection> sections, ref int i, MuLiXMLConfig config, bool inPlaceTranslation = false)
        {
            using (var stm = new MemoryStream())
            {
                using (var writer = new XmlTextWriter(stm, null))
                {
                    // Tracks which structural part of the current section is written next; the
                    // section index only advances once this wraps back to zero.
                    var labelCounter = 0;

                    writer.WriteStartElement("a");
                    writer.WriteAttributeString("xmlns:mq", "mmq-mulixml");
                    writer.WriteStartAttribute(AttributeContentExportLocation);

                    // Example: "Hi MMQLABEL!" writes "Hi ", then the section part for the
                    // placeholder, then "!" once no further label is found.
                    while (sklContent.Length > 0)
                    {
                        if (sklContent.StartsWith("MMQLABEL"))
                        {
                            writeSectionContentToWriter(sections[i], writer, ref labelCounter, inPlaceTranslation);
                            if (labelCounter == 0)
                            {
                                i++;
                            }
                            sklContent = sklContent.Substring("MMQLABEL".Length);
                        }
                        else
                        {
                            var index = sklContent.IndexOf("MMQLABEL");
                            if (index > 0)
                            {
                                var prefix = sklContent.Substring(0, index);
                                writer.WriteString(prefix);
                                sklContent = sklContent.Substring(index);
                            }
                            else
                            {
                                writer.WriteString(sklContent);
                                sklContent = string.Empty;
                            }
                        }
                    }  

                    writer.WriteEndAttribute();
                    writer.WriteEndElement();
                }

                // ToArray runs after the writer's using block so the writer has flushed
                // everything; MemoryStream.ToArray still works after the stream is closed.
                return stm.ToArray();
            }
        }

        static byte[] createInnerContentFromNonAttribute(string sklContent, List<TranslatableSection> sections, ref int i, MuLiXMLConfig config, bool inPlaceTranslation)
        {
            using (var stm = new MemoryStream())
            {
                // Wrapping the skeleton fragment gives it a single root and declares the mq
                // prefix, so mq-prefixed markup and multiple top-level nodes parse.
                var innerContent = "<a xmlns:mq=\"mmq-mulixml\">" + sklContent + "</a>";

                using (var reader = new XmlTextReader(new StringReader(innerContent)))
                {
                    using (var writer = new XmlTextWriter(stm, null))
                    {
                        // The first node read is the wrapper itself, so it is copied to the output
                        // too; ExportDocument strips it again with ReadInnerXml.
                        reader.Read();
                        var labelCounter = 0;

                        while (!reader.EOF)
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    writeModifiedElement(reader, writer, sections, ref i, config);
                                    break;
                                case XmlNodeType.EndElement:
                                    // WriteFullEndElement keeps an explicit end tag instead of
                                    // collapsing an element to self-closing form.
                                    writer.WriteFullEndElement();
                                    break;
                                case XmlNodeType.Text:
                                    // The reader returns the unescaped text, and WriteString
                                    // escapes it again on output, so entities round-trip.
                                    var textValue = reader.Value;
                                    while (textValue.Length > 0)
                                    {
                                        if (textValue.StartsWith("MMQLABEL"))
                                        {
                                            writeSectionContentToWriter(sections[i], writer, ref labelCounter, inPlaceTranslation);
                                            if (labelCounter == 0)
                                            {
                                                i++;
                                            }
                                            textValue = textValue.Substring("MMQLABEL".Length);
                                        }
                                        else
                                        {
                                            var index = textValue.IndexOf("MMQLABEL");
                                            if (index > 0)
                                            {
                                                var prefix = textValue.Substring(0, index);
                                                writer.WriteString(prefix);
                                                textValue = textValue.Substring(index);
                                            }
                                            else
                                            {
                                                writer.WriteString(textValue);
                                                textValue = string.Empty;
                                            }
                                        }
                                    }
                                    break;
                                case XmlNodeType.ProcessingInstruction:
                                    writer.WriteProcessingInstruction(reader.Name, reader.Value);
                                    break;
                                case XmlNodeType.Whitespace:
                                case XmlNodeType.SignificantWhitespace:
                                    writer.WriteString(reader.Value);
                                    break;
                                case XmlNodeType.CDATA:
                                    writer.WriteCData(reader.Value);
                                    break;
                                case XmlNodeType.Comment:
                                    writer.WriteComment(reader.Value);
                                    break;
                                default:
                                    // Any other node type in the skeleton aborts export.
                                    throw new Exception("Unexpected element in skeleton file.");
                            }

                            reader.Read();
                        }
                    }
                }

                return stm.ToArray();
            }
        }

        /// <summary>
        /// Copies an element's start tag, replacing each attribute the config marks translatable
        /// with the next section's plain text; empty elements are closed here because no EndElement
        /// node follows them.
        /// </summary>
        static void writeModifiedElement(XmlReader reader, XmlWriter writer, List<TranslatableSection> sections, ref int i, MuLiXMLConfig config)
        {
            writer.WriteStartElement(reader.Name);

            var tag = config.GetTag(reader.Name);

            while (reader.MoveToNextAttribute())
            {
                XmlAttribute_v2 utAttribute = null;
                if (tag != null)
                {
                    utAttribute = tag.GetAttribute(reader.Name);
                }

                if (TagHelper.IsTranslatableAttribute(utAttribute))
                {
                    // Only plain characters are kept, so any inline tags in the section are
                    // dropped from attribute values; each translatable attribute consumes exactly
                    // one section.
                    var text = new string(sections[i].Target.Chars.Where(s => s.Char.HasValue).Select(s => s.Char.Value).ToArray());
                    i++;

                    writer.WriteAttributeString(reader.Name, text);
                }
                else
                {
                    writer.WriteAttributeString(reader.Name, reader.Value);
                }
            }

            // MoveToElement returns from the last attribute so IsEmptyElement can be checked on
            // the element.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one part of a section: the characters between structural tags selected by pc,
        /// then advances pc or resets it to zero after the last part.
        /// </summary>
        static void writeSectionContentToWriter(TranslatableSection section, XmlTextWriter writer, ref int pc, bool inPlaceTranslation = false)
        {
            var text = section.Target;
            // For in-place translation an empty target falls back to the source text.
            if (text.Length == 0 & inPlaceTranslation)
                text = section.Source;;

            var indeces = getStructuralLabelIndeces(text);
            // Example with structural tags at 4 and 9 in a text of length 12: pc 0 writes 0..3, pc
            // 1 writes 5..8, pc 2 writes 10..11, so the section fills three placeholders; the
            // structural tags themselves are never written.
            var start = pc == 0 || indeces.Count == 0 ? 0 : indeces[pc - 1] + 1;
            var end = indeces.Count > 0 && pc < indeces.Count ? indeces[pc] : text.Length;

            // Plain characters are buffered and flushed before each tag so text and markup keep
            // their order.
            var buffer = new List<char>();
            for (int i = start; i < end; i++)
            {
                var character = text.Chars[i];

                if (character.Char.HasValue)
                {
                    buffer.Add(character.Char.Value);
                }
                else if (character.ITag != null)
                {
                    writeBufferContentToWriter(buffer, writer);

                    if (character.ITag.Name == "mq:ch") //cdata doesnt need deconversion except for whitspaces
                    {
                        // The CDATA content is stored in the tag's first attribute.
                        var cdata = character.ITag.Attributes[0].Value;
                        if (cdata.Trim().Length == 0) //structural whitespaces are more likely exported as cdata
                        {
                            buffer.AddRange(cdata); //cdata doesnt need deconversion except for whitspaces
                        }
                        else
                        {
                            // Non-whitespace CDATA tags are written like any other section tag, as
                            // an element with its stored attributes.
                            writeSectionTagToWriter(character.ITag, writer);
                        } 
                    }
                    else if (character.ITag.Name == "mq:nt")
                    {
                        writeNonTransTagToWriter(character.ITag, writer);
                    }
                    else if (character.ITag.Name == "mq:pi") // <? not translated and no converion needed, but attributes need to be read and recreated
                    {
                        writePIFromITagToWriter(character.ITag, writer);
                    }
                    else
                    {
                        writeSectionTagToWriter(character.ITag, writer);
                    }
                }
            }

            writeBufferContentToWriter(buffer, writer);
            // With no structural tags, or after the last part, pc returns to zero, telling the
            // caller to move to the next section.
            if (indeces.Count == 0 || pc == indeces.Count)
            {
                pc = 0;
            }
            else
            {
                pc++;
            }
        }

        static void writeNonTransTagToWriter(SectionTag sectionTag, XmlTextWriter writer)
        {
            // WriteRaw does no escaping, so the stored value must itself be well-formed markup.
            writer.WriteRaw(sectionTag.Attributes[0].Value); //for nontranstags we write the original saved content back to document
        }

        /// <summary>
        /// Returns positions of structural tags in ascending order; they delimit the parts written
        /// by writeSectionContentToWriter.
        /// </summary>
        static List<int> getStructuralLabelIndeces(SectionText text)
        {
            var indeces = new List<int>();

            for (int i = 0; i < text.Length; i++)
            {
                if (text.Chars[i].IsStructuralTag)
                {
                    indeces.Add(i);
                }
            }

            return indeces;
        }

        static void writePIFromITagToWriter(SectionTag iTag, XmlTextWriter writer)
        {
            var name = iTag.Attributes.FirstOrDefault(p => p.Name == "name").Value;
            var value = iTag.Attributes.FirstOrDefault(p => p.Name == "value").Value;
            var wholeValue = iTag.Attributes.FirstOrDefault(p => p.Name == "instruction").Value;

            // A processing instruction is rebuilt from its name and value when both are stored,
            // otherwise the whole stored instruction is written raw between angle brackets.
            if (name != null && value != null)
            {
                writer.WriteProcessingInstruction(name, value);
            }
            else
            {
                writer.WriteRaw("<" + wholeValue + ">"); //instructions with no attributes are read as whole tag by rentazo
            }
        }

        /// <summary>
        /// Clearing after writing prevents the same characters from being written twice; an empty
        /// buffer writes nothing.
        /// </summary>
        static void writeBufferContentToWriter(List<char> buffer, XmlTextWriter writer)
        {
            if (buffer.Count > 0)
            {
                writer.WriteChars(buffer.ToArray(), 0, buffer.Count);
                buffer.Clear();
            }
        }

        static void writeSectionTagToWriter(SectionTag tag, XmlTextWriter writer)
        {
            // A close tag ends the writer's most recently opened element, so open and close tags
            // in a section must balance with what has been written.
            if (tag.TagType == SectionTag.Types.Close)
            {
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(tag.Name);
                foreach (var attr in tag.Attributes)
                {
                    writer.WriteAttributeString(attr.Name, attr.Value);
                }

                // Empty tags are opened and closed at once, while open tags stay open until a
                // matching close tag or end element follows.
                if (tag.TagType == SectionTag.Types.Empty)
                {
                    writer.WriteEndElement();
                }
            }
        }
    }
}
