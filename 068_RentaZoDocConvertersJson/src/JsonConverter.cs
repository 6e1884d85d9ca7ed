/*
 * Converts JSON files into translatable sections and back. Import parses the file into root values
 * and makes a first pass that gives strings their translatability, comments and context from key
 * paths and the key-structure options. A second pass builds the preview, turns each translatable
 * string into a section and replaces that string with a "labelId[n]" placeholder. The tree, now
 * holding the placeholders, is saved as the skeleton. Export parses the skeleton, fills the
 * placeholders with section targets in the same traversal order, and writes the result in the
 * configured output encoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Text;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;


using Bridarix.Utils;

namespace RentaZo.DocConverters.Json
{
    public class JsonConverter : ParagraphBasedConverterBase
    {
        
        public const string ExtensionDescriptionConst = "Json files (*.json)";
        /// <summary>
        /// Set by ImportDocument or ExportDocument and read by the helper methods, so a helper must
        /// run only after one of them has set it.
        /// </summary>
        JsonConverterConfig config;
        /// <summary>
        /// When this is false, line breaks and the other control whitespace in strings become mq:ch
        /// tags instead of plain text.
        /// </summary>
        bool canEmitBreakingWs;
        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            this.canEmitBreakingWs = !pbio.MustNotEmitBreakingWS;

            // A configuration of another type makes the cast yield null, which is rejected below.
            this.config = documentConverterConfigurationBase as JsonConverterConfig;
            if (this.config == null)
            {
                throw new Exception("Wrong configuration.");
            }
            var jWh = new JsonWarningHandler(pbio.ProgressListener);

            var inputEncoding = JsonConverter.GetInputEncoding(this.config.AutoDetectImportEncoding, pbio.FilePath, this.config.InputEncoding, this.config.AutoEncoding);
            if (this.config.OutputEncodingSameAsInput)
            {
                // The encoding is stored as a code page number in text form because export
                // converts it back with Convert.ToInt32; UTF-8, for example, becomes "65001".
                this.config.OutputEncoding = Convert.ToString(inputEncoding.CodePage);
            }

            ParagraphBasedImportResult ret = new ParagraphBasedImportResult();

            ret.ConfigAfterImport = this.config;
            ret.PreviewSucceeded = PreviewState.Succeeded;
            ret.PreviewCreationError = null;

            ret.Sections = new List<TranslatableSection>();

            // The root values are walked three times: metadata, then preview and sections, then
            // skeleton. The second pass replaces translatable strings, so the skeleton holds
            // placeholders instead of source text.
            var fileContents = JsonFileValue.ReadFromFile(pbio.FilePath, inputEncoding, jWh);


            // O(n)
            var rootNodeStack = new JsonMetaStack();
            foreach (var rootValue in fileContents)
            {
                this.updateImportMetadataOfStrings(rootValue, rootNodeStack, this.config);
            }

            using (var previewCreator = new PreviewCreator(pbio.PreviewStorageDir))
            {
                // labelId keeps counting across root values, so each label equals the index of its
                // section in ret.Sections; export relies on this.
                int labelId = 0;
                foreach (var rootValue in fileContents)
                {
                    this.processNode(rootValue, previewCreator, ret, ref labelId);
                    previewCreator.PrintRootValueBoundary();
                }
            }

            // StreamWriter without an explicit encoding writes UTF-8, which matches the
            // Encoding.UTF8 used when export reads this same path back.
            using (var skeletonStream = base.FileSystem.FileStream.New(Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"), FileMode.Create))
            using (var skeletonWriter = new StreamWriter(skeletonStream))
            {
                var builder = new StringBuilder();
                foreach (var rootValue in fileContents)
                {
                    rootValue.WriteFullJsonValueToBuilder(builder);
                }
                skeletonWriter.Write(builder.ToString());
            }

            var tagDef = new List<TagDefinitionElement>();
            ret.TagDefinition = new TagDefinition(tagDef, false, false, true, false, false, null, null, false, false, null);
            return ret;
        }

        /// <summary>
        /// When auto-detection is on, an encoding named in the header is tried first, then the BOM.
        /// Each attempt opens the file again, because the first read has already advanced its
        /// stream. If nothing is found, autoEncoding is used. When detection is off, inputEncoding
        /// is read as a code page number, for example "1252". Convert.ToInt32 throws on text that
        /// is not a number.
        /// </summary>
        public static Encoding GetInputEncoding(Boolean autoDetectImportEncoding, string filePath, string inputEncoding, string autoEncoding)
        {
            // Determined from XML header or BOM
            Encoding ret = null;
            if (autoDetectImportEncoding)
            {
                String encodingFromHeader;
                using (var inputFileStream = DocConverterFileSystem.Default.File.OpenRead(filePath))
                {
                    encodingFromHeader = RentaZoXmlReader.DetermineEncoding(inputFileStream, false);
                }
                if (encodingFromHeader == null)
                {
                    using (var inputFileStream = DocConverterFileSystem.Default.File.OpenRead(filePath))
                    {
                        encodingFromHeader = RentaZoXmlReader.DetermineEncodingByBOM(inputFileStream);
                    }
                }
                if (encodingFromHeader != null)
                {
                    ret = Encoding.GetEncoding(encodingFromHeader);
                }
            }
            else
            {
                ret = Encoding.GetEncoding(Convert.ToInt32(inputEncoding));
            }

            if (ret == null)
            {
                ret = Encoding.GetEncoding(Convert.ToInt32(autoEncoding));
            }
            return ret;
        }

        /// <summary>
        /// Walks the tree once before preview creation. Arrays push nothing, so their elements
        /// inherit the key path of the enclosing member. Each object member is pushed for the
        /// length of its recursion and then popped, so the stack always matches the current depth.
        /// </summary>
        void updateImportMetadataOfStrings(JsonFileValue node, JsonMetaStack nodeStack, JsonConverterConfig config)
        {   if (node is JsonFileArray)
            {
                foreach (var element in (node as JsonFileArray).Elements)
                {
                    this.updateImportMetadataOfStrings(element, nodeStack, config);
                }
            }
            else if (node is JsonFileObject)
            {
                foreach (var member in (node as JsonFileObject).Members)
                {
                    // The options are looked up for the current path plus this member's key; for
                    // member b inside member a, that path is [a, b].
                    List<string> keyPath = nodeStack.Path;
                    keyPath.Add(member.Key.Value);
                    var ko = config.KeyStructure.GetOptionsForPath(keyPath);
                    nodeStack.Push(member.Key.Value, member.Value, ko);
                    // The stack's translatability for this key is applied to every string under
                    // the member's value.
                    member.Value.OverrideTranslatabilityOfStrings(nodeStack.Translatable);
                    
                    // A member with a non-empty scalar value can supply a comment or context to
                    // its siblings. With {"id":"greeting","text":"Hello"} and id configured for
                    // context, "greeting" is applied to the strings under "text".
                    string keyForSiblingRequest = "";
                    if (member.Value is JsonFileNonStringAtomicValue)
                    {
                        keyForSiblingRequest = (member.Value as JsonFileNonStringAtomicValue).Value;
                    }
                    if (member.Value is JsonFileString)
                    {
                        keyForSiblingRequest = (member.Value as JsonFileString).Value;
                    }
                    if (! string.IsNullOrEmpty(keyForSiblingRequest))
                    {
                        if (ko.Comment || ko.Context)
                        {
                            foreach (var member2 in (node as JsonFileObject).Members)
                            {
                                // The supplying member is skipped, so its own value does not
                                // receive itself as comment or context.
                                if (! Object.ReferenceEquals(member2, member))
                                {
                                    member2.Value.OverrideCommentContextOfStrings(keyForSiblingRequest, ko.Comment, ko.Context);
                                }
                            }
                        }
                    }
                    this.updateImportMetadataOfStrings(member.Value, nodeStack, config);
                    // The pop mirrors the push above; without it, later siblings would see this
                    // member's key in their path.
                    nodeStack.Pop(member.Key.Value);
                }
            }
            else if (node is JsonFileNonStringAtomicValue)
            {
                return;
            }
            else if (node is JsonFileString)
            {
                // The structural context is the whole key path joined with TextBeforeContext; with
                // "/" as that text, path [menu, file, open] gives "menu/file/open".
                var tempstructure = String.Join(config.TextBeforeContext, nodeStack.Path);
                var templabel = "";
                // With ContextFromKey off, the label is either the joined path or only the last
                // key; with [menu, file] and no concatenation it is "file". A root-level string
                // has an empty path and therefore gets an empty label.
                if (! config.ContextFromKey) 
                {
                    if (config.ConcatenateContext)
                    {
                        templabel = tempstructure;
                    }
                    else if (nodeStack.Path.Count > 0)
                    {
                        templabel = nodeStack.Path.Last();
                    }
                }
                // The prefix is added even when the label is empty, so the label can then be just
                // TextBeforeContext.
                if (config.AddTextBeforeContext)
                {
                    templabel = config.TextBeforeContext + templabel;
                }
                (node as JsonFileString).OverrideStructuralContext(tempstructure);
                (node as JsonFileString).OverrideContextIfMissing(templabel);
                return;
            }
            else
            {
                throw new Exception("This should not be reachable.");
            }
        }


        /// <summary>
        /// Emits the preview in document order and, for each translatable string, adds a section
        /// and a placeholder while labelId counts up through the whole tree.
        /// </summary>
        void processNode(JsonFileValue node, PreviewCreator preview, ParagraphBasedImportResult ret, ref int labelId)
        {
            if (node is JsonFileArray)
            {
                JsonFileArray arr = node as JsonFileArray;
                preview.StartArray();
                for (int i = 0; i < arr.Elements.Count; i++)
                {
                    this.processNode(arr.Elements[i], preview, ret, ref labelId);
                    // Separators go only between items, so none follows the last element or
                    // member.
                    if (i < arr.Elements.Count - 1)
                    {
                        preview.PrintArrayOrMemberSeparator();
                    }
                }
                preview.CloseArray();
                return;
            }
            if (node is JsonFileObject)
            {
                JsonFileObject obj = node as JsonFileObject;
                preview.StartObject();
                for (int i = 0; i < obj.Members.Count; i++)
                {
                    preview.StartMember();
                    preview.PrintJsonString(obj.Members[i].Key);
                    preview.PrintKeyValueSeparator();
                    this.processNode(obj.Members[i].Value, preview, ret, ref labelId);
                    if (i < obj.Members.Count - 1)
                    {
                        preview.PrintArrayOrMemberSeparator();
                    }
                    preview.CloseMember();
                }
                preview.CloseObject();
                return;
            }

            if (node is JsonFileNonStringAtomicValue)
            {
                preview.PrintJsonAtom(node as JsonFileNonStringAtomicValue);
            }
            else if (node is JsonFileString)
            {
                JsonFileString node_s = node as JsonFileString;

                // Strings that are empty or consist only of whitespace stay untranslated; the
                // preview shows them as they are and the skeleton keeps their text.
                if (node_s.Metadata.Translate && !string.IsNullOrEmpty(node_s.Value) && node_s.Value.Any(ch => ! CharType.IsWhiteSpace(ch)))
                {
                    SectionText oriText = new SectionText();

                    for (int i=0; i < node_s.Value.Length; i++)
                    {
                        // When breaking whitespace is not allowed, each of \n, \t, \b, \f and \r
                        // becomes an empty mq:ch tag holding the escaped character. A \r directly
                        // followed by \n becomes a single tag, and i++ skips the \n, so "a\r\nb"
                        // yields "a", one tag, then "b".
                        if ("\n\t\b\f\r".Contains(node_s.Value[i]) && !this.canEmitBreakingWs)
                        {
                            var tempTagContent = node_s.Value[i].ToString();
                            if (node_s.Value[i] == '\r' && i < node_s.Value.Length-1 && node_s.Value[i+1] == '\n')
                            {
                                tempTagContent = "\r\n";
                                i++;
                            }
                            var stag = new SectionTag(SectionTag.Types.Empty, "mq:ch");
                            stag.Attributes.Add(new SectionAttribute("val", JsonFileString.EscapeIllegalCharacters(tempTagContent, false)));
                            oriText.AppendITag(stag, false, false, false, false, false);
                        }
                        else
                        {
                            oriText.AppendString(node_s.Value[i].ToString(), false, false, false, false, false);
                        }
                    }

                    // The string is segmented, and its segments may be split and joined (148's Sdk names these modes
                    // SegmentSource and EverythingGoes).
                    TranslatableSection currentParagraph = new TranslatableSection(oriText, null, SectionSegmentationMode.SegmentSource, SectionSplitJoinMode.EverythingGoes, true);

                    // The meta covers the whole text, from offset 0 to its length; it takes the section's modes (the
                    // framework refuses other modes for a segment of a SegmentSource section).
                    SectionMeta currentMeta = currentParagraph.CreateNewMeta(false, oriText.Length, 0, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
                    foreach (string comment in node_s.Metadata.Comments)
                    {
                        if (! string.IsNullOrEmpty(comment))
                        {
                            // Each non-empty comment is attached to the source with the current
                            // time; empty entries are skipped.
                            currentMeta.AddComment(new Comment(comment, "", new TimeStamp(DateTime.Now), 0, CommentOrigin.SourceFile, CommentAppliesTo.Source), true, null);
                        }
                    }
                    if (! string.IsNullOrEmpty(node_s.Metadata.Context))
                    {
                        currentMeta.Context = node_s.Metadata.Context;
                    }
                    if (! string.IsNullOrEmpty(node_s.Metadata.StructuralContext))
                    {
                        currentMeta.StructuralContext = node_s.Metadata.StructuralContext;
                    }

                    // The label ties the meta to the number in the placeholder and in the preview
                    // span.
                    currentMeta.PartLabels.Add(labelId);

                    ret.Sections.Add(currentParagraph);

                    // Export looks for exactly this text, "labelId[" followed by the number and
                    // "]", to locate the string.
                    node_s.ChangeValue("labelId["+labelId+"]", null);
                    preview.PrintRawHtmlMarkup("<span data-labIdx=\"" + labelId + "\">LAB" + labelId + "</span>");

                    labelId++;
                }
                else
                {
                    preview.PrintJsonString(node_s);
                }
            }
            else
            {
                throw new Exception("This should not be reachable.");
            }
            return;
        }

        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            this.config = documentConverterConfigurationBase as JsonConverterConfig;
            if (this.config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            // The detector for the output code page is handed to ChangeValue when translated text
            // is written into strings.
            var cpdetector = CodePageDetector.GetDetector(Convert.ToInt32(this.config.OutputEncoding));

            var jWh = new JsonWarningHandler(docExportInfo.ProgressListener);
            var fileContents = JsonFileValue.ReadFromFile(Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd"), Encoding.UTF8, jWh);

            // Sections are consumed in traversal order, which works because import numbered them
            // in the same order.
            int sectionIndex = 0;
            foreach (var rootValue in fileContents)
            {
                this.fillUpNodeWithTranslations(rootValue, sections, cpdetector, ref sectionIndex);
            }



            var outputEncoding = this.setExportEncoding();

            using (var outputFileStream = base.FileSystem.File.Create(docExportInfo.TargetPath))
            using (var outputStreamWriter = new StreamWriter(outputFileStream, outputEncoding))
            {
                StringBuilder text = new StringBuilder();
                foreach (var rootValue in fileContents)
                {
                    rootValue.WriteFullJsonValueToBuilder(text);
                }
                outputStreamWriter.Write(text.ToString());
            }
        }

        /// <summary>
        /// Replaces a string only when it equals the placeholder for the current index; with
        /// sectionIndex 2, only "labelId[2]" matches. Every other string is left as it is. A list
        /// with fewer sections than placeholders makes the indexer throw.
        /// </summary>
        void fillUpNodeWithTranslations(JsonFileValue node, List<TranslatableSection> sections, CodePageDetector cpdetector, ref int sectionIndex)
        {
            if (node is JsonFileArray)
            {
                foreach (var element in (node as JsonFileArray).Elements)
                {
                    this.fillUpNodeWithTranslations(element, sections, cpdetector, ref sectionIndex);
                }
            }
            else if (node is JsonFileObject)
            {
                foreach (var member in (node as JsonFileObject).Members)
                {
                    this.fillUpNodeWithTranslations(member.Value, sections, cpdetector, ref sectionIndex);
                }
            }
            else if (node is JsonFileNonStringAtomicValue)
            {
                // we don't need to do anything here
            }
            else if (node is JsonFileString)
            {
                string placeholderString = "labelId["+sectionIndex+"]";
                if ((node as JsonFileString).Value == placeholderString)
                {
                    var currentParagraph = sections[sectionIndex];
                    (node as JsonFileString).ChangeValue(this.getStringFromSectionText(currentParagraph.Target), cpdetector);
                    sectionIndex++;
                }
            }
            else
            {
                throw new Exception("This should not be reachable.");
            }
        }


        /// <summary>
        /// Builds plain text from a target: ordinary characters are copied, the empty mq:ch tags
        /// created at import give back their unescaped first attribute, which is the "val" added
        /// there, and all other tags are dropped.
        /// </summary>
        string getStringFromSectionText(SectionText secTarget)
        {
            StringBuilder ret = new StringBuilder();

            for (int i = 0; i <= secTarget.Length - 1; i++)
            {
                if (secTarget.Chars[i].ITag == null)
                {
                    ret.Append(secTarget.Chars[i].Char.Value);
                }
                else
                {
                    var itt = secTarget.Chars[i].ITag.TagType;
                    if (itt == SectionTag.Types.Empty)
                    {
                        if (secTarget.Chars[i].ITag.Name == "mq:ch")
                        {
                            ret.Append(JsonFileString.Unescape(secTarget.Chars[i].ITag.Attributes[0].Value));
                        }
                    }
                }
            }
            return ret.ToString();
        }

        /// <summary>
        /// The Unicode encodings are rebuilt so that WriteBom decides whether a preamble is
        /// written. For example, code page 1200 has BodyName "utf-16" and becomes a little-endian
        /// UnicodeEncoding. Any other encoding is used exactly as GetEncoding returns it.
        /// </summary>
        Encoding setExportEncoding()
        {
            var outputEncoding = Encoding.GetEncoding(Convert.ToInt32(this.config.OutputEncoding));

            switch (outputEncoding.BodyName)
            {
                case "utf-8":   outputEncoding = new UTF8Encoding(this.config.WriteBom);    break;
                case "utf-32":  outputEncoding = new UTF32Encoding(false, this.config.WriteBom); break;
                case "utf-32BE":  outputEncoding = new UTF32Encoding(true, this.config.WriteBom); break;
                case "utf-16": outputEncoding = new UnicodeEncoding(false, this.config.WriteBom); break;
                case "unicodeFFFE": outputEncoding = new UnicodeEncoding(true, this.config.WriteBom); break;
            }
            return outputEncoding;
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new JsonConverterConfig();
        }

        public override string ToString()
        {
            return "Json filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is JsonConverterConfig;
        }
    }
}
