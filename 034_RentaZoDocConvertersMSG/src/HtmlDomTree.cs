/*
 * Parses an HTML email body into a node tree under the base class's root while building a
 * plain-text rendering in the message buffer. The constructor writes the source into a memory
 * stream, reads the first token with RentaZoXmlReader, and passes control to buildDomTree.
 * buildDomTree recurses once for each opening tag that has a closing tag, and returns after
 * consuming that close. The fields index, lineIndexInSource and textNodeCount are shared by all
 * recursion levels. index is the character offset of the next token in the source, so node
 * BeginningIndex and EndingIndex values are inclusive offsets into the raw HTML.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// Html tree for the html format emails. It is build from the source email message.
    /// </summary>
    internal class HtmlDomTree : EmailDomTreeBase
    {
        #region Private fields
        /// <summary>
        /// The index of the next piece of text (tag or simple text) in the complete text which should be added to the tree.
        /// </summary>
        int index = 0;
        /// <summary>
        /// The index of the next line which should be added as parent to the tree.
        /// </summary>
        int lineIndexInSource = 0;

        /// <summary>
        /// Running counter shared by TextNode and RnNode names, so generated names such as
        /// "TextNode3" stay distinct across the whole tree; it counts both kinds of node, not text
        /// nodes alone.
        /// </summary>
        int textNodeCount = 0;
        #endregion Private fields

        #region Public properties
        /// <summary>
        /// The string representation of the message.
        /// </summary>
        public string Message
        {
            get
            {
                // The rendering holds text tokens and decoded entities, plus line breaks for br
                // and for closing p or div elements that contain text; anything gathered before
                // the body tag is discarded.
                return message.ToString();
            }
        }
        /// <summary>
        /// Substrings that mark a tag as starting a new hierarchical level when one of its
        /// attribute values contains them; see isHierarchicalTag.
        /// </summary>
        private List<string> newHierarchicalStartingValues = new List<string>() { "border-left" };
        #endregion Public properties
        /// <summary>
        /// Internal buffer for Message property.
        /// </summary>
        StringBuilder message { get; set; } = new StringBuilder();

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="source">The source string representing a mail message.</param>
        public HtmlDomTree(string source) : base(source)
        {
            // The tree and Message are complete once the constructor returns; malformed or
            // unsupported input throws from here.
            createHtmlDomFromString(source);
        }

        #region Overridden public properties
        /// <summary>
        /// Returns the type of the tree.
        /// </summary>
        public override DomTreeType TreeType
        {
            get { return DomTreeType.Html; }
        }
        #endregion Overridden public properties

        #region Private methods
        /// <summary>
        /// Creates the dom tree starting from the given source.
        /// </summary>
        /// <param name="source">The source from which the dom tree englobes the whole structure of a parsed xml file.</param>
        private void createHtmlDomFromString(string source)
        {
            using (MemoryStream ms = new MemoryStream())
            using (StreamWriter sw = new StreamWriter(ms))
            {
                sw.Write(source);
                // Flushing and rewinding are both needed so the reader sees all the written text
                // from its first character; without them it would read nothing.
                sw.Flush();
                ms.Position = 0;

                using (StreamReader sr = new StreamReader(ms))
                {
                    RentaZoXmlReader mxr = new RentaZoXmlReader(sr, null, true)
                    {
                        TreatScriptTagsAsHtml = true
                    };

                    // The first Read positions the reader on the first token; buildDomTree always
                    // expects the current token to be one it has not yet consumed.
                    mxr.Read();
                    // The root's name is never closed by a tag, so this call runs until the reader
                    // reaches EOF.
                    buildDomTree(mxr, this.RootNode as IEmailDomNode);
                }
            }
        }

        /// <summary>
        /// Consumes tokens into currentNode's children until the reader stands on a Close tag with
        /// currentNode's name and state, or at EOF. Each branch adds a node, advances index by the
        /// token's raw length, and reads the next token. Opening tags recurse, so on return the
        /// reader has already moved past their closing tag. After the loop, a non-root node takes
        /// its closing tag into its EndingIndex, and the closing tag is consumed.
        /// </summary>
        private void buildDomTree(RentaZoXmlReader mxr, IEmailDomNode currentNode)
        {
            while (!mxr.EOF && (mxr.Tag?.Name != currentNode.Name || mxr.Tag?.Type != RentaZoXmlITagType.Close || mxr.State != currentNode.State))
            {
                // Tokens in the scdata state become leaf TagNodes named by their full raw text;
                // nothing is appended to message, so they stay out of the plain-text rendering.
                if (mxr.State == RentaZoXmlReaderStates.scdata)
                {
                    // Children of a node flagged as starting a new level sit one level deeper, for
                    // example depth 2 becomes 3; otherwise they share the parent's depth. The same
                    // rule is repeated in each leaf branch below.
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    TagNode tag = new TagNode()
                    {
                        BeginningIndex = index,
                        EndingIndex = index + mxr.FullValue.Length - 1,
                        Name = mxr.FullValue,
                        ParentNode = currentNode,
                        State = mxr.State,
                        ContentType = ContentType.OtherLeaf,
                        HierarchicalDepth = hierarchicalDepth
                    };
                    currentNode.DescendantNodes.Add(tag);
                    index += mxr.FullValue.Length;
                    mxr.Read();
                    continue;
                }

                // hr, meta, link and wbr have no closing tag, so they become leaves; recursing
                // into them would wait for a close that never comes.
                if (mxr.State == RentaZoXmlReaderStates.stag && (mxr.Tag.Name.ToLowerInvariant() == "hr" || mxr.Tag.Name.ToLowerInvariant() == "meta" || mxr.Tag.Name.ToLowerInvariant() == "link" || mxr.Tag.Name.ToLowerInvariant() == "wbr"))
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    TagNode tag = new TagNode
                    {
                        BeginningIndex = index,
                        EndingIndex = index + mxr.FullValue.Length - 1,
                        Name = mxr.Tag.Name,
                        ParentNode = currentNode,
                        State = mxr.State,
                        ContentType = ContentType.OtherLeaf,
                        HierarchicalDepth = hierarchicalDepth
                    };
                    currentNode.DescendantNodes.Add(tag);
                    index += mxr.FullValue.Length;
                    mxr.Read();
                    continue;
                }

                // img and col are handled as leaves in the same way; a token whose full value is
                // only "\r\n" is excluded here and falls through to the later branches.
                if (mxr.State == RentaZoXmlReaderStates.stag && (mxr.Tag.Name.ToLowerInvariant() == "img" || mxr.Tag.Name.ToLowerInvariant() == "col") && mxr.FullValue != "\r\n")
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    TagNode tag = new TagNode
                    {
                        BeginningIndex = index,
                        EndingIndex = index + mxr.FullValue.Length - 1,
                        Name = mxr.Tag.Name,
                        ParentNode = currentNode,
                        State = mxr.State,
                        ContentType = ContentType.OtherLeaf,
                        HierarchicalDepth = hierarchicalDepth
                    };
                    currentNode.DescendantNodes.Add(tag);
                    index += mxr.FullValue.Length;
                    mxr.Read();
                    continue;
                }

                // A br also appends a line break to message and advances lineIndexInSource, so
                // later text nodes carry the line number they occupy in Message.
                if (mxr.State == RentaZoXmlReaderStates.stag && mxr.Tag.Name.ToLowerInvariant() == "br")
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    LineBreakNode tag = new LineBreakNode
                    {
                        LineIndexInSource = this.lineIndexInSource,
                        Value = "\r\n",
                        BeginningIndex = index,
                        EndingIndex = index + mxr.FullValue.Length - 1,
                        Name = mxr.Tag.Name,
                        ParentNode = currentNode,
                        State = mxr.State,
                        ContentType = ContentType.OtherLeaf,
                        HierarchicalDepth = hierarchicalDepth
                    };

                    currentNode.DescendantNodes.Add(tag);
                    lineIndexInSource++;
                    message.AppendLine();
                    index += mxr.FullValue.Length;
                    mxr.Read();
                    continue;
                }

                // Comments are kept as leaves named by their raw text and are not added to
                // message.
                if (mxr.State == RentaZoXmlReaderStates.scomment)
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    TagNode tag = new TagNode
                    {
                        BeginningIndex = index,
                        EndingIndex = index + mxr.FullValue.Length - 1,
                        Name = mxr.FullValue,
                        ParentNode = currentNode,
                        State = mxr.State,
                        ContentType = ContentType.OtherLeaf,
                        HierarchicalDepth = hierarchicalDepth
                    };
                    currentNode.DescendantNodes.Add(tag);
                    index += mxr.FullValue.Length;
                    mxr.Read();
                    continue;
                }

                // Any other opening tag becomes a container node whose children are filled in by
                // the recursive call.
                if (mxr.State == RentaZoXmlReaderStates.stag)
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    TagNode tag = new TagNode
                    {
                        BeginningIndex = index,
                        Name = mxr.Tag.Name,
                        ParentNode = currentNode,
                        State = mxr.State,
                        HierarchicalDepth = hierarchicalDepth,
                        isStartingNewHierarchiaLevel = isHierarchicalTag(mxr.Tag)
                    };

                    // Clearing at body drops head text, such as a title, from Message, although
                    // the nodes built before body stay in the tree.
                    if (tag.Name.ToLowerInvariant() == "body")
                    {
                        this.message.Clear();
                    }

                    currentNode.DescendantNodes.Add(tag);
                    index += mxr.FullValue.Length;
                    // The type is taken before reading on, since the reader's tag then belongs to
                    // the token that follows.
                    RentaZoXmlITagType tagType = mxr.Tag.Type;
                    mxr.Read();

                    // Self-closing tags and base have no matching closing tag to wait for, so
                    // recursing into them would swallow the rest of the document; they end here.
                    if (tagType != RentaZoXmlITagType.OpenClose && tag.Name.ToLowerInvariant() != "base")
                    {
                        // Control returns only after the matching close has been consumed, so the
                        // loop continues with the next sibling token.
                        buildDomTree(mxr, tag as IEmailDomNode);
                    }
                    else
                    {
                        // index has already moved past the tag, hence the -1; for example "<base
                        // href=x>" at index 10 has length 13, so index becomes 23 and EndingIndex
                        // is 22.
                        tag.EndingIndex = index - 1;
                    }

                    continue;
                }

                if (mxr.State == RentaZoXmlReaderStates.sbase)
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    // Splitting on "\r\n" yields one more piece than there are breaks; for example
                    // "a\r\nb" gives ["a","b"] and produces TextNode "a", an RnNode and TextNode
                    // "b", while index advances by 1+2+1=4, the full token length.
                    string[] texts = mxr.FullValue.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    if (texts.Length == 1)
                    {
                        TextNode tag = new TextNode
                        {
                            BeginningIndex = index,
                            EndingIndex = index + mxr.FullValue.Length - 1,
                            LineIndexInSource = this.lineIndexInSource,
                            ParentNode = currentNode,
                            State = mxr.State,
                            Value = mxr.FullValue,
                            Name = String.Format("TextNode{0}", textNodeCount++),
                            HierarchicalDepth = hierarchicalDepth
                        };

                        currentNode.DescendantNodes.Add(tag);
                        index += mxr.FullValue.Length;
                        // Only the text is appended; breaks inside a text token are not added to
                        // message and do not advance lineIndexInSource.
                        message.Append(mxr.FullValue);
                    }
                    else
                    {
                        for (int i = 0; i < texts.Length; i++)
                        {
                            // Empty pieces come from leading, trailing or consecutive breaks; they
                            // get no TextNode, but the break after them still produces an RnNode
                            // and advances index.
                            if (texts[i] != String.Empty)
                            {
                                TextNode tag = new TextNode
                                {
                                    BeginningIndex = index,
                                    EndingIndex = index + texts[i].Length - 1,
                                    LineIndexInSource = this.lineIndexInSource,
                                    ParentNode = currentNode,
                                    State = mxr.State,
                                    Value = texts[i],
                                    Name = String.Format("TextNode{0}", textNodeCount++)
                                };

                                currentNode.DescendantNodes.Add(tag);
                                message.Append(texts[i]);
                                index += texts[i].Length;
                            }

                            // Each piece except the last is followed by a break, so n pieces give
                            // n-1 RnNodes, one for each "\r\n" in the token.
                            if (i < texts.Length - 1)
                            {
                                RnNode rn = new RnNode
                                {
                                    ContentType = ContentType.OtherLeaf,
                                    BeginningIndex = index + texts[i].Length,
                                    EndingIndex = index + texts[i].Length + 2 - 1,
                                    ParentNode = currentNode,
                                    State = mxr.State,
                                    Name = String.Format("\\r\\n Node{0}", textNodeCount++)
                                };

                                currentNode.DescendantNodes.Add(rn);
                                index += "\r\n".Length;
                            }
                        }
                    }

                    mxr.Read();
                    continue;
                }

                if (mxr.State == RentaZoXmlReaderStates.sentity)
                {
                    int hierarchicalDepth = currentNode.isStartingNewHierarchiaLevel ? currentNode.HierarchicalDepth + 1 : currentNode.HierarchicalDepth;
                    TextNode tag = new TextNode
                    {
                        BeginningIndex = index,
                        EndingIndex = index + mxr.FullValue.Length - 1,
                        LineIndexInSource = this.lineIndexInSource,
                        ParentNode = currentNode,
                        State = mxr.State,
                        Name = String.Format("TextNode{0}", textNodeCount++),
                        HierarchicalDepth = hierarchicalDepth
                    };

                    // Common named and numeric entities map directly to their character; any other
                    // entity goes through WebUtility.HtmlDecode. The decoded value is what appears
                    // in message.
                    switch (mxr.FullValue)
                    {
                        case "&nbsp;":
                            tag.Value = " ";
                            break;
                        case "&lt;":
                        case "&#60;":
                            tag.Value = "<";
                            break;
                        case "&gt;":
                        case "&#62;":
                            tag.Value = ">";
                            break;
                        case "&amp;":
                        case "&#38;":
                            tag.Value = "&";
                            break;
                        case "&quot;":
                        case "&#34;":
                            tag.Value = "\"";
                            break;
                        case "&apos;":
                        case "&#39;":
                            tag.Value = "'";
                            break;
                        default:
                            tag.Value = WebUtility.HtmlDecode(mxr.FullValue);
                            break;
                    }

                    message.Append(tag.Value);
                    currentNode.DescendantNodes.Add(tag);
                    // index advances by the raw entity width (for example 6 for "&nbsp;"), not by
                    // the decoded width, so node positions stay aligned with the source.
                    index += mxr.FullValue.Length;
                    mxr.Read();
                    continue;
                }

                // Any reader state not handled above aborts the whole parse.
                throw new NotImplementedException("Unknown tag!");
            }

            // Reaching EOF at the root is the normal end; the root's EndingIndex is not set.
            if (mxr.EOF && currentNode.Name == "root")
            {
                return;
            }

            // The reader now stands on the closing tag, so the span includes it; for example "<p>"
            // at 0 followed by "hi" leaves index at 5, and "</p>" of length 4 gives EndingIndex 8.
            currentNode.EndingIndex = index + mxr.FullValue.Length - 1;

            // The loop stops on a matching name unless it hit EOF, so this rejects a non-root
            // element that was still open at the end of input.
            if (currentNode.Name != mxr.Tag.Name)
            {
                throw new ArgumentException("The given html is not valid!");
            }

            List<TextNode> l = currentNode.DescendantTextNodes();
            // A closing p or div with text below it ends a line in message and in
            // lineIndexInSource; an empty one adds no line.
            if (mxr.State == RentaZoXmlReaderStates.stag)
            {
                if ((mxr.Tag.Name.ToLowerInvariant() == "p" || mxr.Tag.Name.ToLowerInvariant() == "div") && currentNode.DescendantTextNodes().Count > 0)
                {
                    message.AppendLine();
                    lineIndexInSource++;
                }
            }

            // Consuming the closing tag lets the caller's loop resume at the next sibling.
            index += mxr.FullValue.Length;
            mxr.Read();
        }

        private bool isStartingNewHierarchicalLevel(IEmailDomNode node) => node.isStartingNewHierarchiaLevel;

        /// <summary>
        /// Returns true as soon as an attribute value contains a starting value such as
        /// "border-left". The scan stops with false at the first attribute whose value is null,
        /// even if a later attribute would match.
        /// </summary>
        private bool isHierarchicalTag(RentaZoXmlITag tag)
        {
            foreach (var attribute in tag.Attributes)
            {
                if (attribute.Value == null)
                {
                    return false;
                }

                var a = newHierarchicalStartingValues.FirstOrDefault(startingValue => attribute.Value.Contains(startingValue));

                if (a != null)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Private methods
    }
}
