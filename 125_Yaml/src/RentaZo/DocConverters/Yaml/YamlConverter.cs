using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Server.Api.DocConverters.Model;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.Common;

namespace RentaZo.DocConverters.Yaml
{
    /// <summary>
    /// A paragraph-based converter whose parse state lives in instance fields; both ImportDocument
    /// and ExportDocument reset the root node before reading, so a tree from an earlier call does
    /// not leak into the next one.
    /// </summary>
    public class YamlConverter : ParagraphBasedConverterBase
    {
        /// <summary>
        /// The same text is returned by ExtensionDescriptionRaw, so the static constant and the
        /// instance property cannot drift apart.
        /// </summary>
        public const string ExtensionDescriptionConst = "Yaml files (*.yml, *.yaml)";

        /// <summary>
        /// Assigned at the start of ImportDocument and ExportDocument; the encoding settings and
        /// the multi-line scalar option are read from it later during the same call.
        /// </summary>
        private YamlConverterConfig config;
        /// <summary>
        /// Root of the line tree; SetAsStartNode replaces its children at every read, so the same
        /// object serves both import of the source file and export's re-read of the skeleton.
        /// </summary>
        private YamlNode yamlNode = new YamlNode();
        /// <summary>
        /// The node added most recently while reading; each new line is attached as its child, its
        /// sibling or under one of its ancestors, depending on how its indentation compares.
        /// </summary>
        private YamlNode yamlPointer;
        /// <summary>
        /// Counter for the label placeholders written into the skeleton; reset to zero at every
        /// read and increased once per placeholder, so the number written into the skeleton always
        /// equals the number stored in that section's PartLabels.
        /// </summary>
        private int labelId;
        /// <summary>
        /// Kept in a field so that the recursive write methods share one writer; it is only usable
        /// inside the using block of createSkeletFileHtmlPrev, which disposes it.
        /// </summary>
        private SkeletAndHtmlWriter skeletAndHtmlWriter;
        /// <summary>
        /// Used with its default settings during import; ExportDocument replaces it with a helper
        /// built for the output code page before any translated text is escaped.
        /// </summary>
        private EscapeHelper escapeHelper = new EscapeHelper();

        // NOTE: this method should return the same as static 'ExtensionDescriptionConst'
        public override string ExtensionDescriptionRaw
        {
            get { return ExtensionDescriptionConst; }
        }

        // NOTE: every task file will generate a preview
        // NOTE: every task file will generate segments
        public override ParagraphBasedImportResult ImportDocument(ParagraphBasedImportOptions pbio, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            // The cast yields null for any other configuration type, and the exception is thrown
            // before any file is opened.
            this.config = documentConverterConfigurationBase as YamlConverterConfig;
            if (this.config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            Encoding inputEncoding = null;
            // With auto-detection, a declared encoding is probed first and the byte order mark
            // second; each probe opens its own stream, so the real read later starts again from
            // the first byte.
            if (this.config.AutoDetectImportEncoding)
            {
                string encodingName;
                using (var strm = this.FileSystem.File.OpenRead(pbio.FilePath))
                {
                    encodingName = RentaZoXmlReader.DetermineEncoding(strm, false);
                }

                if (encodingName == null)
                {
                    using (var strm = this.FileSystem.File.OpenRead(pbio.FilePath))
                    {
                        encodingName = RentaZoXmlReader.DetermineEncodingByBOM(strm);
                    }
                }

                // When neither probe recognises an encoding, inputEncoding stays null and the
                // AutoEncoding fallback below applies.
                if (encodingName != null)
                {
                    inputEncoding = Encoding.GetEncoding(encodingName);
                }
            }
            else
            {
                // The configured input encoding is stored as a code page number in text form;
                // Convert.ToInt32 throws if it is not numeric.
                inputEncoding = Encoding.GetEncoding(Convert.ToInt32(this.config.InputEncoding));
            }

            //No encoding was provided
            if(inputEncoding == null)
            {
                inputEncoding = Encoding.GetEncoding(Convert.ToInt32(this.config.AutoEncoding));
            }

            // Writing the resolved code page back into the configuration, which is returned as
            // ConfigAfterImport, makes a later export use the same encoding the file was read
            // with.
            if (this.config.OutputEncodingSameAsInput)
            {
                this.config.OutputEncoding = Convert.ToString(inputEncoding.CodePage);
            }

            bool mustNotEmitBreakingWS = pbio.MustNotEmitBreakingWS;

            // The result is marked as a successful preview from the start; sections are appended
            // to it only while the skeleton is written.
            ParagraphBasedImportResult ret = new ParagraphBasedImportResult();
            ret.ConfigAfterImport = this.config;
            ret.PreviewSucceeded = PreviewState.Success;
            ret.PreviewCreationError = null;
            ret.Sections = new List<TranslatableSection>();

            // The order matters: classification needs the complete tree, because block scalars and
            // multi-line quotes consume sibling and child lines; context ids need indicators
            // already split from values; the skeleton writer reads Type, Value, Quote and
            // ContextId set by both.
            importFileIntoNodeTree(this.yamlNode, pbio.FilePath, inputEncoding);
            setNodeValues(this.yamlNode);
            setContextIds(this.yamlNode);
            createSkeletFileHtmlPrev(this.yamlNode, pbio, ret);

            // No inline tag definitions are produced; every section holds plain text and
            // structural tags only.
            List<TagDefinitionElement> tags = new List<TagDefinitionElement>();
            ret.TagDefinition = new TagDefinition(tags, false, false, false);

            return ret;
        }

        /// <summary>
        /// A null encoding is passed only by export when re-reading the skeleton; it then uses the
        /// StreamReader constructor without an explicit encoding.
        /// </summary>
        private void importFileIntoNodeTree(YamlNode yamlNode, string filePath, Encoding inputEncoding)
        {
            if (inputEncoding != null)
            {
                // Passing false for byte order mark detection makes the reader use exactly the
                // encoding resolved by ImportDocument.
                using (var strm = this.FileSystem.File.OpenRead(filePath))
                using (var reader = new StreamReader(strm, inputEncoding, false))
                {
                    getNodeValuesFromFile(reader, this.yamlNode);
                }
            }
            else
            {
                using (var strm = this.FileSystem.File.OpenRead(filePath))
                using (var reader = new StreamReader(strm))
                {
                    getNodeValuesFromFile(reader, this.yamlNode);
                }
            }
        }

        /// <summary>
        /// Reads the text one character at a time into the node tree, one node per physical line;
        /// the line's text and the run of line-break characters that follows it are kept apart, so
        /// that the exact line endings can be written back. Consecutive line breaks are consumed as
        /// one run, so blank lines do not get nodes of their own: for "a: 1\r\n\r\nb: 2" the node
        /// "a: 1" gets EndOfLineChar "\r\n\r\n" and "b: 2" is the next node.
        /// </summary>
        private void getNodeValuesFromFile(StreamReader reader, YamlNode yamlNode)
        {
            StringBuilder strBuilder = new StringBuilder();
            StringBuilder endOfLineChar = new StringBuilder();
            int indent;
            labelId = 0;
            // Resetting the root here drops any tree from a previous read and sets the root's
            // indent to -1, which is lower than any real line.
            this.yamlNode.SetAsStartNode();
            yamlPointer = this.yamlNode;
            // Reads one character ahead. On an empty stream Read returns -1 and no line is stored.
            int firstChar = reader.Read();
            if (firstChar == -1)
            {
                return;
            }
            char chr = (char)firstChar;
            do
            {
                // Clears LastNode on the node that was added in the previous pass; in the first
                // pass that is the root.
                this.yamlPointer.NotLast();
                strBuilder.Length = 0;
                endOfLineChar.Length = 0;
                // The EndOfStream test comes before the append, so when the stream runs out, the
                // last character read is still in chr and is stored by the else branch below; for
                // the text "ab" the loop stores 'a' and the else branch adds 'b'.
                while (!reader.EndOfStream && chr != '\r' && chr != '\n')
                {
                    strBuilder.Append(chr);
                    chr = (char)reader.Read();
                }

                if (!reader.EndOfStream)
                {
                    while (!reader.EndOfStream && (chr == '\r' || chr == '\n'))
                    {
                        endOfLineChar.Append(chr);
                        chr = (char)reader.Read();
                    }
                    // When the stream ends inside the line-break run, the character read last is
                    // added to the line ending so it is not dropped.
                    if (reader.EndOfStream)
                    {
                        endOfLineChar.Append(chr);
                    }
                }
                else
                {
                    // The file's final character goes to the line ending if it is a break,
                    // otherwise to the line text; a one-character file skips the loop above and
                    // lands here directly.
                    if (chr == '\r' || chr == '\n')
                    {
                        endOfLineChar.Append(chr);
                    }
                    else
                    {
                        strBuilder.Append(chr);
                    }
                }
               

                //EmptyLine 
                if (strBuilder.Length == 0)
                {
                    // Parent is null only while the pointer is still the root, so in that case the
                    // node is added directly under the root.
                    if(this.yamlPointer.Parent != null)
                    {
                        this.yamlPointer.Parent.Children.Add(new YamlNode(strBuilder.ToString(), this.yamlPointer.Parent.Children.Last().Indent, this.yamlPointer.Parent, this.yamlPointer.Parent.Children.Count() , endOfLineChar.ToString()));
                        this.yamlPointer = (this.yamlPointer.Parent.Children.Last());
                    }
                    else
                    {
                        this.yamlPointer.Children.Add(new YamlNode(strBuilder.ToString(), 0, this.yamlPointer, this.yamlPointer.Children.Count(), endOfLineChar.ToString()));
                        this.yamlPointer = (this.yamlPointer.Children.Last());
                    }
                    
                    this.yamlPointer.WasEmpty = true;
                }
                else
                {
                    string line = strBuilder.ToString();
                    // Strips the leading spaces from the line and returns their count; tabs are
                    // not counted, so a line indented with a tab has indent 0 and keeps the tab in
                    // its text.
                    indent = getIndentOfLine(ref line);
                    // Deeper indentation makes a child of the pointer, equal indentation makes a
                    // sibling, and shallower indentation climbs the tree. For "a:" (0), "  b: 1"
                    // (2), "c: 2" (0), b becomes a's child; c climbs from b past a (indent 0 is
                    // not less than 0) to the root (-1) and is added there.
                    if (indent > this.yamlPointer.Indent)
                    {
                        // HasChildren is set only here and on the root, so the recursive walkers
                        // skip the Children list of every node that got no deeper line.
                        this.yamlPointer.HasChildren = true;
                        // Number is the node's index in its parent's Children; the sibling lookups
                        // elsewhere rely on Children[Number + 1] being the next line at the same
                        // level.
                        this.yamlPointer.Children.Add(new YamlNode(line, indent, this.yamlPointer, this.yamlPointer.Children.Count(), endOfLineChar.ToString()));
                        this.yamlPointer = (this.yamlPointer.Children.Last());
                    }
                    else
                    {
                        if (indent == this.yamlPointer.Indent)
                        {
                            // The pointer is never the root at this point, because the root's
                            // indent of -1 is below any line's indent, so Parent is not null.
                            this.yamlPointer.Parent.Children.Add(new YamlNode(line, indent, this.yamlPointer.Parent, this.yamlPointer.Parent.Children.Count(), endOfLineChar.ToString()));
                            this.yamlPointer = (this.yamlPointer.Parent.Children.Last());
                        }
                        else
                        {
                            this.yamlPointer = (findSameIndentedParent(this.yamlPointer, indent));
                            this.yamlPointer.Children.Add(new YamlNode(line, indent, this.yamlPointer, this.yamlPointer.Children.Count(), endOfLineChar.ToString()));
                            this.yamlPointer = (this.yamlPointer.Children.Last());
                        }
                    }
                }
            } while (!reader.EndOfStream);
        }

        /// <summary>
        /// Counts leading spaces and removes them from the line through the ref parameter; a line
        /// of only spaces returns its full length and leaves an empty string, so such a line sits
        /// deeper than its neighbours with an empty indicator.
        /// </summary>
        private int getIndentOfLine(ref string line)
        {
            int indent = 0;
           
            if(line != string.Empty)
            {
                while (line[indent] == ' ')
                {
                    indent++;
                    if (line.Length == indent)
                    {
                        break;
                    }
                }
                line = line.Remove(0, indent);
            }

            return indent;
        }

        /// <summary>
        /// Removes leading spaces only; tabs and other whitespace stay, and a string of only spaces
        /// becomes empty.
        /// </summary>
        private string removeSpacesFromStart(string text)
        {
            if(text.Length != 0)
            {
                int index = 0;
                while(text[index] == ' ')
                {
                    index++;
                    if (text.Length == index)
                    {
                        break;
                    }
                }
                text = text.Remove(0, index);
            }
           
            return text;
        }

        /// <summary>
        /// Moves the leading spaces of from onto the end of to, so the spacing between a key and
        /// its value stays in the skeleton while the value starts at its first visible character:
        /// for from "  v" and to "k:" the result is "v" and to becomes "k:  ".
        /// </summary>
        private string removeSpacesFromStart(string from, ref string to)
        {
            if (from.Length != 0)
            {
                int index = 0;
                while (index < from.Length && from[index] == ' ')
                {
                    index++;
                }
                from = from.Remove(0, index);

                for (int i = 1; i <= index; i++)
                {
                    to = to + " ";
                }
            }

            return from;
        }

        /// <summary>
        /// Trailing spaces and tabs are moved to the front of the node's line ending, so they are
        /// written back after the placeholder instead of becoming part of the translatable text:
        /// "hello \t" with ending "\n" returns "hello" and sets the ending to " \t\n"; an
        /// all-whitespace string returns empty.
        /// </summary>
        private string removeWhiteSpacesFromEnd(string from, YamlNode node)
        {
            if (from.Length != 0)
            {
                int index = from.Length - 1;
                while (index >= 0 && (from[index] == ' ' || from[index] == '\t'))
                {
                    index--;
                }
                
                node.EndOfLineChar = from.Remove(0,index + 1) + node.EndOfLineChar;
                from = from.Remove(index + 1, from.Length - index - 1);
            }

            return from;
        }

        /// <summary>
        /// Returns the nearest ancestor whose indent is strictly less than the new line's; the
        /// root's indent of -1 stops the climb for any line, so the exception is only reached when
        /// this is called on the root itself.
        /// </summary>
        private YamlNode findSameIndentedParent(YamlNode node, int indent)
        {
            if (node.Parent != null)
            {
                if (node.Parent.Indent < indent)
                {
                    return node.Parent;
                }
                else
                {
                    return findSameIndentedParent(node.Parent, indent);
                }
            }
            throw new Exception("No parent node!");
        }

        /// <summary>
        /// Classifies a node from the start of its text and then recurses into its children. Nodes
        /// that are already Set are skipped: the root, and lines already taken over by an earlier
        /// line, such as block-scalar lines or the lines of a multi-line quote. The order of the
        /// tests matters: "---" and "..." come before "-", and "[" and "{" come before ":" so that
        /// a flow collection holding colons is split as a collection, not as one key/value pair.
        /// </summary>
        private void setNodeValues(YamlNode node)
        {
            if (!node.Set)
            {
                string indcr = node.Indicator;
                // A document start followed by a block-scalar header, as in "--- |", makes the
                // following lines the scalar's text; a bare "---" gets no type and is written back
                // unchanged because its Value stays empty.
                if (indcr.StartsWith("---"))
                {
                    indcr = indcr.Substring(3);
                    if (indcr != string.Empty)
                    {
                        indcr = removeSpacesFromStart(indcr);
                        node.SetType("docStart");
                        if (indcr.StartsWith(">") || indcr.StartsWith("|"))
                        {
                            getScalarText(node, "scalar");
                        }
                    }
                }
                else if (indcr.StartsWith("..."))
                {
                    node.SetType("docEnd");
                }
                else if (indcr.StartsWith("%"))
                {
                    node.SetType("directive");
                }
                else if (indcr.StartsWith(">") || indcr.StartsWith("|"))
                {
                    getScalarText(node, "scalar");
                }
                else if (indcr.StartsWith("-"))
                {
                    saveValueForNestedSerieCollectionIndicator(indcr, node);
                }
                else if (indcr.StartsWith("#"))
                {
                    node.SetType("comment");
                }
                else if (indcr.StartsWith("?"))
                {
                    // A complex-key line marks its direct children as Set, so they are neither
                    // classified nor turned into sections and are copied to the skeleton as they
                    // are.
                    node.SetChildren();
                }
                else if (indcr.StartsWith("["))
                {
                    // The node keeps only the text up to and including the first "[" as its
                    // indicator, while indcr still holds the full text to split: "[a, b]" leaves
                    // the indicator "[" and passes "[a, b]" on.
                    if (!node.Indicator.EndsWith("["))
                    {
                        node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf("[") + 1);
                    }
                    saveValueForSeriesBranch(indcr, node);
                }
                else if (indcr.StartsWith("{"))
                {
                    // Same truncation for a flow mapping: "{a: 1}" leaves the indicator "{" and
                    // the entries are split from the full text.
                    if (!node.Indicator.EndsWith("{"))
                    {
                        node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf("{") + 1);
                    }
                    saveValueForKeyedBranch(indcr, node);
                }
                else if (indcr.Contains(":"))
                {
                    // Any colon that is left after the tests above makes the line a key/value
                    // pair, even when the colon is not at the start.
                    saveValueForValueIndicator(indcr, node);
                }
                else if (indcr.StartsWith("&") || indcr.StartsWith("!"))
                {
                    if (indcr.Contains(" "))
                    {
                        indcr = indcr.Remove(0, indcr.IndexOf(" ") + 1);
                        if ((indcr.StartsWith("\"") && indcr.EndsWith("\"")) || (indcr.StartsWith("'") && indcr.EndsWith("'")))
                        {
                            node.Value = indcr;
                            node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf(indcr));
                            stripQuotes(node, 0);
                            node.SetType("quotedVal");
                        }
                        else if (indcr.Contains("#"))
                        {
                            node.Value = indcr.Remove(indcr.IndexOf("#"));
                            node.SetComment(indcr.Remove(0, indcr.IndexOf("#")-1));
                            node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf(indcr));
                            node.SetType("normalVal");
                        }
                        else
                        {
                            node.Value = indcr;
                            node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf((indcr)));
                            node.SetType("normalVal");
                        }
                    }
                    else
                    {
                        saveValueForIndicatorChildren(node);
                    }
                }
                else if (indcr.StartsWith("*"))
                {
                    node.SetType("aliasValue");
                }
            }

            // Children are visited even when this node was handled above; those it already
            // consumed are Set and are skipped by the test at the top.
            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    setNodeValues(node.Children[i]);
                }
            }
        }

        /// <summary>
        /// Handles a block-scalar header. The text lines are its indented children when it has any,
        /// otherwise the lines that follow it at the same level. Value becomes those lines joined
        /// without separators; it is only used to decide whether the block gets a section and
        /// whether it is wrapped in quotes. The header's type becomes "scalarparent", which the
        /// skeleton writer uses to turn the whole block into one section.
        /// </summary>
        private void getScalarText(YamlNode node, string type)
        {
            if (node.HasChildren)
            {
                node.Value = getScalarTextFromChildren(node, type);
                // When the joined text starts and ends with the same quote, the quote is recorded,
                // so writeScalarChild can keep the opening quote before the first line and the
                // closing quote after the last.
                stripQuotes(node, 0);
                node.SetType(type + "parent");
            }
            else
            {
                node.Value = getScalarTextFromSameLvlNodes(node, type);
                stripQuotes(node, 0);
                node.SetType(type + "parent");
            }
        }

        /// <summary>
        /// Collects the text of every line below a block header, depth first, and types each line
        /// so that setNodeValues skips it later: lines with text become "scalar" and count towards
        /// the block, all-space lines become "scalarEmpty" and are written back unchanged, and the
        /// lines nested under either are collected as well.
        /// </summary>
        private string getScalarTextFromChildren(YamlNode node, string type)
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < node.Children.Count(); i++)
            {
                if (node.Children[i].Indicator.Length == 0)
                {
                    node.Children[i].SetType("scalarEmpty");
                    if (node.Children[i].HasChildren)
                    {
                        strBuilder.Append(getScalarTextFromChildren(node.Children[i], type));
                    }
                }
                else
                {
                    strBuilder.Append(node.Children[i].Indicator);
                    node.Children[i].SetType(type);
                    if (node.Children[i].HasChildren)
                    {
                        strBuilder.Append(getScalarTextFromChildren(node.Children[i], type));
                    }
                }
            }
            return strBuilder.ToString();
        }

        /// <summary>
        /// Collects the block lines that follow the header at its own level. It stops at the first
        /// line that stillScalar rejects or at the last sibling: for "--- |", "text", "more", "key:
        /// v", it collects "textmore" and stops at "key: v" because of its colon.
        /// </summary>
        private string getScalarTextFromSameLvlNodes(YamlNode node, string type)
        {
            StringBuilder strBuilder = new StringBuilder();
            if (node.Parent.Children.Count() > node.Number + 1)
            {
                YamlNode nextNode = node.Parent.Children[node.Number + 1];
                bool scalar = true;
                while (stillScalar(nextNode, true) && scalar)
                {
                    nextNode.SetType(type);
                    strBuilder.Append(nextNode.Indicator);
                    if (nextNode.HasChildren)
                    {
                        strBuilder.Append(getScalarTextFromChildren(nextNode, type));
                    }
                    // Number + 1 past the end of the parent's Children means the current line was
                    // the last sibling, so the loop ends instead of indexing out of range.
                    if (nextNode.Parent.Children.Count() - 1 < nextNode.Number + 1)
                    {
                        scalar = false;
                    }
                    else
                    {
                        nextNode = (nextNode.Parent.Children[nextNode.Number + 1]);
                    }
                }
            }   
            return strBuilder.ToString();
        }

        /// <summary>
        /// A line ends a run of block lines when it starts with a YAML indicator character or
        /// contains a colon anywhere. Import passes isText true, so an all-space line also ends the
        /// run; export's re-read uses the default false.
        /// </summary>
        private bool stillScalar(YamlNode node, bool isText=false)
        {
            string indicator = node.Indicator;
            if (indicator.StartsWith("-") || indicator.StartsWith("|") || indicator.StartsWith(">") || indicator.StartsWith("#") ||
                indicator.StartsWith(":") || indicator.StartsWith("?") || indicator.Contains(":") ||
                (isText && indicator.Length==0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Removes one quote character at start and the final character when the value from start
        /// opens with a quote and the whole value ends with the same kind; every call here passes
        /// 0. "'abc'" becomes abc with a single quote, while a lone "'" is kept because of the
        /// length check.
        /// </summary>
        private void stripQuotes(YamlNode node, int start)
        {
            if (node.Value.Substring(start).StartsWith("'") && node.Value.EndsWith("'") && node.Value.Length > 1)
            {
                node.Value = node.Value.Substring(0, start) + node.Value.Substring(start + 1, node.Value.Length - (start + 2));
                node.SetQuote("'");
            }
            else if (node.Value.Substring(start).StartsWith("\"") && node.Value.EndsWith("\"") && node.Value.Length > 1)
            {
                node.Value = node.Value.Substring(0, start) + node.Value.Substring(start + 1, node.Value.Length - (start + 2));
                node.SetQuote("\"");
            }
        }

        /// <summary>
        /// Handles a series item. An item holding an unquoted mapping, such as "- k: v", goes to
        /// the key/value path with the whole line as its text. Otherwise the dash and the spaces
        /// after it are dropped, and what remains is a flow series, a block-scalar header, a plain
        /// value, or nothing, in which case the item's value has to come from its children.
        /// </summary>
        private void saveValueForNestedSerieCollectionIndicator(string indicator, YamlNode node)
        {
            if (containsMappingValueSign(indicator))
            {
                saveValueForValueIndicator(indicator, node);
            }
            else
            {
                // Everything up to and including the first dash is removed, so "- x" becomes " x"
                // before the leading spaces go.
                indicator = indicator.Remove(0, indicator.IndexOf("-") + 1);
                if (indicator != string.Empty)
                {
                    indicator = removeSpacesFromStart(indicator);
                }
                if (indicator != string.Empty)
                {
                    if (indicator.StartsWith("["))
                    {
                        if (!node.Indicator.EndsWith("["))
                        {
                            node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf("[") + 1);
                        }
                        saveValueForSeriesBranch(indicator, node);
                    }
                    else if (indicator.StartsWith("|") || indicator.StartsWith(">"))
                    {
                        getScalarText(node, "scalar");
                    }
                    else
                    {
                        node.Value = indicator;
                        node.Set = true;
                        // The indicator keeps everything before the value, which is the "- "
                        // prefix with its spacing. For
                        // "- hello" the indicator becomes "- " and Value "hello".
                        node.Indicator = node.Indicator.Remove(node.Indicator.Length - indicator.Length);
                        stripQuotes(node, 0);

                        // Indented lines below an item that has its own value are each handled as
                        // series items as well.
                        if (node.HasChildren)
                        {
                            for (int i = 0; i < node.Children.Count(); i++)
                            {
                                saveValueForNestedSerieCollectionIndicator(node.Children[i].Indicator, node.Children[i]);
                            }
                        }
                    }
                }
                else if (node.HasChildren)
                {
                    // For a bare "-" the first child decides the form: a mapping makes all
                    // children values of the item, and a "[" line makes the children a multi-line
                    // flow series. Any other first child leaves the item and its children to later
                    // classification.
                    if (node.Children[0].Indicator.Contains(":"))
                    {
                        saveValueForIndicatorChildren(node);
                    }
                    else if (node.Children[0].Indicator.StartsWith("["))
                    {
                        saveValueForSeriesBranch(indicator, node);
                    }
                }
            }
        }

        /// <summary>
        /// Looks at the text after the first dash with its leading spaces removed. A fully quoted
        /// text or one starting with a colon is not a mapping; any other text containing a colon is
        /// one. "- a: b" gives true, "- 'a: b'" gives false.
        /// </summary>
        private bool containsMappingValueSign(string value)
        {
            value = value.Remove(0, value.IndexOf("-") + 1);
            if (value != string.Empty)
            {
                value = removeSpacesFromStart(value);
            }
            if ((value.StartsWith("'") && value.EndsWith("'") && value.Length > 1) ||
                 (value.StartsWith("\"") && value.EndsWith("\"") && value.Length > 1) ||
                 value.StartsWith(":"))
            {
                return false;
            }
            return value.Contains(":");
        }

        /// <summary>
        /// The closing brace on the same line means an inline mapping; without it the mapping
        /// continues over the child lines.
        /// </summary>
        private void saveValueForKeyedBranch(string indicator, YamlNode node)
        {
            if (indicator.EndsWith("}"))
            {
                saveValueForInlineKeyedBranch(indicator, node);
            }
            else
            {
                saveValueForMultilineKeyedBranch(indicator, node);
            }
        }

        /// <summary>
        /// The brace index is taken from the original text, which is still valid after the later
        /// closing brace is cut off because the opening brace comes first: "{a: 1, b: 2}" becomes
        /// "a: 1, b: 2".
        /// </summary>
        private void saveValueForInlineKeyedBranch(string indicator, YamlNode node)
        {
            indicator = indicator.Remove(indicator.LastIndexOf(("}")), 1).Remove(0, indicator.IndexOf("{")+1);
            
            splitKeyedBranch(indicator, node, "keyed");
        }

        /// <summary>
        /// Splits a flow mapping that spans several lines. Entries after the opening brace on the
        /// first line are split with splitSeriesBranch. Each child line is then cleared and split
        /// again into its own lists. A child starting with "}" keeps its text as it is. A child
        /// that closes the mapping further along is split without the brace and typed "keyed", so
        /// the writer appends the brace again. Without child lines the mapping is never closed and
        /// an exception is thrown.
        /// </summary>
        private void saveValueForMultilineKeyedBranch(string indicator, YamlNode node)
        {
            indicator = indicator.Remove(0, indicator.IndexOf("{") + 1);
            if(indicator != string.Empty)
            {
                splitSeriesBranch(indicator, node, "");
            }
            
            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count(); i++)
                {
                    indicator = node.Children[i].Indicator;
                    node.Children[i].Indicator = "";
                    if (indicator.Contains("}"))
                    {
                        if(indicator.StartsWith("}"))
                        {
                            node.Children[i].Indicator = indicator;
                        }
                        else
                        {
                            splitKeyedBranch(indicator.Remove(indicator.LastIndexOf("}")), node.Children[i], "keyed");
                        }
                    }
                    else
                    {
                        splitKeyedBranch(indicator, node.Children[i], "");
                    }
                }
            }
            else
            {
                throw new Exception("Unclosed multi-line keyed branch!");
            }
        }

        /// <summary>
        /// Splits flow-mapping entries at every comma, then splits each entry at its first colon
        /// into a key part and a value. Indicators interleave with Values: Indicators[i] is the
        /// text before value i, and the separator after it starts Indicators[i + 1]. For "a: 1, b:
        /// 2" the indicators are "a: ", ", b: ", "" and the values are 1 and 2. An entry without a
        /// colon keeps all its text as the value, and an empty entry adds a separator but no value.
        /// </summary>
        private void splitKeyedBranch(string indicator, YamlNode node, string type)
        {
            string[] values = indicator.Split(',');
            node.SetAsMultiple(type);
            node.Indicators.Add("");
            
                for (int i = 0; i < values.Count(); i++)
                {
                    string start = string.Empty;
                    string end = string.Empty;

                    if (values[i] != string.Empty && values[i] != null)
                    {
                        // IndexOf returns -1 when there is no colon, so the key part becomes empty
                        // and the whole entry stays the value.
                        string mappingPair = values[i].Remove(values[i].IndexOf(":") + 1);
                        values[i] = values[i].Remove(0, values[i].IndexOf(":") + 1);

                        clearEntry(ref start, ref end, ref values[i]);
                        node.Quotes.Add(getQuoteForEnrty(ref values[i]));
                        node.Values.Add(values[i]);
                        node.Indicators[i] = node.Indicators[i] + mappingPair + start;
                    }

                    if (i == values.Count() - 1)
                    {
                        node.Indicators.Add(end);
                    }
                    else
                    {
                        node.Indicators.Add(end + ",");
                    }
                }
            
            
        }

        /// <summary>
        /// Same choice as for mappings: an inline series ends on this line with "]", otherwise it
        /// continues on the child lines.
        /// </summary>
        private void saveValueForSeriesBranch(string indicator, YamlNode node)
        {
            if (indicator.EndsWith("]"))
            {
                saveValueForInlineSeriesBranch(indicator, node);
            }
            else
            {
                saveValueForMultilineSeriesBranch(indicator, node);
            }
        }

        private void saveValueForInlineSeriesBranch(string indicator, YamlNode node)
        {
            indicator = indicator.Remove(indicator.LastIndexOf(("]")), 1).Remove(0, indicator.IndexOf("[") + 1);
            splitSeriesBranch(indicator, node, "series");
        }

        /// <summary>
        /// Multi-line counterpart of saveValueForInlineSeriesBranch, with the same handling of the
        /// first line, of closing child lines and of a missing close as
        /// saveValueForMultilineKeyedBranch.
        /// </summary>
        private void saveValueForMultilineSeriesBranch(string indicator, YamlNode node)
        {
            indicator = indicator.Remove(0, indicator.IndexOf("[") + 1);
            if (indicator != string.Empty)
            {
                splitSeriesBranch(indicator, node, "");
            }

            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count(); i++)
                {
                    indicator = node.Children[i].Indicator;
                    node.Children[i].Indicator = "";
                    if (indicator.Contains("]"))
                    {
                        if(indicator.StartsWith("]"))
                        {
                            node.Children[i].Indicator = indicator;
                        }
                        else
                        {
                            splitSeriesBranch(indicator.Remove(indicator.LastIndexOf("]")), node.Children[i], "series");
                        }
                    }
                    else
                    {
                        splitSeriesBranch(indicator, node.Children[i], "");
                    }
                }
            }
            else
            {
                throw new Exception("Unclosed multi-line series branch!");
            }
        }

        /// <summary>
        /// Splits at commas that are outside quotes. A quote opens only as the first non-blank
        /// character of an entry. Inside double quotes a backslash skips the next character, and
        /// inside single quotes a doubled quote stands for one quote. For 'a, b', "c", e the parts
        /// are 'a, b' then " \"c\"" then " e"; the result always has at least one part, [""] for
        /// empty text.
        /// </summary>
        private string[] splitOutsideQuotes(string text)
        {
            List<string> parts = new List<string>();
            int start = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                if (quote != '\0')
                {
                    if (quote == '"' && text[i] == '\\')
                    {
                        i++;
                    }
                    else if (text[i] == quote)
                    {
                        if (quote == '\'' && i + 1 < text.Length && text[i + 1] == '\'')
                        {
                            i++;
                        }
                        else
                        {
                            quote = '\0';
                        }
                    }
                }
                else if ((text[i] == '\'' || text[i] == '"') && text.Substring(start, i - start).Trim() == string.Empty)
                {
                    quote = text[i];
                }
                else if (text[i] == ',')
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts.ToArray();
        }

        /// <summary>
        /// Like splitKeyedBranch without the key part, and using the quote-aware split. Unlike a
        /// mapping, an empty entry still adds an empty value, which the writer emits as quotes only
        /// without creating a section.
        /// </summary>
        private void splitSeriesBranch(string indicator, YamlNode node, string type)
        {
            string[] values = splitOutsideQuotes(indicator);
            node.SetAsMultiple(type);
            node.Indicators.Add("");
            
                for (int i = 0; i < values.Count(); i++)
                {
                    string start = string.Empty;
                    string end = string.Empty;
                    clearEntry(ref start, ref end, ref values[i]);

                    node.Quotes.Add(getQuoteForEnrty(ref values[i]));
                    node.Values.Add(values[i]);
                    node.Indicators[i] = node.Indicators[i] + start;

                    if (i == values.Count() - 1)
                    {
                        node.Indicators.Add(end);
                    }
                    else
                    {
                        node.Indicators.Add(end + ",");
                    }
                }
            
        }

        /// <summary>
        /// Splits an entry into its leading whitespace (start), its content, and its trailing
        /// whitespace (end): "  x \t" gives start "  ", entry "x" and end " \t". An all-whitespace
        /// entry moves everything into start, and an empty entry leaves all three unchanged.
        /// </summary>
        private void clearEntry(ref string start, ref string end, ref string entry)
        {
            if (entry != string.Empty)
            {
                int startIndex = 0;
                int endIndex = entry.Length - 1;

                startIndex = findStart(entry);

                if (startIndex < entry.Length)
                {
                    endIndex = findEnd(entry);
                    start = entry.Remove(startIndex);
                    end = entry.Remove(0, endIndex + 1);
                    entry = entry.Substring(startIndex, endIndex - startIndex + 1);
                }
                else
                {
                    start = entry;
                    end = string.Empty;
                    entry = string.Empty;
                }    
            }
        }

        /// <summary>
        /// Returns the index of the first character that is neither space nor tab, or the length
        /// when there is none; the caller only passes non-empty text.
        /// </summary>
        private int findStart(string entry)
        {
            int i = 0;
            while (entry[i] == ' ' || entry[i] == '\t')
            {
                i++;
                if (i == entry.Length)
                {
                    break;
                }
            }

            return i;
        }

        /// <summary>
        /// Scans back to the last non-space, non-tab character; it is only called after findStart
        /// found such a character, so the scan stops before the start of the string.
        /// </summary>
        private int findEnd(string entry)
        {
            int i = entry.Length - 1;
            while (entry[i] == ' ' || entry[i] == '\t')
            {
                i--;
            }

            return i;
        }

        /// <summary>
        /// Removes a pair of matching outer quotes from the entry and reports their kind: "'x'"
        /// becomes x with SingleQuote; text without matching quotes is unchanged and returns None.
        /// </summary>
        private QuoteType getQuoteForEnrty(ref string entry)
        {
            if (entry.StartsWith("'") && entry.EndsWith("'"))
            {
                entry = entry.Remove(entry.LastIndexOf("'")).Remove(0, 1);
                return QuoteType.SingleQuote;
            }
            else if (entry.StartsWith("\"") && entry.EndsWith("\""))
            {
                entry = entry.Remove(entry.LastIndexOf("\"")).Remove(0, 1);
                return QuoteType.DoubleQuote;
            }
            
            return QuoteType.None;
        }

        /// <summary>
        /// Splits a key/value line into the part kept in the skeleton (start) and the value. The
        /// split is after the colon of the first ": ", otherwise after the first colon of a line
        /// ending in ":", otherwise nowhere, so the whole line stays as indicator. For "key:
        /// value", start is "key:" and the rest " value"; moving the spaces gives start "key: " and
        /// value "value". The rest of the method picks the value's form from its first character.
        /// </summary>
        private void saveValueForValueIndicator(string indicator, YamlNode node)
        {
            int colonIndex;
            if (indicator.Contains(": "))
            {
                colonIndex = indicator.IndexOf(": ")+1;
            }
            else if (indicator.EndsWith(":"))
            {
                colonIndex = indicator.IndexOf(":") + 1;
            }
            else
            {
                colonIndex = indicator.Length;
            }

            string start = indicator.Substring(0, colonIndex);
            indicator = indicator.Remove(0, colonIndex);

            // Nothing follows the key, so the value is in the child lines or, without children, in
            // the following lines.
            if (indicator == string.Empty)
            {
                saveValueForIndicatorChildren(node);
                return;
            }

            indicator = removeSpacesFromStart(indicator, ref start);
            // With only spaces after the colon the children are handled too; the empty remainder
            // then matches none of the tests below and reaches the plain-value branch with an
            // empty Value, so the line is written as text.
            if (indicator == string.Empty)
            {
                saveValueForIndicatorChildren(node);
            }

            // An anchor or tag before the value moves into the indicator together with its
            // following space, so "key: &a v" gets the indicator "key: &a " and the value v.
            if (indicator.StartsWith("&") || indicator.StartsWith("!"))
            {
                if (indicator.Contains(" "))
                {
                    start = start + indicator.Substring(0, indicator.IndexOf(" ") + 1);
                    indicator = indicator.Remove(0, indicator.IndexOf(" ") + 1);
                    if ((indicator.StartsWith("\"") && indicator.EndsWith("\"")) || (indicator.StartsWith("'") && indicator.EndsWith("'")))
                    {
                        node.Value = indicator;
                        node.Indicator = start;
                        stripQuotes(node, 0);
                        node.SetType("quotedVal");
                    }
                    else
                    {
                        if (indicator.Contains("#"))
                        {
                            // The comment takes the whitespace before "#" with it. For "v  # c",
                            // endIndex starts at 3 and moves back to 1, so the comment is "  # c"
                            // and the value v.
                            int endIndex = indicator.IndexOf("#");
                            while(endIndex > 0 && (indicator[endIndex-1] == ' ' || indicator[endIndex - 1] == '\t'))
                            {
                                endIndex--;
                                if(endIndex == 0)
                                {
                                    break;
                                }
                            }
                            node.SetComment(indicator.Remove(0, endIndex));
                            indicator = indicator.Remove(endIndex);
                            node.Value = indicator;
                            node.Indicator = start;

                            if (indicator.StartsWith("\"") && indicator.EndsWith("\"") || (indicator.StartsWith("'") && indicator.EndsWith("'")))
                            {
                                stripQuotes(node, 0);
                                node.SetType("quotedVal");
                            }
                        }
                        else
                        {
                            node.Value = indicator;
                            node.Indicator = start;
                            node.SetType("normalVal");
                        }
                    }
                }
                else
                {
                    // An anchor or tag with nothing after it, such as "key: &a", takes its value
                    // from the lines below.
                    saveValueForIndicatorChildren(node);
                }
            }
            else if (indicator.StartsWith("*"))
            {
                node.SetType("aliasValue");
            }
            else if (indicator.StartsWith("["))
            {
                // node.Indicator still holds the whole line, so "key: [a, b]" is cut to "key: ["
                // while the text from "[" onwards is split.
                if (!node.Indicator.EndsWith("["))
                {
                    node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf("[") + 1);
                }
                saveValueForSeriesBranch(indicator, node);
            }
            else if (indicator.StartsWith("-"))
            {
                saveValueForNestedSerieCollectionIndicator(indicator, node);
            }
            else if (indicator.StartsWith("{"))
            {
                if (!node.Indicator.EndsWith("{"))
                {
                    node.Indicator = node.Indicator.Remove(node.Indicator.IndexOf("{") + 1);
                }
                saveValueForKeyedBranch(indicator, node);
            }
            else if (indicator.StartsWith("|") || indicator.StartsWith(">"))
            {
                getScalarText(node, "scalar");
            }
            else if (indicator.StartsWith("#"))
            {
                saveValueForIndicatorChildren(node);
            }
            else if ((indicator.StartsWith("'") && !indicator.EndsWith("'")) || (indicator.StartsWith("\"") && !indicator.EndsWith("\"")))
            {
                char mark = indicator[0];
                bool hasBeenFound = false;
                string indStart = start;
                if (searchForEndingQuotMark(node, mark, ref hasBeenFound))
                {
                    // Skips the assignment when the search already set this node, as in the
                    // one-line quote-plus-comment case above.
                    if (!node.Set)
                    {
                        node.Indicator = start;
                        node.Value = indicator.Substring(1, indicator.Length - 1);
                        node.SetQuote(mark.ToString(), true);
                        node.SetType("quotedVal");
                    }
                }
                else
                {
                    throw new Exception("The document is not well formatted. A quotation area is started but not closed.");
                }
                // Restores the key and spacing as the indicator in both cases; the search may have
                // cut this node's indicator to the text up to the colon.
                node.Indicator = start;
            }
            else
            {
                // Plain or fully quoted value: a comment is split off if there is one; otherwise
                // trailing whitespace moves to the line ending and matching outer quotes are
                // removed.
                bool hasComment = containsComment(indicator, out int index);
                if (hasComment)
                {
                    handleComments(node, indicator, index);
                }
                else
                {
                    indicator = removeWhiteSpacesFromEnd(indicator, node);
                    node.Value = indicator;
                    clearNodeValueFromQuotes(node);
                }
                node.Indicator = start;
            }
        }

        /// <summary>
        /// Moves the comment start back over the whitespace before "#", so the comment keeps its
        /// spacing and the value ends at its last visible character: for "v  # c" with index 3, the
        /// comment is "  # c" and the value v. The value then goes through the same quote check as
        /// other plain values.
        /// </summary>
        private void handleComments(YamlNode node, string indicator, int commentIndex)
        {
            while (indicator[commentIndex-1] == ' ' || indicator[commentIndex - 1] == '\t')
            {
                commentIndex--;
                if (commentIndex == 0)
                {
                    break;
                }
            }

            node.SetComment(indicator.Remove(0, commentIndex));
            indicator = indicator.Remove(commentIndex);
            node.Value = indicator;
            clearNodeValueFromQuotes(node);
        }

        /// <summary>
        /// Looks for the line that closes a multi-line quote: first this node and its subtree, then
        /// the following nodes. The shared flag stops every later check once one line has closed
        /// the quote.
        /// </summary>
        private bool searchForEndingQuotMark(YamlNode node, char quotMark,ref bool hasBeenFound)
        {
            checkNodeAndChildrenForQuotMarkEnd(node, quotMark, ref hasBeenFound);
            if(!hasBeenFound)
            {
                checkParrenstChildrenForQuotMarkEnd(node, quotMark, ref hasBeenFound);
            }

            return hasBeenFound;
        }

        /// <summary>
        /// When the node has later siblings, only they and their subtrees are searched; only a node
        /// that is its parent's last child climbs on to the siblings after its parent.
        /// </summary>
        private void checkParrenstChildrenForQuotMarkEnd(YamlNode node, char quotMark, ref bool hasBeenFound)
        {
            if (!hasBeenFound && node.Parent != null)
            {
                if (node.Number < node.Parent.Children.Count - 1)
                {
                    for (int i = node.Number + 1; i < node.Parent.Children.Count(); i++)
                    {
                        checkNodeAndChildrenForQuotMarkEnd(node.Parent.Children[i], quotMark, ref hasBeenFound);
                    }
                }
                else
                {
                    checkParrenstChildrenForQuotMarkEnd(node.Parent, quotMark, ref hasBeenFound);
                }
            }
        }

        /// <summary>
        /// Tests one line and, when needed, its subtree. A line ending with the quote mark closes
        /// the quote: its whole text without the mark becomes its value, its indicator is cleared,
        /// and it gets an ending quote type so the writer emits the closing quote only. A line that
        /// holds the mark and a "#" is treated as a closing quote followed by a comment. Every
        /// other line is searched into its children, and afterwards any line still not Set takes
        /// its trimmed text as its value, so each line passed over becomes its own translatable
        /// line.
        /// </summary>
        private void checkNodeAndChildrenForQuotMarkEnd(YamlNode node, char quotMark, ref bool hasBeenFound)
        {
            if (!hasBeenFound)
            {
                if (node.Indicator.EndsWith(quotMark.ToString()))
                {
                    string indicator = node.Indicator;
                    // Trailing whitespace after the closing mark moves to the line ending, so
                    // Substring can cut off the mark as the final character.
                    indicator = removeWhiteSpacesFromEnd(indicator, node);

                    hasBeenFound = true;
                    node.SetQuote(quotMark.ToString(), false);
                    node.SetType("quotedVal");
                    node.Set = true;
                    node.Indicator = "";
                    node.Value = indicator.Substring(0, indicator.Length - 1);
                }
                else
                {
                    // Counting more than two parts when splitting at the mark requires at least
                    // two marks on a line with a colon, so a single colon cannot make the line
                    // count as a closing quote followed by a comment.
                    if (node.Indicator.Contains(quotMark) &&
                        (!node.Indicator.Contains(":") || (node.Indicator.Contains(":") && node.Indicator.Split(quotMark).Count() > 2)) &&
                        node.Indicator.Contains("#"))
                    {
                        int commentStartIndex = node.Indicator.LastIndexOf(quotMark);
                        if (node.Indicator.Substring(commentStartIndex + 1).TrimStart().StartsWith("#"))
                        {
                            node.SetComment(node.Indicator.Substring(commentStartIndex + 1));
                            node.Indicator = node.Indicator.Remove(commentStartIndex + 1);
                            // When the closing line has a key of its own whose value starts with
                            // the quote, only that value is translatable and the key stays as
                            // indicator.
                            if (node.Indicator.Contains(":") && node.Indicator.IndexOf(":") < node.Indicator.Length-1 &&
                                node.Indicator.Substring(node.Indicator.IndexOf(":") + 1).TrimStart().StartsWith(quotMark.ToString()))
                            {
                                node.Value = node.Indicator.Substring(node.Indicator.IndexOf(":") + 1).TrimStart();
                                node.Indicator = node.Indicator.Substring(0, node.Indicator.IndexOf(":") + 1);
                                node.SetQuote(quotMark.ToString());
                                node.Set = true;
                                node.SetType("quotedVal");
                            }
                            else
                            {
                                node.Value = node.Indicator.Substring(0, node.Indicator.Length - 1);
                                node.Indicator = "";
                                node.SetQuote(quotMark.ToString(), false);
                                node.Set = true;
                                node.SetType("quotedVal");
                            }
                            clearNodeValueFromQuotes(node);
                        }

                        // The flag is set even when no comment follows the last mark; the line
                        // then stays unset and gets its text as value in the step below.
                        hasBeenFound = true;
                    }
                    else
                    {
                        if (node.HasChildren)
                        {
                            foreach (YamlNode child in node.Children)
                            {
                                checkNodeAndChildrenForQuotMarkEnd(child, quotMark, ref hasBeenFound);
                            }
                        }
                    }

                    // Also reached for the starting node itself; the caller overwrites its
                    // indicator and value afterwards.
                    if (!node.Set)
                    {
                        string indicator = node.Indicator;
                        indicator = removeWhiteSpacesFromEnd(indicator, node);
                        node.Indicator = "";
                        node.Value = indicator;
                    }
                }
            }
        }

        /// <summary>
        /// Finds a comment in a value. For a fully double-quoted value, escaped quotes are removed
        /// and the inner text is split at quotes, so a "#" counts only between two quoted parts:
        /// for "a" # "b" the index is 3, just after the first closing quote. Single quotes work the
        /// same way with doubled quotes removed. For any other value, the first "#" anywhere
        /// counts, even one without a space before it.
        /// </summary>
        private bool containsComment(string value, out int commentIndex)
        {
            commentIndex = 0;
            if (value.Contains("#"))
            {
                if (value.StartsWith("\"") && value.EndsWith("\""))
                {
                    value = value.Remove(value.Length - 1, 1).Remove(0, 1);
                    value = value.Replace("\\\"", "");
                    string[] parts = value.Split('"');
                    if(parts.Count() > 1 && parts[1].Contains("#"))
                    {
                        commentIndex = 1 + parts[0].Length + 1;
                        return true;
                    } 
                    else
                    {
                        return false;
                    }
                }
                else if (value.StartsWith("'") && value.EndsWith("'"))
                {
                    value = value.Remove(value.Length - 1, 1).Remove(0, 1);
                    value = value.Replace("''", "");
                    string[] parts = value.Split('\'');
                    if (parts.Count() > 1 && parts[1].Contains("#"))
                    {
                        commentIndex = 1 + parts[0].Length + 1;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    commentIndex = value.IndexOf("#");
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A value wrapped in matching quotes loses them and gets the type quotedVal; any other
        /// value is typed normalVal.
        /// </summary>
        private void clearNodeValueFromQuotes(YamlNode node)
        {
            if ((node.Value.StartsWith("\"") && node.Value.EndsWith("\"")) || (node.Value.StartsWith("'") && node.Value.EndsWith("'")))
            {
                stripQuotes(node, 0);
                node.SetType("quotedVal");
            }
            else
            {
                node.SetType("normalVal");
            }
        }

        /// <summary>
        /// A key whose value is below it: with child lines the key is typed valueInd and each child
        /// is classified as a value; without children the following lines at the same level are
        /// checked.
        /// </summary>
        private void saveValueForIndicatorChildren(YamlNode node)
        {
            if (node.HasChildren)
            {
                node.SetType("valueInd");
                for (int i = 0; i < node.Children.Count(); i++)
                {
                    saveValueForIndicatorChild(node.Children[i]);
                }
            }
            else
            {
                checkSameLvlNodesForValue(node);
            }
        }

        /// <summary>
        /// Classifies one line under a key. Children already Set are skipped. A fully quoted line
        /// with no colon outside its quotes is taken as a value straight away. The other tests
        /// match setNodeValues, except that a line with a colon is handled as a nested key/value
        /// pair and any other text becomes a plain value with an empty indicator.
        /// </summary>
        private void saveValueForIndicatorChild(YamlNode child)
        {
            if(child.Set)
            {
                return;
            }
            
            if ((child.Indicator.StartsWith("\"") && child.Indicator.EndsWith("\"")) ||
                (child.Indicator.StartsWith("'") && child.Indicator.EndsWith("'")))
            {
                if (containsNoColonOutsideQuotes(child.Indicator))
                {
                    child.Value = child.Indicator;
                    child.Indicator = string.Empty;
                    stripQuotes(child,0);
                    child.SetType("quotedVal");
                    return;
                }
            }

            if (child.Indicator.StartsWith("|") || child.Indicator.StartsWith(">"))
            {
                getScalarText(child, "scalar");
            }
            else if (child.Indicator.StartsWith("?"))
            {
                child.SetChildren();
            }
            else if (child.Indicator.StartsWith("["))
            {
                // The full text is copied before the indicator is cut back to "[", because the
                // split needs the entries after it.
                string indicator = child.Indicator;
                if (!child.Indicator.EndsWith("["))
                {
                    child.Indicator = child.Indicator.Remove(child.Indicator.IndexOf("[") + 1);
                }
                saveValueForSeriesBranch(indicator, child);
            }
            else if (child.Indicator.StartsWith("{"))
            {
                string indicator = child.Indicator;
                if (!child.Indicator.EndsWith("{"))
                {
                    child.Indicator = child.Indicator.Remove(child.Indicator.IndexOf("{") + 1);
                }
                saveValueForKeyedBranch(indicator, child);
            }
            else if (child.Indicator.StartsWith("-"))
            {
                saveValueForNestedSerieCollectionIndicator(child.Indicator, child);
            }
            else if (child.Indicator.StartsWith("#"))
            {
                // A comment line under a key gives the parent the type "comment"; the comment line
                // itself is classified later when setNodeValues reaches it.
                child.Parent.SetType("comment");
            }
            else if (child.Indicator.StartsWith("&") || child.Indicator.StartsWith("!"))
            {
                if (child.Indicator.Contains(" "))
                {
                    string indicator = child.Indicator.Remove(0, child.Indicator.IndexOf(" ") + 1);
                    if ((indicator.StartsWith("\"") && indicator.EndsWith("\"")) || (indicator.StartsWith("'") && indicator.EndsWith("'")))
                    {
                        child.Value = indicator;
                        child.Indicator = child.Indicator.Remove(child.Indicator.IndexOf(indicator));
                        stripQuotes(child, 0);
                        child.SetType("quotedVal");
                    }
                    else
                    {
                        if (indicator.Contains("#"))
                        {
                            child.Value = indicator.Remove(indicator.IndexOf("#"));
                            child.SetComment(indicator.Remove(0, indicator.IndexOf("#")-1));
                            child.Indicator = child.Indicator.Remove(child.Indicator.IndexOf(indicator));
                            child.SetType("normalVal");
                        }
                        else
                        {
                            child.Value = indicator;
                            child.Indicator = child.Indicator.Remove(child.Indicator.IndexOf((indicator)));
                            child.SetType("normalVal");
                        }
                    }
                }
                else
                {
                    saveValueForIndicatorChildren(child);
                }
            }
            else if (child.Indicator.StartsWith("*"))
            {
                child.SetType("aliasValue");
            }
            else if (child.Indicator.Contains(":"))
            {
                string indicator = child.Indicator;
                saveValueForValueIndicator(indicator, child);
            }
            else
            {
                // The text before "#" becomes the value, the comment starts one character before
                // the "#", and the indicator is cleared, so the writer emits only indentation,
                // placeholder and comment for this line.
                if (child.Indicator.Contains("#"))
                {
                    child.Value = child.Indicator.Remove(child.Indicator.IndexOf("#"));
                    child.SetComment(child.Indicator.Remove(0, child.Indicator.IndexOf("#") - 1));
                }
                else
                {
                    child.Value = child.Indicator;
                }

                child.Indicator = string.Empty;
                child.SetType("normalVal");
            }
        }

        /// <summary>
        /// Splits at the opening quote character, so the even-numbered parts lie outside quotes:
        /// 'a:b' splits into "", "a:b", "" and returns true, while 'a': 'b' has ": " in part 2 and
        /// returns false.
        /// </summary>
        private bool containsNoColonOutsideQuotes(string indicator)
        {
            if (indicator.Contains(":"))
            {
                char quotMark = indicator[0];
                string[] parts = indicator.Split(quotMark);
                for(int i = 0; i < parts.Count();i++)
                {
                    if(i%2 == 0 && parts[i].Contains(":"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A key with nothing after it and no child lines. Following siblings with empty indicators
        /// are stepped over, and the key and each line passed over get the type emptyLineNext. If
        /// one of those lines has children, they are handled as the value. After that, a run of
        /// following "-" siblings is taken as the key's series, which is allowed at the key's own
        /// indentation, as in "items:" then "- a" and "- b".
        /// </summary>
        private void checkSameLvlNodesForValue(YamlNode node)
        {
            if (node.Parent.Children.Count() - 1 != node.Number)
            {
                while (node.Parent.Children.Count() - 1 != node.Number &&
                    node.Parent.Children[node.Number + 1].Indicator == string.Empty)
                {
                    node.SetType("emptyLineNext");
                    node = (node.Parent.Children[node.Number + 1]);
                    if (node.HasChildren)
                    {
                        saveValueForIndicatorChildren(node);
                        return;
                    }
                }
                if (node.Parent.Children.Count() - 1 != node.Number && node.Parent.Children[node.Number + 1].Indicator.StartsWith("-"))
                {
                    while (node.Parent.Children[node.Number + 1].Indicator.StartsWith("-"))
                    {
                        node = node.Parent.Children[node.Number + 1];
                        saveValueForNestedSerieCollectionIndicator(node.Indicator, node);
                        if (node.Parent.Children.Count() - 1 == node.Number)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Derives the key part of each context id from the indicator, that is the text before its
        /// first colon, cleaned of spaces and a leading operator. "- key: " gives "key". For a flow
        /// collection, each entry also gets an id from the text before its value. With indicators
        /// "a: ", ", b: ", "", the entry ids are "a" and "b"; an entry without a colon gets an
        /// empty id, so ContextIds stays aligned with Values.
        /// </summary>
        private void setContextIds(YamlNode node)
        {
            // The root has indent -1 and holds no text, so it gets no id.
            if (node.Indent != -1)
            {
                if (!node.Multiple)
                {
                    if (Regex.Matches(node.Indicator, ":").Count != 0)
                    {
                        node.SetContextId(node.Indicator.Split(':')[0], false);
                    }
                }
                else
                {
                    if (Regex.Matches(node.Indicator, ":").Count != 0)
                    {
                        node.SetContextId(node.Indicator.Split(':')[0], false);
                    }

                    for(int i = 0; i < node.Values.Count();i++)
                    {
                        if (Regex.Matches(node.Indicators[i], ":").Count != 0)
                        {
                            node.SetContextId(node.Indicators[i].Split(':')[0], true);
                        }
                        else
                        {
                            node.SetContextId(string.Empty, true);
                        }
                    }
                    
                }
            }
            
            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    setContextIds(node.Children[i]);
                }
            }
        }


        /// <summary>
        /// The skeleton and the preview are written to fixed file names in their storage folders;
        /// export later reads the skeleton back from the same name, doc.mrd.
        /// </summary>
        private void createSkeletFileHtmlPrev(YamlNode node, ParagraphBasedImportOptions pbio, ParagraphBasedImportResult ret)
        {
            using (this.skeletAndHtmlWriter = new SkeletAndHtmlWriter(Path.Combine(pbio.SkeletonStorageDir, "doc.mrd"), Path.Combine(pbio.PreviewStorageDir, "doc.htmlp")))
            {
                this.skeletAndHtmlWriter.OpenHtmlTag();
                this.writeNodeValuesToSkeletAndHtmlFile(node, ret);
                this.skeletAndHtmlWriter.CloseHtmlTag();
            }
        }

        /// <summary>
        /// Writes each node once, depth first, and adds one section per translatable value.
        /// IntoSkelet stops lines already written as part of a block scalar from being written
        /// again when the walk reaches them. Empty-line nodes write only their line ending. Nodes
        /// whose value is empty or only spaces are written back as text without a section.
        /// </summary>
        private void writeNodeValuesToSkeletAndHtmlFile(YamlNode node, ParagraphBasedImportResult ret)
        {
            if (node.Indent != -1 && !node.IntoSkelet)
            {
                node.IntoSkelet = true;
                if (!node.WasEmpty)
                {
                    this.skeletAndHtmlWriter.WriteIndentation(node.Indent);
                    string txt = node.Value;
                    txt = removeSpacesFromStart(txt);
                    if (txt != string.Empty)
                    {
                        // A flow collection's Value is the "multiple" placeholder, so it passes
                        // the non-empty test and its entries are handled below.
                        if (!node.Multiple)
                        {
                           switch (node.Type)
                            {
                                // A block scalar becomes one section for all of its lines. With
                                // SeparateSegment and any other option except
                                // SameSegmentWithMmQTag, every line gets its own meta through
                                // addTextToSource. With SameSegmentWithMmQTag, a single meta is
                                // created here and the lines are only appended to the text.
                                case "scalarparent":
                                    SectionText src = new SectionText();
                                    SectionText ews = null;
                                    TranslatableSection sec;
                                    switch (this.config.MultiScalarBlockImportOption)
                                    {
                                        case MultilineScalarBlockImportOption.SeparateSegment:
                                            sec = new TranslatableSection(src, ews, SectionSegmentationMode.SPLIT_ONLY_IN_SEGMENT, SectionSplitJoinMode.InParagraphAllowed);
                                            break;
                                        case MultilineScalarBlockImportOption.SameSegmentWithMmQTag:
                                            sec = new TranslatableSection(src, ews, SectionSegmentationMode.SEG, SectionSplitJoinMode.InParagraphAllowed);
                                            sec.CreateNewMeta(false, src.Length, 0, SectionSegmentationMode.NONSEGMENTABLE, SectionSplitJoinMode.NONSPLITTABLE);
                                            break;
                                        default:
                                            sec = new TranslatableSection(src, ews, SectionSegmentationMode.SPLIT_ONLY_IN_SEGMENT, SectionSplitJoinMode.InParagraphAllowed);
                                            break;
                                    }
                                    // The header line, such as "key: |", is written as it is, with
                                    // its comment; only the lines below it get placeholders.
                                    this.skeletAndHtmlWriter.Write(node.Indicator + node.Comment);
                                    this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);

                                    bool first = true;
                                    if (node.HasChildren)
                                    {
                                        writeScalarChildren(src, ref this.labelId, node.GetQuoteAsString(), node, ref first, sec, false);
                                    }
                                    else
                                    {
                                        writeScalarSameLvlNodes(src, ref this.labelId, node.GetQuoteAsString(), node, ref first, sec);
                                    }
                                    string nodeCID = node.GetContextIdFromParents();
                                    // The context id joins the keys of the ancestors with this
                                    // node's key using ".", or adds "_" and the node's index when
                                    // the node has no key. With ancestors a and b: key c gives
                                    // "a.b.c", a keyless line with index 2 gives "a.b_2", and
                                    // without ancestors the id is just the key or the index.
                                    string contextId = nodeCID != null && nodeCID != string.Empty ? (node.ContextId == string.Empty || node.ContextId == null ? nodeCID + "_" + Convert.ToString(node.Number): nodeCID + "." + node.ContextId): (node.ContextId == string.Empty ||  node.ContextId == null? Convert.ToString(node.Number) :node.ContextId);
                                    // Every meta of the block gets the same context, because the
                                    // lines are parts of one value.
                                    foreach (SectionMeta meta in sec.MetaList)
                                    {
                                        meta.Context = contextId;
                                    }

                                    ret.Sections.Add(sec);
                                    break;
                                // A single value line: one section with one non-segmentable meta
                                // holding the unescaped value.
                                default:
                                    SectionText source = new SectionText();
                                    SectionText sectionEndWs = null;
                                    source.AppendSectionText(this.escapeHelper.UnescapeText(node.Value, node.Quote));
                                    TranslatableSection section = new TranslatableSection(source, sectionEndWs, SectionSegmentationMode.SEG, SectionSplitJoinMode.InParagraphAllowed);
                                    SectionMeta sectionMeta = section.CreateNewMeta(false, source.Length, 0, SectionSegmentationMode.NONSEGMENTABLE, SectionSplitJoinMode.NONSPLITTABLE);
                                    // The closing line of a multi-line quote leaves out the
                                    // opening quote and the opening line leaves out the closing
                                    // one, so for the whole quoted value exactly one pair of
                                    // quotes is written around its placeholders.
                                    if (node.Quote == QuoteType.EndingSingleQuot || node.Quote == QuoteType.EndingDoubleQuote)
                                    {
                                        this.skeletAndHtmlWriter.Write(node.Indicator);
                                    }
                                    else
                                    {
                                        this.skeletAndHtmlWriter.Write(node.Indicator + node.GetQuoteAsString());
                                    }

                                    this.skeletAndHtmlWriter.WriteLabelId(this.labelId);

                                    if(node.Quote == QuoteType.StartingSingleQuot || node.Quote == QuoteType.StartingDoubleQuote)
                                    {
                                        this.skeletAndHtmlWriter.Write(node.Comment);
                                    } 
                                    else
                                    {
                                        this.skeletAndHtmlWriter.Write(node.GetQuoteAsString() + node.Comment);
                                    }

                                   this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);
                                    string nCID = node.GetContextIdFromParents();
                                    string cntxtId = nCID != null && nCID != string.Empty ? (node.ContextId == string.Empty || node.ContextId == null ? nCID + "_" + Convert.ToString(node.Number) : nCID + "." + node.ContextId) : (node.ContextId == string.Empty || node.ContextId == null ? Convert.ToString(node.Number) : node.ContextId);
                                    sectionMeta.Context = cntxtId;
                                    // The number written as placeholder just above is recorded
                                    // before the counter moves on, which is what export's
                                    // PartLabels lookup matches against.
                                    sectionMeta.PartLabels.Add(this.labelId++);
                                    ret.Sections.Add(section);
                                    break;
                            }

                        }
                        else
                        {
                            // A flow collection: the indicator (for example "key: [") first, then
                            // for each entry the text before it, its quotes, and a placeholder
                            // between them.
                            this.skeletAndHtmlWriter.Write(node.Indicator);
                            int index;
                            for (index = 0; index < node.Values.Count; index++)
                            {
                                if(node.Values[index] != string.Empty)
                                {
                                    SectionText source = new SectionText();
                                    SectionText sectionEndWs = null;
                                    source.AppendSectionText(this.escapeHelper.UnescapeText(node.Values[index], node.Quotes[index]));
                                    TranslatableSection section = new TranslatableSection(source, sectionEndWs, SectionSegmentationMode.SEG, SectionSplitJoinMode.InParagraphAllowed);
                                    SectionMeta sectionMeta = section.CreateNewMeta(false, source.Length, 0, SectionSegmentationMode.NONSEGMENTABLE, SectionSplitJoinMode.NONSPLITTABLE);
                                    string nodeCID = node.GetContextIdFromParents();
                                    // Same joining rules as for single values, extended by the
                                    // entry's own key or its index: a root mapping "{a: 1}" with
                                    // no key of its own gives "a", and a series under key k with
                                    // keyless entries gives "k_0", "k_1".
                                    sectionMeta.Context = nodeCID != null && nodeCID != string.Empty ? (node.ContextId == string.Empty || node.ContextId == null ? (node.ContextIds[index] == string.Empty || node.ContextIds[index] == null ? nodeCID + "_" + Convert.ToString(index) : nodeCID + "." + node.ContextIds[index]) : (node.ContextIds[index] == string.Empty || node.ContextIds[index] == null ? nodeCID + "." + node.ContextId + "_" + Convert.ToString(index) : nodeCID + "." + node.ContextId + "." + node.ContextIds[index])) : (node.ContextId == string.Empty || node.ContextId == null ? (node.ContextIds[index] == string.Empty || node.ContextIds[index] == null ? Convert.ToString(index) : node.ContextIds[index]) : (node.ContextIds[index] == string.Empty || node.ContextIds[index] == null ? node.ContextId + "_" + Convert.ToString(index) : node.ContextId + "." + node.ContextIds[index]));
                                    this.skeletAndHtmlWriter.Write(node.Indicators[index] + node.GetQuoteAsString(index));
                                    this.skeletAndHtmlWriter.WriteLabelId(this.labelId);
                                    this.skeletAndHtmlWriter.Write(node.GetQuoteAsString(index));
                                    sectionMeta.PartLabels.Add(this.labelId++);
                                    ret.Sections.Add(section);
                                }
                                else
                                {
                                    // An empty entry gets no section; only its separator text and
                                    // an empty pair of its quotes are written.
                                    this.skeletAndHtmlWriter.Write(node.Indicators[index] + node.GetQuoteAsString(index) + node.GetQuoteAsString(index));
                                }
                            }

                            // Saftey Net in case there is not equal amount of values and indicators
                            for (int i = index; i < node.Indicators.Count; i++)
                            {
                                this.skeletAndHtmlWriter.Write(node.Indicators[i]);
                            }

                            // The closing bracket was cut off before splitting, so it is added
                            // back here; multi-line lines with an empty type get none.
                            if (node.InLineBranchType == "series")
                            {
                                this.skeletAndHtmlWriter.Write("]");
                            } 
                            else if (node.InLineBranchType == "keyed")
                            {
                                this.skeletAndHtmlWriter.Write("}");
                            }
                            this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);
                        }
                    }
                    else
                    {
                        this.skeletAndHtmlWriter.Write(node.Indicator + node.GetQuoteAsString() + node.Value + node.GetQuoteAsString() + node.Comment);
                        this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);
                    }
                }
                else
                {
                    this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);
                }
            }

            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    writeNodeValuesToSkeletAndHtmlFile(node.Children[i], ret);
                }
            }
        }

        /// <summary>
        /// True only for an in-range position holding a plain space character; inline tags and
        /// positions without a character value give false.
        /// </summary>
        private bool spaceIsNext(SectionText text, int index)
        {
            if(index <0 || text.Length <= index)
            {
                return false;
            }

            if(text.Chars[index].ITag != null)
            {
                return false;
            }

            try
            {
                var ch = text.Chars[index].Char.Value;
                return ch.ToString().Equals(" ") ? true : false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }

        }

        /// <summary>
        /// Walks forward from the start or, for any other position text, backward from the end,
        /// past spaces; it returns the first non-space index, or the length, or -1 when every
        /// character is a space.
        /// </summary>
        private int findIndex(SectionText text, string position)
        {
            int i = position == "start" ? 0 : text.Length-1;

            while (spaceIsNext(text, i))
            {
                i = position == "start" ? i + 1 : i - 1;
            }

            return i;
        }

        /// <summary>
        /// Writes the lines of a block scalar that sit below its header. Lines that are not of type
        /// "scalar", such as all-space lines, are copied as they are. Text lines get a placeholder
        /// and their text goes into the shared section. A line counts as not the last one when a
        /// later sibling is a scalar or the caller says so; the closing quote is written only after
        /// the last line.
        /// </summary>
        private void writeScalarChildren(SectionText source, ref int labelId, string quote, YamlNode node, ref bool first, TranslatableSection sec,bool scalarParent)
        {
            foreach (YamlNode scalarChildNode in node.Children)
            {
                bool scalarParentNode = false;
                scalarChildNode.IntoSkelet = true;
                this.skeletAndHtmlWriter.WriteIndentation(scalarChildNode.Indent);
                if (scalarChildNode.Type != "scalar")
                {
                    this.skeletAndHtmlWriter.Write(scalarChildNode.Indicator);
                    this.skeletAndHtmlWriter.WriteEndOfLineCharacters(scalarChildNode.EndOfLineChar);
                }
                else
                {
                    scalarParentNode = scalarParent || notLastScalarNode(node,scalarChildNode.Number);
                    writeScalarChild(source, ref labelId, quote, scalarChildNode, ref first, sec,scalarParentNode);
                }

                if (scalarChildNode.HasChildren)
                {
                    writeScalarChildren(source, ref labelId, quote, scalarChildNode, ref first, sec, scalarParentNode);
                }
            }
        }

        /// <summary>
        /// Writes one block line. On the first line the opening quote is moved from the text into
        /// the skeleton before the placeholder. Every line after the first is preceded by a
        /// structural tag in the source, so three lines give two tags and export's split returns
        /// three strings again. On the last line the final character, the closing quote, is cut off
        /// and written after the placeholder. Each line's label goes into the last meta of the
        /// section.
        /// </summary>
        private void writeScalarChild(SectionText source, ref int labelId, string quote, YamlNode node, ref bool first, TranslatableSection sec, bool scalPar)
        {
            if (first)
            {
                if (quote != string.Empty)
                {
                    node.Indicator = node.Indicator.Substring(quote.Length);
                    this.skeletAndHtmlWriter.Write(quote);
                }

                first = false;
            }

            this.skeletAndHtmlWriter.WriteLabelId(labelId);

            if (source.Length != 0)
            {
                source.AppendStructuralTag(false, false, false, false, false);
            }

            // A line that is not the last one, or that has further scalar lines nested below it,
            // is added as it is, because the closing quote is still to come.
            if (scalPar)
            {
                addTextToSource(source, node.Indicator, sec);
            }
            else if (node.HasChildren && hasScalarChildren(node))
            {
                addTextToSource(source, node.Indicator, sec);
            }
            else
            {
                if(quote != string.Empty)
                {
                    node.Indicator = node.Indicator.Substring(0, node.Indicator.Length - 1);
                }
                addTextToSource(source, node.Indicator, sec);
                this.skeletAndHtmlWriter.Write(quote);
            }

           

            this.skeletAndHtmlWriter.Write(node.Comment);
            this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);

            sec.MetaList.Last().PartLabels.Add(labelId++);
        }

        /// <summary>
        /// Writes the block lines that follow a header at its own level. The header only got a
        /// non-empty value when at least one such line exists, so the sibling after it is in range.
        /// The walk stops at the first line not typed "scalar" or at the last sibling.
        /// </summary>
        private void writeScalarSameLvlNodes(SectionText source, ref int labelId, string quote, YamlNode node, ref bool first, TranslatableSection sec)
        {
            YamlNode nextNode = (node.Parent.Children[node.Number + 1]);
            bool scalar = true;
            bool scalarParent = false;
            while (nextNode.Type == "scalar" && scalar)
            {
                writeScalarSameLvlNode(source, nextNode, quote, ref first, scalarParent, sec);
                if (nextNode.Parent.Children.Count() - 1 < nextNode.Number + 1)
                {
                    scalar = false;
                }
                else
                {
                    nextNode = (nextNode.Parent.Children[nextNode.Number + 1]);
                }
            }
        }

        /// <summary>
        /// Writes one block line found at the header's level. Whether the next sibling is still a
        /// scalar line decides whether this is the last line of the block, which gets the closing
        /// quote, and that result is passed on to the lines nested below it.
        /// </summary>
        private void writeScalarSameLvlNode(SectionText source, YamlNode node, string quote, ref bool first, bool scalarParent, TranslatableSection sec)
        {
            node.IntoSkelet = true;
            this.skeletAndHtmlWriter.WriteIndentation(node.Indent);
            if (first)
            {
                if (quote != string.Empty)
                {
                    node.Indicator = node.Indicator.Substring(quote.Length);
                    this.skeletAndHtmlWriter.Write(quote);
                }
                first = false;
            }

            this.skeletAndHtmlWriter.WriteLabelId(labelId);

            // The check avoids a second structural tag when the nested-line path has just added
            // one.
            if ((source.Length != 0) && !source.Chars.Last().IsStructuralTag)
            {
                source.AppendStructuralTag(false, false, false, false, false);
            }


            if (node.Parent.Children.Count() - 1 >= node.Number + 1 && node.Parent.Children[node.Number + 1].Type == "scalar")
            {
                addTextToSource(source, node.Indicator, sec);
                scalarParent = true;
            }
            else
            {
                scalarParent = false;
                if (node.HasChildren && hasScalarChildren(node))
                {
                    addTextToSource(source, node.Indicator, sec);
                }
                else
                {
                    if (quote != string.Empty)
                    {
                        node.Indicator = node.Indicator.Substring(0, node.Indicator.Length - 1);
                    }
                    addTextToSource(source, node.Indicator, sec);
                    this.skeletAndHtmlWriter.Write(quote);
                }
            }

            this.skeletAndHtmlWriter.Write(node.Comment);
            this.skeletAndHtmlWriter.WriteEndOfLineCharacters(node.EndOfLineChar);

            sec.MetaList.Last().PartLabels.Add(labelId++);
            

            if (node.HasChildren)
            {
                writeScalarChildren(source, ref labelId, quote, node, ref first, sec, scalarParent);
            }
        }

        /// <summary>
        /// With SeparateSegment, or any option other than SameSegmentWithMmQTag, trailing
        /// whitespace is cut from the line and stored as the ending whitespace of a new meta that
        /// reaches the new end of the text. With SameSegmentWithMmQTag the line is appended as it
        /// is and no meta is created.
        /// </summary>
        private void addTextToSource(SectionText source, string text, TranslatableSection sec)
        {
            switch (this.config.MultiScalarBlockImportOption)
            {
                case MultilineScalarBlockImportOption.SeparateSegment:
                default:
                    SectionText ews = new SectionText();
                    text = cutEndingSpaces(text, ews);
                    source.AppendSectionText(this.escapeHelper.UnescapeTextFromDelimiters(text));
                    SectionMeta abc = sec.CreateNewMeta(false, source.Length, 0, SectionSegmentationMode.NONSEGMENTABLE, SectionSplitJoinMode.NONSPLITTABLE);
                    abc.EndingWs = ews;
                    abc.EndingWsCount = ews.Length;
                    break;
                case MultilineScalarBlockImportOption.SameSegmentWithMmQTag:
                    source.AppendSectionText(this.escapeHelper.UnescapeTextFromDelimiters(text));
                    break;
            }
        }

        /// <summary>
        /// TrimEnd removes every trailing whitespace character, and ews gets one space per removed
        /// character: "abc \t" returns "abc" and ews "  ".
        /// </summary>
        private string cutEndingSpaces(string text, SectionText ews)
        {
            string cutText = text.TrimEnd();
            for (int i = 0; i < text.Length - cutText.Length; i++)
            {
                ews.AppendString(" ");
            }

            return cutText;
        }

        /// <summary>
        /// True when a scalar line comes after position index among the node's children, that is
        /// when the line at index is not the last text line at this level.
        /// </summary>
        private bool notLastScalarNode(YamlNode node, int index)
        {
            if (index != node.Children.Count() - 1)
            {
                for (int i = index + 1; i < node.Children.Count(); i++)
                {
                    if (node.Children[i].Type == "scalar")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool hasScalarChildren(YamlNode node)
        {
            for (int i = 0; i < node.Children.Count(); i++)
            {
                if (node.Children[i].Type == "scalar")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the target file from the skeleton: the output encoding is fixed first, because
        /// the escape helper built from its code page is used when the translations are inserted;
        /// then the skeleton is read into the tree, the placeholders are filled, and the lines are
        /// written out.
        /// </summary>
        public override void ExportDocument(List<TranslatableSection> sections, ParagraphBasedDocumentExportInfo docExportInfo, ParagraphBasedConverterConfigBase documentConverterConfigurationBase)
        {
            this.config = documentConverterConfigurationBase as YamlConverterConfig;
            if (this.config == null)
            {
                throw new Exception("Wrong configuration.");
            }

            Encoding encoding = setExportEncoding();
            this.escapeHelper = new EscapeHelper(encoding.CodePage);

            // The skeleton is read as the tree again without classification, so each node's
            // Indicator holds the whole skeleton line after its indentation, placeholders
            // included.
            importFileIntoNodeTree(this.yamlNode, Path.Combine(docExportInfo.SkeletonStorageDir, "doc.mrd"), null);
            writeBackTranslations(this.yamlNode, sections);

            createExportFile(this.yamlNode, docExportInfo, encoding);
        }

        /// <summary>
        /// Fills the placeholders of one line and then of its children. Block scalars are found
        /// again by their headers ("|" or "&gt;", "key: |", "key: - |", "- |") and filled as a
        /// whole. Every other line has each labelId[n] replaced by the target of the first section,
        /// from the current index on, whose first meta lists n. index starts at 0 for every line,
        /// so the lookup does not depend on the order in which earlier lines used sections.
        /// </summary>
        private void writeBackTranslations(YamlNode node, List<TranslatableSection> sections)
        {
            int index = 0;
            if (!node.Set)
            {
                string indcr = node.Indicator;
                if (indcr.StartsWith("---"))
                {
                    indcr = indcr.Substring(3);
                    if (indcr != string.Empty)
                    {
                        indcr = removeSpacesFromStart(indcr);
                        node.SetType("docStart");
                        if (indcr.StartsWith(">") || indcr.StartsWith("|"))
                        {
                            writeBackScalarText(node, sections, ref index);
                        }
                    }
                }
                else if (indcr.StartsWith(">") || indcr.StartsWith("|"))
                {
                    writeBackScalarText(node, sections, ref index);
                }
                else if (indcr.Contains(":") && hasScalarValue(node, new string[] { "|", ">" }, true))
                {
                    getValueIndicatorForScalarBlock(node, indcr, sections, ref index);
                }
                else if (indcr.Contains(":") && hasScalarValue(node, new string[] { "- |", "- >" }, true))
                {
                    getNestedSeriesScalarValue(node, indcr.Remove(0, indcr.IndexOf(":") + 1), sections, ref index);
                }
                else if (hasScalarValue(node, new string[] { "- |", "- >" }, false))
                {
                    getNestedSeriesScalarValue(node, indcr, sections, ref index);
                }
                else
                {
                    string pattern = @"labelId\[(\d+)]";
                    if(Regex.IsMatch(node.Indicator, pattern))
                    {
                        StringBuilder strBuilder = new StringBuilder();

                        MatchCollection matches = Regex.Matches(node.Indicator, pattern);
                        int lastIndex = 0;
                        foreach (Match match in matches)
                        {
                            // Hinzufügen des unveränderten Textes zwischen den Ersetzungen
                            strBuilder.Append(node.Indicator.Substring(lastIndex, match.Index - lastIndex));
                            lastIndex = match.Index + match.Length;
                            // A match reads "labelId[" plus the digits plus "]", so removing the
                            // first 8 characters leaves the number.
                            int labelId = Convert.ToInt32(match.Value.Remove(match.Value.IndexOf("]")).Remove(0,8));
                            TranslatableSection sec = sections[index];
                            // If no section from index on holds the label, the list indexer runs
                            // past the end and throws.
                            while (!sec.MetaList[0].PartLabels.Contains(labelId))
                            {
                                index++;
                                sec = sections[index];
                            }
                            index++;
                            QuoteType quote = QuoteType.None;
                            // When the same quote character sits directly before and after the
                            // placeholder, the target is escaped for that quote style: "key:
                            // 'labelId[3]'" uses single-quote escaping; anything else uses none.
                            if(match.Index > 0 && match.Index+match.Length < node.Indicator.Length)
                            {
                                if(node.Indicator[match.Index-1] == node.Indicator[match.Index + match.Length])
                                {
                                    if (node.Indicator[match.Index - 1] == '\'')
                                    {
                                        quote = QuoteType.SingleQuote;
                                    }
                                    else if (node.Indicator[match.Index - 1] == '\"')
                                    {
                                        quote = QuoteType.DoubleQuote;
                                    }
                                }
                            }
                            strBuilder.Append(getStringFromSectionText(sec.Target,quote));
                        }

                        // Hinzufügen des restlichen Textes nach der letzten Ersetzung
                        if (lastIndex < node.Indicator.Length)
                        {
                            strBuilder.Append(node.Indicator.Substring(lastIndex));
                        }

                        node.Indicator = strBuilder.ToString();
                    }
                    
                }
            }

            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    writeBackTranslations(node.Children[i], sections);
                }
            }
        }

        /// <summary>
        /// Fills one block scalar. The first label met locates its section. The target is split at
        /// structural tags into one string per line, and each line's placeholder is replaced by the
        /// next string in order. The header's lines are its children when it has any, otherwise the
        /// lines that follow it.
        /// </summary>
        private void writeBackScalarText(YamlNode node, List<TranslatableSection> sections, ref int sectionIndex)
        {
            List<string> textList = new List<string>();
            bool first = true;
            int index = 0;
            if (node.HasChildren)
            {
                writeBackScalarTextFromChildren(node, sections, textList, ref first, ref index, ref sectionIndex);
                node.SetType("scalar");  
            }
            else
            {
                writeBackScalarTextFromSameLvlNodes(node, sections, textList, ref first, ref index, ref sectionIndex);
                node.SetType("scalar");  
            }
        }

        private void writeBackScalarTextFromChildren(YamlNode node, List<TranslatableSection> sections, List<string> list, ref bool first, ref int index, ref int sectionIndex)
        {
            for (int i = 0; i < node.Children.Count(); i++)
            {
                node.Children[i].SetType("scalar");
                // Comment and empty lines inside the block hold no placeholder, but lines nested
                // below them are still searched.
                if (node.Children[i].Indicator.StartsWith("#") || node.Children[i].Indicator.Length == 0)
                {
                    if (node.Children[i].HasChildren)
                    {
                        writeBackScalarTextFromChildren(node.Children[i], sections, list, ref first, ref index, ref sectionIndex);
                    }
                }
                else
                {
                    if (node.Children[i].Indicator.Contains("labelId["))
                    {
                        string id = node.Children[i].Indicator.Substring(node.Children[i].Indicator.IndexOf("labelId[") + 8);
                        int labelId = Convert.ToInt32(id.Remove(id.IndexOf("]")));
                        if (first)
                        {
                            TranslatableSection sec = sections[sectionIndex];
                            while (!sec.MetaList[0].PartLabels.Contains(labelId))
                            {
                                sectionIndex++;
                                sec = sections[sectionIndex];
                            }
                            sectionIndex++;
                            list = getStringListFromSectionText(sec.Target);

                            first = false;
                        }
                        // index counts the lines filled so far over the whole block, including
                        // nested lines, so the split strings are used in the order the lines were
                        // written on import.
                        node.Children[i].Indicator = node.Children[i].Indicator.Replace("labelId[" + labelId.ToString() + "]", list[index]);
                        index++;
                    }

                    if (node.Children[i].HasChildren)
                    {
                        writeBackScalarTextFromChildren(node.Children[i], sections, list, ref first, ref index, ref sectionIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Same filling for block lines that follow the header at its level; each line in the run
        /// is expected to contain a placeholder.
        /// </summary>
        private void writeBackScalarTextFromSameLvlNodes(YamlNode node, List<TranslatableSection> sections, List<string> list, ref bool first, ref int index, ref int sectionIndex)
        {
            if (node.Parent.Children.Count() > node.Number + 1)
            {
                YamlNode nextNode = node.Parent.Children[node.Number + 1];
                bool scalar = true;
                while (stillScalar(nextNode) && scalar)
                {
                    nextNode.SetType("scalar");
                    string id = nextNode.Indicator.Substring(nextNode.Indicator.IndexOf("labelId[") + 8);
                    int labelId = Convert.ToInt32(id.Remove(id.IndexOf("]")));
                    if (first)
                    {
                        TranslatableSection sec = sections[sectionIndex];
                        while (!sec.MetaList[0].PartLabels.Contains(labelId))
                        {
                            sectionIndex++;
                            sec = sections[sectionIndex];
                        }
                        sectionIndex++;
                        list = getStringListFromSectionText(sec.Target);
                        first = false;
                    }
                    nextNode.Indicator = nextNode.Indicator.Replace("labelId[" + labelId.ToString() + "]", list[index]);
                    index++;
                    if (nextNode.HasChildren)
                    {
                        writeBackScalarTextFromChildren(nextNode, sections, list, ref first, ref index, ref sectionIndex);
                    }
                    if (nextNode.Parent.Children.Count() - 1 < nextNode.Number + 1)
                    {
                        scalar = false;
                    }
                    else
                    {
                        nextNode = nextNode.Parent.Children[nextNode.Number + 1];
                    }
                }
            }
        }

        /// <summary>
        /// Joins the target's characters, leaving structural tags out, and escapes each one for the
        /// quote style around the placeholder.
        /// </summary>
        private string getStringFromSectionText(SectionText secTarget, QuoteType quote)
        {
            StringBuilder strb = new StringBuilder();
            for (int i = 0; i <= secTarget.Length - 1; i++)
            {
                if (!secTarget.Chars[i].IsStructuralTag)
                {
                    strb.Append(this.escapeHelper.Escape(secTarget.Chars[i], quote));
                }
            }
            return strb.ToString();
        }

        /// <summary>
        /// Splits the target at structural tags into one string per block line; n tags give n + 1
        /// strings, and two tags side by side give an empty string between them.
        /// </summary>
        private List<string> getStringListFromSectionText(SectionText secTarget)
        {
            List<string> list = new List<string>();
            StringBuilder strb = new StringBuilder();
            for (int i = 0; i <= secTarget.Length - 1; i++)
            {
                if (secTarget.Chars[i].IsStructuralTag)
                {
                    list.Add(strb.ToString());
                    strb = new StringBuilder();
                }
                else
                {
                    strb.Append(this.escapeHelper.Escape(secTarget.Chars[i], QuoteType.None, false));
                }
            }

            list.Add(strb.ToString());

            return list;
        }

        /// <summary>
        /// Tells whether a line starts a block scalar: removeColon drops the key part up to the
        /// first colon; a remainder that is empty or only a comment passes the question to the
        /// first meaningful child line; otherwise the remainder must start with one of the first
        /// two operators. "key: |" matches ["|", "&gt;"], and "key: - |" matches ["- |", "- &gt;"]
        /// once its leading space is gone.
        /// </summary>
        private bool hasScalarValue(YamlNode node, string[] checkOperator, bool removeColon)
        {
            string val;
            if (removeColon)
            {
                val = node.Indicator.Remove(0, node.Indicator.IndexOf(":") + 1);
            }
            else
            {
                val = node.Indicator;
            }
            if (val == string.Empty)
            {
                return hasScalarValueInChildren(node, checkOperator);
            }

            val = removeSpacesFromStart(val);
            if (val == string.Empty || val.StartsWith("#"))
            {
                return hasScalarValueInChildren(node, checkOperator);
            }
            else
            {
                return val.StartsWith(checkOperator[0]) || val.StartsWith(checkOperator[1]);
            }
        }

        /// <summary>
        /// Only the first child that is neither empty nor a comment decides; later children are not
        /// looked at.
        /// </summary>
        private bool hasScalarValueInChildren(YamlNode node, string[] checkOperator)
        {
            for (int i = 0; i < node.Children.Count(); i++)
            {
                if (node.Children[i].Indicator != string.Empty && !node.Children[i].Indicator.StartsWith("#"))
                {
                    return node.Children[i].Indicator.StartsWith(checkOperator[0]) || node.Children[i].Indicator.StartsWith(checkOperator[1]);
                }
            }

            return false;
        }

        /// <summary>
        /// A key whose value is a block scalar. When the header is on the key line, the lines after
        /// the key are the block; otherwise the header is on a child line. Passing the key node
        /// itself still works then, because writeBackScalarTextFromChildren steps through the "|"
        /// line into the block lines below it.
        /// </summary>
        private void getValueIndicatorForScalarBlock(YamlNode node, string indicator, List<TranslatableSection> sections, ref int sectionIndex)
        {
            indicator = indicator.Remove(0, indicator.IndexOf(":") + 1);

            if (indicator == string.Empty)
            {
                getValueIndicatorForScalarBlocksChildren(node, sections, ref sectionIndex);
            }
            else
            {
                indicator = removeSpacesFromStart(indicator);
                if (indicator == string.Empty || indicator.StartsWith("#"))
                {
                    getValueIndicatorForScalarBlocksChildren(node, sections, ref sectionIndex);
                }
                else
                {
                    writeBackScalarText(node,sections,ref sectionIndex);
                }
            }
        }

        /// <summary>
        /// Runs the fill on the node for each child that is neither empty nor a comment; lines
        /// already filled no longer hold a placeholder, so a later run finds nothing to replace in
        /// them.
        /// </summary>
        private void getValueIndicatorForScalarBlocksChildren(YamlNode node, List<TranslatableSection> sections, ref int sectionIndex)
        {
            for (int i = 0; i < node.Children.Count(); i++)
            {
                if (node.Children[i].Indicator != string.Empty && !node.Children[i].Indicator.StartsWith("#"))
                {
                    writeBackScalarText(node,sections,ref sectionIndex);
                }
            }
        }

        /// <summary>
        /// A series whose item is a block scalar. With the header on the same line, as in "- |",
        /// the node is filled directly. With "key:" followed by "- |" items, each item's lines
        /// below it are filled.
        /// </summary>
        private void getNestedSeriesScalarValue(YamlNode node, string indicator, List<TranslatableSection> sections, ref int sectionIndex)
        {
            if (indicator == string.Empty)
            {
                for (int i = 0; i < node.Children.Count(); i++)
                {
                    getValueIndicatorForScalarBlocksChildren(node.Children[i],sections,ref sectionIndex);
                }
            }
            else
            {
                indicator = removeSpacesFromStart(indicator);
                if (indicator == string.Empty || indicator.StartsWith("#"))
                {
                    for (int i = 0; i < node.Children.Count(); i++)
                    {
                        getValueIndicatorForScalarBlocksChildren(node.Children[i], sections, ref sectionIndex);
                    }
                }
                else
                {
                    writeBackScalarText(node, sections, ref sectionIndex);
                }
            }
        }

        private void createExportFile(YamlNode yamlNode, ParagraphBasedDocumentExportInfo docExportInfo, Encoding encoding)
        {
            // StreamWriter writes the encoding's preamble at the start of the file, so whether a
            // byte order mark appears depends on the encoding chosen in setExportEncoding.
            using (var strm = this.FileSystem.File.Create(docExportInfo.TargetPath))
            using (var writer = new StreamWriter(strm, encoding))
            {
                writeNodesToExportFile(yamlNode, writer);
            }
        }

        /// <summary>
        /// Chooses the output encoding from the configured code page. UTF-8, UTF-32 in either byte
        /// order and UTF-16 in either byte order are rebuilt with the configured byte-order-mark
        /// setting. Every other code page, single-byte ones included, is replaced by UTF-8.
        /// </summary>
        private Encoding setExportEncoding()
        {
            Encoding encoding = Encoding.GetEncoding(Convert.ToInt32(this.config.OutputEncoding));
            switch (encoding.BodyName)
            {
                case "utf-8":
                    encoding = new UTF8Encoding(this.config.WriteBom);
                    break;
                case "utf-32":
                    encoding = new UTF32Encoding(false, this.config.WriteBom);
                    break;
                case "utf-32BE":
                    encoding = new UTF32Encoding(true, this.config.WriteBom);
                    break;
                case "utf-16":
                    encoding = new UnicodeEncoding(false, this.config.WriteBom);
                    break;
                case "unicodeFFFE":
                    encoding = new UnicodeEncoding(true, this.config.WriteBom);
                    break;
                default:
                    encoding = new UTF8Encoding(this.config.WriteBom);
                    break;
            }

            return encoding;
        }

        /// <summary>
        /// Writes each line back in tree order: one space per indent step, the line text with its
        /// translations filled in, and the stored line ending, which also brings back trailing
        /// whitespace and blank lines. Empty-line nodes write only their ending, and the root
        /// writes nothing.
        /// </summary>
        private void writeNodesToExportFile(YamlNode node, StreamWriter exportFile)
        {
            if (node.Indent != -1)
            {
                if (!node.WasEmpty)
                {
                    for (int j = 1; j <= node.Indent; j++)
                    {
                        exportFile.Write(" ");
                    }

                    exportFile.Write(node.Indicator);
                }
                exportFile.Write(node.EndOfLineChar);
            }
           
            if (node.HasChildren)
            {
                for (int i = 0; i < node.Children.Count; i++)
                {
                    writeNodesToExportFile(node.Children[i], exportFile);
                }
            }
        }

        public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
        {
            return new YamlConverterConfig ();
        }

        public override string ToString()
        {
            return "Yaml filter";
        }

        public override bool IsMyConfiguration(DocumentConverterConfigurationBase configuration)
        {
            return configuration is YamlConverterConfig;
        }

        /// <summary>
        /// One physical line of the file. Children are the lines that are more deeply indented
        /// below it. On import, Indicator keeps the text that stays in the skeleton and Value the
        /// text to translate. Flow collections use the parallel lists Indicators, Values, Quotes
        /// and ContextIds instead.
        /// </summary>
        private class YamlNode
        {
            /// <summary>
            /// Replaced with a new empty list by both constructors' paths, so it is never null;
            /// nodes are only added, in line order.
            /// </summary>
            public List<YamlNode> Children = new List<YamlNode>();
            public YamlNode Parent;
            /// <summary>
            /// Starts as the line text without its leading spaces; classification cuts it down to
            /// the part kept in the skeleton, and export fills the placeholders into it.
            /// </summary>
            public string Indicator { get; set; }
            /// <summary>
            /// Set when the first deeper line is attached, and for the root; the walkers only look
            /// at Children when this is true.
            /// </summary>
            public bool HasChildren { get; set; }
            public string Value { get; set; }
            /// <summary>
            /// Number of leading spaces; -1 for the root only.
            /// </summary>
            public int Indent { get; set; }
            /// <summary>
            /// Type names used by the writers: "scalar" marks a block line that belongs to a
            /// section, and "scalarparent" marks a block header.
            /// </summary>
            public string Type { get; set; }
            public QuoteType Quote { get; set; }
            /// <summary>
            /// Index in the parent's Children; the sibling lookups use Number + 1 to reach the next
            /// line.
            /// </summary>
            public int Number { get; set; }
            /// <summary>
            /// True once a line is classified or taken over by another line; setNodeValues and
            /// saveValueForIndicatorChild skip such lines.
            /// </summary>
            public bool Set { get; set; }
            /// <summary>
            /// Only lines of zero length get this flag; both writers emit just their line ending.
            /// </summary>
            public bool WasEmpty { get; set; }
            public string Comment { get; set; }
            public bool LastNode { get; set; }
            /// <summary>
            /// Set by SetAsMultiple; the skeleton writer then uses the parallel lists instead of
            /// Value.
            /// </summary>
            public bool Multiple { get; set; }
            /// <summary>
            /// Holds one entry more than the number of split entries: the text before each value,
            /// with the separator text after the last value at the end.
            /// </summary>
            public List<string> Indicators { get; set; }
            public List<string> Values { get; set; }
            public List<QuoteType> Quotes { get; set; }
            /// <summary>
            /// "series" or "keyed" when the closing bracket has to be written again; empty for
            /// multi-line lines that keep no bracket.
            /// </summary>
            public string InLineBranchType { get; set; }
            /// <summary>
            /// Marks a line already written to the skeleton, so a block line written with its
            /// header is not written again when the walk reaches it.
            /// </summary>
            public bool IntoSkelet { get; set; }
            public string ContextId { get; set; }
            public List<string> ContextIds { get; set; }
            /// <summary>
            /// The run of line-break characters after the line; trailing whitespace taken off a
            /// value is put in front of it.
            /// </summary>
            public string EndOfLineChar { get; set; }

            /// <summary>
            /// Used only for the root field, which SetAsStartNode sets up before every read.
            /// </summary>
            public YamlNode()
            {

            }
            /// <summary>
            /// A new line starts unclassified and without children; the flow-collection lists stay
            /// null until SetAsMultiple creates them.
            /// </summary>
            public YamlNode(string indicator, int indent, YamlNode parent, int number, string endOfLineChar)
            {
                this.Indicator = indicator;
                this.Indent = indent;
                this.Parent = parent;
                this.Children = new List<YamlNode>();
                this.Number = number;
                this.WasEmpty = false;
                this.Quote = QuoteType.None;
                this.Value = String.Empty;
                this.Comment = String.Empty;
                this.LastNode = true;
                this.Multiple = false;
                this.IntoSkelet = false;
                this.ContextId = string.Empty;
                this.EndOfLineChar = endOfLineChar;
            }

            /// <summary>
            /// Resets the root for a new read. Indent -1 puts every real line below it, and Set
            /// true keeps classification from treating it as a line. The new Children list drops
            /// any earlier tree.
            /// </summary>
            public void SetAsStartNode()
            {
                this.Indicator = "";
                this.Indent = -1;
                this.Parent = null;
                this.HasChildren = true;
                this.Children = new List<YamlNode>();
                this.Number = 0;
                this.Set = true;
                this.WasEmpty = false;
                this.Quote = QuoteType.None;
                this.Comment = string.Empty;
                this.LastNode = true;
                this.Multiple = false;
                this.IntoSkelet = false;
                this.ContextId = string.Empty;
            }

            /// <summary>
            /// Value is set to the text "multiple" so the skeleton writer's non-empty test lets the
            /// node through to its per-entry output; the lists start empty and are filled by the
            /// split methods.
            /// </summary>
            public void SetAsMultiple(string inLineBranchType)
            {
                this.Multiple = true;
                this.Value = "multiple";
                this.Values = new List<string>();
                this.Indicators = new List<string>();
                this.Quotes = new List<QuoteType>();
                this.InLineBranchType = inLineBranchType;
                this.Set = true;
                this.ContextIds = new List<string>();
            }

            /// <summary>
            /// With isStarter null the quote surrounds the whole value; true marks the opening line
            /// of a multi-line quote and false its closing line; any other text clears the quote.
            /// </summary>
            public void SetQuote(string quote, bool? isStarter = null)
            {
                switch (quote)
                {
                    case "'":
                        if (isStarter != null)
                        {
                            this.Quote = (bool)isStarter ? QuoteType.StartingSingleQuot : QuoteType.EndingSingleQuot;
                        }
                        else
                        {
                            this.Quote = QuoteType.SingleQuote;
                        }

                        break;
                    case "\"":
                        if (isStarter != null)
                        {
                            this.Quote = (bool)isStarter ? QuoteType.StartingDoubleQuote : QuoteType.EndingDoubleQuote;
                        }
                        else
                        {
                            this.Quote = QuoteType.DoubleQuote;
                        }
                        break;
                    default:
                        this.Quote = QuoteType.None;
                        break;
                }
            }

            /// <summary>
            /// With the default index the node's own quote is returned, any of its three variants
            /// as the bare character; with an index, only plain single or double quotes of that
            /// entry give a character.
            /// </summary>
            public string GetQuoteAsString(int index = -1)
            {
                if (index == -1)
                {
                    switch (this.Quote)
                    {
                        case QuoteType.SingleQuote:
                            return "'";
                        case QuoteType.StartingSingleQuot:
                            return "'";
                        case QuoteType.EndingSingleQuot:
                            return "'";
                        case QuoteType.DoubleQuote:
                            return "\"";
                        case QuoteType.StartingDoubleQuote:
                            return "\"";
                        case QuoteType.EndingDoubleQuote:
                            return "\"";
                        default:
                            return "";
                    }
                }
                else
                {
                    switch (Quotes[index])
                    {
                        case QuoteType.SingleQuote:
                            return "'";
                        case QuoteType.DoubleQuote:
                            return "\"";
                        default:
                            return "";
                    }
                }
            }

            public void SetType(string type)
            {
                // Setting a type also marks the node as handled, so every typed line is skipped by
                // later classification passes.
                this.Set = true;
                this.Type = type;
            }

            public void SetType(string type, string quote)
            {
                this.Set = true;
                this.Type = type;
                this.SetQuote(quote);
            }

            public void SetComment(string comment)
            {
                this.Comment = comment;
            }

            public void NotLast()
            {
                this.LastNode = false;
            }

            /// <summary>
            /// Affects direct children only; deeper lines and the node itself stay as they are.
            /// </summary>
            public void SetChildren()
            {
                for (int i = 0; i < this.Children.Count(); i++)
                {
                    this.Children[i].Set = true;
                }
            }

            /// <summary>
            /// For flow collections each call appends one id, so calls must follow the order of
            /// Values; an empty or null id is stored as it is, without cleaning.
            /// </summary>
            public void SetContextId(string contextId, bool multiple)
            {
                if (multiple)
                {
                    if (contextId == string.Empty || contextId == null)
                    {
                        this.ContextIds.Add(contextId);
                    }
                    else
                    {
                        this.ContextIds.Add(cleanContextId(contextId));
                    }
                }
                else
                {
                    this.ContextId = contextId == string.Empty || contextId == null ? contextId : cleanContextId(contextId);
                }


            }

            /// <summary>
            /// Trailing spaces go first, so a leading operator is exposed and can be dropped before
            /// the leading spaces: "- key" becomes "key" and ", b" becomes "b".
            /// </summary>
            private string cleanContextId(string contextId)
            {
                contextId = removeSpacesFromEnd(contextId);
                contextId = removeOperators(contextId);
                contextId = removeSpacesFromStart(contextId);

                return contextId;
            }

            /// <summary>
            /// Returns an empty string for text of only spaces; the text must not be empty, which
            /// SetContextId ensures by skipping empty ids.
            /// </summary>
            private string removeSpacesFromEnd(string text)
            {
                int index = text.Length - 1;

                while (text[index] == ' ')
                {
                    if (index == 0)
                    {
                        index--;
                        break;
                    }
                    index--;
                }

                if (index < text.Length - 1)
                {
                    text = text.Remove(index + 1);
                }

                return text;
            }

            /// <summary>
            /// Drops one leading "{", "," or "-", the characters that start entries and items in
            /// the text before a key.
            /// </summary>
            private string removeOperators(string text)
            {
                if (text.StartsWith("{") || text.StartsWith(",") || text.StartsWith("-"))
                {
                    text = text.Remove(0, 1);
                }

                return text;
            }

            /// <summary>
            /// Requires non-empty text; an all-space text becomes empty.
            /// </summary>
            private string removeSpacesFromStart(string text)
            {
                int index = 0;

                while (text[index] == ' ')
                {
                    index++;
                    if (text.Length == index)
                    {
                        break;
                    }
                }

                text = text.Remove(0, index);

                return text;
            }

            /// <summary>
            /// Builds the path of keys above this node, outermost first, joined with "." and
            /// leaving out this node, the root and ancestors without an id: for a line under "b:"
            /// under "a:" it returns "a.b".
            /// </summary>
            public string GetContextIdFromParents()
            {
                string contextId = string.Empty;
                if (this.Parent != null)
                {
                    YamlNode parent = this.Parent;
                    while (parent.Parent != null)
                    {
                        if (parent.ContextId != string.Empty && parent.ContextId != null)
                        {
                            contextId = contextId == string.Empty ? parent.ContextId : parent.ContextId + "." + contextId;
                        }
                        parent = parent.Parent;
                    }
                }

                return contextId;
            }
        }
    }
}
