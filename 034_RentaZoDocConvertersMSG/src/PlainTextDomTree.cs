using RentaZo.DocConverterFramework.Sdk;
using System.Collections.Generic;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// Plaintext dom tree for the plaintext format emails. It is build from the source email message. 
    /// </summary>
    internal class PlainTextDomTree : EmailDomTreeBase
    {
        /// <summary>
        /// Lines of the source text.
        /// </summary>
        public string[] SourceTextLines { get; private set; }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="source">The email message to build the dom tree from.</param>
        public PlainTextDomTree(string source) : base(source)
        {
            // One text node per source line; positions assume every line ends with a two-character
            // CRLF.
            this.SourceTextLines = source.SplitToArrayOfLines();
            int beginningIndex = 0;
            for (int i = 0; i < this.SourceTextLines.Length; i++)
            {
                string line = this.SourceTextLines[i];
                this.RootNode.DescendantNodes.Add(new TextNode
                {
                    ParentNode = RootNode,
                    State = RentaZo.Common.RentaZoXmlReaderStates.sbase,
                    BeginningIndex = beginningIndex,
                    EndingIndex = beginningIndex + line.Length + 2 - 1,
                    Name = string.Format("TextNode{0}", i),
                    Value = line,
                    LineIndexInSource = i
                });
                beginningIndex += line.Length + 2;
            }
        }

        /// <summary>
        /// Wraps existing text nodes and keeps their positions and line indices; Orig links back to
        /// the source node for later mapping.
        /// </summary>
        public PlainTextDomTree(List<TextNode> textNodes, string source) : base(source)
        {
            for (int i = 0; i < textNodes.Count; i++)
            {
                TextNode textNode = textNodes[i];
                this.RootNode.DescendantNodes.Add(new HtmlTextNode
                {
                    Orig = textNode,
                    ParentNode = RootNode,
                    State = textNode.State,
                    BeginningIndex = textNode.BeginningIndex,
                    EndingIndex = textNode.EndingIndex,
                    Name = string.Format("TextNode{0}", i),
                    Value = textNode.Value,
                    LineIndexInSource = textNode.LineIndexInSource

                }); ;
            }
        }

        #region Overridden public properties
        /// <summary>
        /// Returns the type of the tree.
        /// </summary>
        public override DomTreeType TreeType
        {
            get { return DomTreeType.PlainText; }
        }
        #endregion Overridden public properties
    }
}
