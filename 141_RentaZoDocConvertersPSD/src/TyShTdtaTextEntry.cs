/*
 * Edits text whose paragraph lengths are kept as a bracketed list in a /RunLengthArray node and
 * whose paragraph entries are children of a /RunArray node, both under the second child of the
 * text node's grandparent. Text bytes go through Txt2TextEntry's escape and decode helpers.
 * SetFullText rewrites entries, lengths and text together, while SaveParagraphText followed by
 * AssembleTextFromParagraphs rewrites only lengths and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    class TyShTdtaTextEntry : ITextEntry
    {
        private List<string> paragraphTexts = new List<string>();

        private readonly TdtaNode textNode;
        private readonly TdtaNode paragraphRunNode;

        /// <summary>
        /// Stored text including terminators; compared with rebuilt text so unchanged text is not
        /// re-encoded.
        /// </summary>
        private String myText;

        public String Text
        {
            get { return myText; }
            set { myText = value; }
        }

        public String BaseText { get; set; }

        public String ConvertToBaseFormat(String t)
        {
            return t.Remove(t.Length - 1);
        }

        public String ConvertToMyFormat(String t)
        {
            return t + "\r";
        }

        public TyShTdtaTextEntry(TdtaNode textNode, Layer layer)
        {
            this.textNode = textNode;
            myText = Txt2TextEntry.UnescapeAndDecodeTextBytes(textNode.ByteValues);
            this.BaseText = ConvertToBaseFormat(this.Text);
            this.OwnerLayer = layer;
            this.paragraphTexts = this.SplitTextByParagraphs();
            // This node must contain both /RunArray and /RunLengthArray children.
            TdtaNode paragraphRootNode = textNode.Parent.Parent.Children[1];
            this.paragraphRunNode = paragraphRootNode;
        }

        /// <summary>
        /// The last /RunArray entry is cloned or removed until there is one entry per
        /// carriage-return-separated piece.
        /// </summary>
        public void SetFullText(String t)
        {
            TdtaNode paragraphRunArrayNode = paragraphRunNode.GetChildByUniqueName("/RunArray");
            TdtaNode paragraphRunLengthArrayNode = paragraphRunNode.GetChildByUniqueName("/RunLengthArray");

            string newText = t;
            this.BaseText = newText;
            this.paragraphTexts = this.SplitTextByParagraphs();
            List<string> paragraphs = newText.Split('\r').ToList();
            if (paragraphs.Count != paragraphRunArrayNode.Children.Count)
            {
                int diff = paragraphs.Count - paragraphRunArrayNode.Children.Count;
                if (diff > 0)
                {
                    for (int i = 0; i < diff; i++)
                    {
                        this.appendParagraph();
                    }
                }
                else
                {
                    diff *= -1;
                    for (int i = 0; i < diff; i++)
                    {
                        this.removeLastParagraph();
                    }
                }
            }

            // Terminators are added as in Txt2TextEntry.SetFullText and lengths are written as a
            // space-separated list in brackets: "A\rBC" gives "A\rBC\r" and "[ 2 3]".
            StringBuilder sb = new StringBuilder();
            StringBuilder parLengthsSB = new StringBuilder("[");
            for (int i = 0; i < paragraphRunArrayNode.Children.Count; i++)
            {
                int length = paragraphs[i].Length;
                sb.Append(paragraphs[i]);
                char lastChar = sb.Length > 0 ? sb[sb.Length - 1] : '\r';
                if (!char.IsControl(lastChar) || lastChar == '\r')
                {
                    sb.Append('\r');
                    length++;
                }
                parLengthsSB.Append(" " + length.ToString());
            }
            parLengthsSB.Append("]");
            string parLengths = parLengthsSB.ToString();
            string newTextWithParagraphs = sb.ToString();
            paragraphRunLengthArrayNode.Value = parLengths;
            // The length list is always rewritten; the text node only when the text differs.
            if (this.Text != newTextWithParagraphs)
            {
                byte[] bytedText = Txt2TextEntry.EscapeAndCodeText(newTextWithParagraphs);
                this.textNode.ByteValues = bytedText;
                this.Text = newTextWithParagraphs;

            }

        }

        public void SaveParagraphText(String s, int i)
        {
            paragraphTexts[i] = s;
        }

        public Layer OwnerLayer { get; set; }

        /// <summary>
        /// Every cached paragraph gets a terminator and a length of its text length plus one:
        /// ["Hi",""] gives "Hi\r\r" and "[ 3 1]". /RunArray entries are not added or removed on
        /// this path.
        /// </summary>
        public void AssembleTextFromParagraphs()
        {
            StringBuilder sb = new StringBuilder();
            TdtaNode paragraphRunLengthArrayNode = paragraphRunNode.GetChildByUniqueName("/RunLengthArray");
            StringBuilder parLenghtsNodeValue = new StringBuilder("[");
            for (int i = 0; i < this.paragraphTexts.Count; i++)
            {
                sb.Append(this.paragraphTexts[i]);
                sb.Append('\r');
                parLenghtsNodeValue.Append(" " + (this.paragraphTexts[i].Length + 1).ToString());
            }
            parLenghtsNodeValue.Append("]");
            string parLengths = parLenghtsNodeValue.ToString();
            paragraphRunLengthArrayNode.Value = parLengths;

            byte[] bytedText = Txt2TextEntry.EscapeAndCodeText(sb.ToString());
            this.textNode.ByteValues = bytedText;
            this.Text = sb.ToString();
        }

        public List<string> SplitTextByParagraphs()
        {
            return this.BaseText.Split('\r', (char)3).ToList();
        }

        public List<string> GetParagraphTexts()
        {
            return new List<string>(paragraphTexts);
        }

        private void removeLastParagraph()
        {
            TdtaNode paragraphRunArrayNode = paragraphRunNode.GetChildByUniqueName("/RunArray");
            paragraphRunArrayNode.Children.Last().Remove();
        }

        /// <summary>
        /// The new entry copies the last one, so it reuses that paragraph's attributes.
        /// </summary>
        private void appendParagraph()
        {
            TdtaNode paragraphRunArrayNode = paragraphRunNode.GetChildByUniqueName("/RunArray");
            paragraphRunArrayNode.Children.Add(paragraphRunArrayNode.Children.Last().CloneNode());
        }
    }
}
