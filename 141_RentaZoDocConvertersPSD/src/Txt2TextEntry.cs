/*
 * Keeps a layer's text in sync with its text node tree. The constructor decodes the text node's
 * escaped UTF-16 big-endian bytes, wraps each paragraph run node in a Txt2Paragraph whose Length
 * is mirrored into the node, and caches one string per paragraph. Edits go either through
 * SaveParagraphText and then AssembleTextFromParagraphs, or through SetFullText, which also adds
 * or removes paragraph run nodes; both re-encode the text into the node. Style runs are collected
 * per paragraph by AddStyleData and merged with the original runs by AssembleStyles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    public class Txt2TextEntry : ITextEntry
    {
        /// <summary>
        /// Per-paragraph strings without terminators; AssembleTextFromParagraphs indexes Paragraphs
        /// with this list's positions, so it must not hold more entries than Paragraphs.
        /// </summary>
        private List<string> paragraphTexts = new List<string>();

        public List<Txt2Paragraph> Paragraphs;
        public List<Txt2Style> Styles;

        public Txt2Version Version;
        public Layer layer;
        public TdtaNode TextNode;
        private string myText;

        public Txt2StyleContainer StyleContainer;

        public Txt2TextEntry(Txt2Version version, TdtaNode textNode, List<TdtaNode> paragraphRunArrayNodes, TdtaNode styleRunArrayRoot,TdtaNode docResourcesRoot)
        {
            this.Version = version;
            this.TextNode = textNode;
            myText = UnescapeAndDecodeTextBytes(textNode.ByteValues);
            // BaseText must be set before createParagraphs runs, because the paragraph split
            // slices it.
            this.BaseText = ConvertToBaseFormat(myText);

            if (styleRunArrayRoot != null)
                this.StyleContainer = new Txt2StyleContainer(styleRunArrayRoot, docResourcesRoot,this.Version);

            createParagraphs(paragraphRunArrayNodes);
        }

        private void createParagraphs(List<TdtaNode> paragraphRunArrayNodes)
        {
            this.Paragraphs = new List<Txt2Paragraph>();
            foreach (TdtaNode node in paragraphRunArrayNodes)
            {
                Txt2Paragraph par = new Txt2Paragraph(node);
                this.Paragraphs.Add(par);
            }
            this.paragraphTexts = this.SplitTextByParagraphs();
        }

        /// <summary>
        /// Uses the paragraph index as the position in the parent's child list, so the run nodes
        /// must sit there in paragraph order from zero; removing both the node and the wrapper
        /// keeps the two lists the same length.
        /// </summary>
        private void removeLastParagraph()
        {
            int index = this.Paragraphs.Count - 1;
            this.Paragraphs[index].ParagraphRunNode.Parent.Children.RemoveAt(index);
            this.Paragraphs.RemoveAt(index);
        }

        /// <summary>
        /// The new paragraph starts from a copy of the last paragraph's run node, so it carries
        /// that run's attributes and length until SetFullText overwrites the length.
        /// </summary>
        private void appendParagraph()
        {
            TdtaNode node = Paragraphs.Last().ParagraphRunNode.CloneNode();
            node.Parent.Children.Add(node);
            Txt2Paragraph par = new Txt2Paragraph(node);
            this.Paragraphs.Add(par);
        }

        private static readonly List<char> escapedChars = new List<char>() { ')', '(', '\\' };

        /// <summary>
        /// Escaping is done byte by byte after encoding, so any byte equal to an escaped character
        /// gets a backslash byte before it, whichever half of a code unit it is: "(" encodes as 00
        /// 28 and is written as 00 5C 28. The index skips the inserted byte so the escaped byte is
        /// not examined again.
        /// </summary>
        public static byte[] EscapeAndCodeText(string text)
        {
            byte[] bytedText = System.Text.Encoding.BigEndianUnicode.GetBytes(text);
            List<byte> bytedTextList = bytedText.ToList();
            for (int i = 0; i < bytedTextList.Count; i++)
            {
                char ch = (char)bytedTextList[i];
                if (escapedChars.Contains(ch))
                {
                    bytedTextList.Insert(i, (byte)'\\');
                    i++;
                }
            }

            return bytedTextList.ToArray();
        }

        /// <summary>
        /// A backslash byte is dropped only when the next byte is an escaped character and the
        /// backslash was not itself escaped; the skip flag makes 5C 5C 28 decode to 5C 28. A
        /// trailing backslash is kept.
        /// </summary>
        public static string UnescapeAndDecodeTextBytes(byte[] textbytes)
        {
            List<byte> decodedBytes = new List<byte>();
            bool skip = false;
            for (int i = 0; i < textbytes.Length; i++)
            {
                byte b = textbytes[i];
                if (b == (byte)'\\' && !skip
                    && i < textbytes.Length - 1 && escapedChars.Contains((char)textbytes[i + 1]))
                    skip = true;
                else
                {
                    decodedBytes.Add(b);
                    skip = false;
                }
            }

            return System.Text.Encoding.BigEndianUnicode.GetString(decodedBytes.ToArray());
        }

        /// <summary>
        /// Writes a carriage return after every cached paragraph and sets each Length to the text
        /// length plus one: ["Hi","Yo"] gives "Hi\rYo\r" with lengths 3 and 3. Only the node bytes
        /// change; BaseText is left as it was.
        /// </summary>
        public void AssembleTextFromParagraphs()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < this.paragraphTexts.Count; i++)
            {
                sb.Append(this.paragraphTexts[i]);
                sb.Append('\r');
                this.Paragraphs[i].Length = this.paragraphTexts[i].Length + 1;
            }

            string newText = sb.ToString();

            // A single empty paragraph is written as a space plus terminator; its Length stays 1.
            if (newText == "\r")
                newText = " \r";

            byte[] bytedText = EscapeAndCodeText(newText);
            this.TextNode.ByteValues = bytedText;
        }

        /// <summary>
        /// A paragraph with Styles uses them and skips original runs until their lengths add up to
        /// exactly OriginalParagraphLength + 1: with 4 and runs of 2 and 3, the sum reaches 5 and
        /// originalIndex moves past both. If no prefix sums exactly, originalIndex stays put. A
        /// paragraph without Styles takes the one original run at originalIndex.
        /// </summary>
        public void AssembleStyles()
        {
            if (this.StyleContainer == null)
                return;

            List<Txt2StyleRun> styles = new List<Txt2StyleRun>();

            List<StyleRun> runs = StyleContainer.StyleRuns;

            int originalIndex = 0;
            for (int i = 0; i < Paragraphs.Count; i++)
            {
                int length = 0;
                if (this.Paragraphs[i].Styles != null)
                {
                    styles.AddRange(this.Paragraphs[i].Styles);
                    for (int j = originalIndex; j < runs.Count; j++)
                    {
                        if(length < this.Paragraphs[i].OriginalParagraphLength+1)
                            length += runs[j].Length;
                        if (length == (this.Paragraphs[i].OriginalParagraphLength+1))
                        {
                            originalIndex = j + 1;
                            break;
                        }
                    }
                } 
                else
                {
                    if (runs.Count > originalIndex)
                        styles.Add(runs[originalIndex] as Txt2StyleRun);
                    originalIndex++;
                }
            }

            this.StyleContainer.UpdateStyleData(styles);
            
        }

        /// <summary>
        /// Aggregate throws on an empty paragraph list.
        /// </summary>
        public string DisplayString()
        {
            List<string> paragraphs = this.SplitTextByParagraphs();
            string result = paragraphs.Aggregate((i, j) => i + "\n" + j);
            if (result.EndsWith("\r"))
                result = result.Remove(result.Length - 1);
            return result;
        }

        public Layer OwnerLayer { get; set; }

        /// <summary>
        /// Each slice takes Length - 1 characters, leaving out the terminator, and the next starts
        /// Length characters later: BaseText "Hi\rYo" with lengths 3 and 3 gives "Hi" and "Yo".
        /// Lengths that overrun BaseText make Substring throw.
        /// </summary>
        public List<string> SplitTextByParagraphs()
        {
            List<string> paragraphs = new List<string>();
            int index = 0;
            string text = this.BaseText;
            foreach (var item in this.Paragraphs)
            {
                string paragraph = text.Substring(index, item.Length - 1);
                paragraphs.Add(paragraph);
                index += item.Length;
            }
            return paragraphs;
        }

        public void AdjustStylesToParagraphs()
        {
            if (this.StyleContainer != null)
                this.StyleContainer.AdjustStylesToParagraphs(this.paragraphTexts);
        }

        public List<string> GetParagraphTexts()
        {
            return new List<string>(paragraphTexts);
        }

        /// <summary>
        /// Pieces are split at carriage returns, and run nodes are cloned or removed at the end
        /// until there is one per piece, so "A\r" gives "A" and an empty paragraph.
        /// </summary>
        public void SetFullText(string newText)
        {
            this.BaseText = newText;
            List<string> paragraphs = newText.Split('\r').ToList();
            if (paragraphs.Count != this.Paragraphs.Count)
            {
                int diff = paragraphs.Count - this.Paragraphs.Count;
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

            // A terminator is added unless the text so far ends in a control character other than
            // a carriage return, and Length counts it: "A\rB" builds "A\rB\r" with lengths 2 and
            // 2. An empty piece sees the previous terminator, or the default at the start, so it
            // still gets one.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < this.Paragraphs.Count; i++)
            {
                int length = paragraphs[i].Length;
                sb.Append(paragraphs[i]);
                char lastChar = sb.Length > 0 ? sb[sb.Length - 1] : '\r';
                if (!char.IsControl(lastChar) || lastChar == '\r')
                {
                    sb.Append('\r');
                    length++;
                }
                this.Paragraphs[i].Length = length;
            }
            
            string newTextWithParagraphs = sb.ToString();
            // BaseText then takes the terminated form, which SplitTextByParagraphs slices the same
            // way.
            if (this.BaseText != newTextWithParagraphs)
            {
                byte[] bytedText = EscapeAndCodeText(newTextWithParagraphs);
                this.TextNode.ByteValues = bytedText;
                this.BaseText = newTextWithParagraphs;
            }
            this.paragraphTexts = this.SplitTextByParagraphs();
        }

        public void SaveParagraphText(String s, int i)
        {
            paragraphTexts[i] = s;
        }

        public override string ToString()
        {
            return this.BaseText;
        }

        public String BaseText { get; set; }

        /// <summary>
        /// Removes the final paragraph terminator; an empty string makes Remove throw.
        /// </summary>
        public String ConvertToBaseFormat(String t)
        {
            return t.Remove(t.Length - 1);
        }

        public String ConvertToMyFormat(String t)
        {
            return t + "\r";
        }

        /// <summary>
        /// Records the length before editing, which AssembleStyles uses to skip the replaced
        /// original runs. Run nodes take the version's layout: /RunData and /Length for CS, /0 and
        /// /1 for CS6; other versions leave the node null. The last run gets one extra character
        /// for the terminator, so lengths 3 and 2 are stored as 3 and 3.
        /// </summary>
        public void AddStyleData(List<TdtaNode> styleNodes, List<int> styleLengths, int paragraphIndex, int originalParagraphLength)
        {
            this.Paragraphs[paragraphIndex].Styles = new List<Txt2StyleRun>();
            this.Paragraphs[paragraphIndex].OriginalParagraphLength = originalParagraphLength;

            for (int i = 0; i < styleNodes.Count; i++)
            {
                int length = styleLengths[i];
                if (i == styleNodes.Count - 1)
                    length++;
                if (styleNodes[i] == null)
                    styleNodes[i] = Txt2Style.GetEmptyStyle(this.Version).StyleRunDataNode;


                TdtaNode runNode = null;

                switch (this.Version)
                {
                    case Txt2Version.CS:
                        runNode = new TdtaNode("/RunData", TdtaNodeType.ArrayElement);
                        runNode.Children.Add(styleNodes[i]);
                        TdtaNode lengthNode = new TdtaNode("/Length", TdtaNodeType.DataNode);
                        lengthNode.Value = length.ToString();
                        runNode.Children.Add(lengthNode);
                        break;
                    case Txt2Version.CS6:
                        runNode = new TdtaNode("/0", TdtaNodeType.ArrayElement);
                        runNode.Children.Add(styleNodes[i]);
                        TdtaNode lengthNode2 = new TdtaNode("/1", TdtaNodeType.DataNode);
                        lengthNode2.Value = length.ToString();
                        runNode.Children.Add(lengthNode2);
                        break;
                    default:
                        break;
                }

                Txt2StyleRun style = new Txt2StyleRun(runNode, this.Version);
                this.Paragraphs[paragraphIndex].Styles.Add(style);

            }
        }

        /// <summary>
        /// Builds runs for the whole text as AddStyleData does and replaces the container's runs
        /// directly; there is no null check, so StyleContainer must exist.
        /// </summary>
        public void SetFullStyleData(List<TdtaNode> styleNodes, List<int> styleLengths)
        {
            List<Txt2StyleRun> list = new List<Txt2StyleRun>();
            for (int i = 0; i < styleNodes.Count; i++)
            {
                int length = styleLengths[i];
                if (i == styleNodes.Count - 1)
                    length++;
                if (styleNodes[i] == null)
                    styleNodes[i] = Txt2Style.GetEmptyStyle(this.Version).StyleRunDataNode;


                TdtaNode runNode = null;
                switch (this.Version)
                {
                    case Txt2Version.CS:
                        runNode = new TdtaNode("/RunData", TdtaNodeType.ArrayElement);
                        runNode.Children.Add(styleNodes[i]);
                        TdtaNode lengthNode = new TdtaNode("/Length", TdtaNodeType.DataNode);
                        lengthNode.Value = length.ToString();
                        runNode.Children.Add(lengthNode);
                        break;
                    case Txt2Version.CS6:
                        runNode = new TdtaNode("/0", TdtaNodeType.ArrayElement);
                        runNode.Children.Add(styleNodes[i]);
                        TdtaNode lengthNode2 = new TdtaNode("/1", TdtaNodeType.DataNode);
                        lengthNode2.Value = length.ToString();
                        runNode.Children.Add(lengthNode2);
                        break;
                    default:
                        break;
                }
                Txt2StyleRun style = new Txt2StyleRun(runNode,this.Version);
                list.Add(style);
            }
            this.StyleContainer.UpdateStyleData(list);
        }
    }

    /// <summary>
    /// The length is the integer text of the run node's second child, read once in the constructor
    /// and written back on every set.
    /// </summary>
    public class Txt2Paragraph
    {
        private readonly TdtaNode paragraphRunNode;

        private int length;
        public int Length
        {
            get
            {
                return length;
            }

            set
            {
                this.length = value;
                this.paragraphRunNode.Children[1].Value = this.length.ToString();
                
            }
        }

        public List<Txt2StyleRun> Styles;
        public int OriginalParagraphLength;

        public TdtaNode ParagraphRunNode
        {
            get
            {
                return paragraphRunNode;
            }
        }

        public Txt2Paragraph(TdtaNode paragraphRunNode)
        {
            this.paragraphRunNode = paragraphRunNode;

            TdtaNode lengthNode = paragraphRunNode.Children[1];
            length = System.Convert.ToInt32(lengthNode.Value);
        }

        public override string ToString()
        {
            return this.Length.ToString();
        }
    }
}
