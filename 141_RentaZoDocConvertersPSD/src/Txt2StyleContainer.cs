/*
 * Turns the style run nodes into Txt2StyleRun objects and fills each run's bold and italic flags
 * from the document's font list, matched by the run's font index. The runs can then be split so
 * each paragraph ends on a run boundary, and UpdateStyleData writes a run list back as the style
 * root's children. Runs share their nodes with the tree, so length changes reach exported data.
 */
using System.Collections.Generic;
using System.Text;

namespace RentaZo.DocConverters.PSD
{
    public class Txt2StyleContainer
    {
        public List<StyleRun> StyleRuns = new List<StyleRun>();

        private readonly TdtaNode styleRoot;
        private readonly Txt2Version txt2Version;

        private List<FontBoldItalicDescriptor> fontBIList = new List<FontBoldItalicDescriptor>();
        public Txt2StyleContainer(TdtaNode styleRoot, TdtaNode docResourcesRoot, Txt2Version txt2Version)
        {
            this.styleRoot = styleRoot;
            this.txt2Version = txt2Version;
            var fontResourcePath = new List<string>();
            switch (txt2Version)
            {
                case Txt2Version.CS:
                    // Font name nodes sit at this path; any other version leaves the path empty.
                    fontResourcePath = new List<string>() { "/FontSet", "/Resources", "/Resources", "/Resource", "/Identifier", "/Name" };
                    break;
                case Txt2Version.CS6:
                    fontResourcePath = new List<string>() { "/1", "/0", "/0", "/0", "/0", "/0" };
                    break;
            }
            List<TdtaNode> fontResourcesNodes = new List<TdtaNode>();
            docResourcesRoot.FindNodesOnPath(fontResourcePath, fontResourcesNodes, 0);
            fontBIList = FontBoldItalicDescriptor.ReadFontResources(fontResourcesNodes);
            foreach (TdtaNode child in styleRoot.Children)
            {
                Txt2StyleRun txt2StyleRun = new Txt2StyleRun(child, txt2Version);
                Txt2Style txt2Style = txt2StyleRun.Style as Txt2Style;
                int fontStyleIndex = txt2Style.FontStyleIndex;
                // An index of -1 or one past the list leaves bold and italic false.
                if (fontStyleIndex >= 0 && fontStyleIndex < this.fontBIList.Count)
                {
                    txt2Style.SetBoldItalicFlags(this.fontBIList[fontStyleIndex]);
                }

                StyleRuns.Add(txt2StyleRun);
            }
        }

        /// <summary>
        /// Each paragraph covers its text length plus one. Runs are walked from where the previous
        /// paragraph ended: a run that ends exactly at the paragraph's end closes it, and one that
        /// crosses the end is split there. E.g. "abc" needs 4; with runs of 2 and 5, the second is
        /// split into 2 and 3, and the next paragraph starts at the 3. If the runs run out first,
        /// startIndex stays where it was.
        /// </summary>
        public void AdjustStylesToParagraphs(List<string> paragraphTexts)
        {
            int startIndex = 0;
            for (int i = 0; i < paragraphTexts.Count; i++)
            {
                int span = 0;
                int num2 = paragraphTexts[i].Length + 1;
                for (int j = startIndex; j < this.StyleRuns.Count; j++)
                {
                    if (this.StyleRuns[j].Length == num2 - span)
                    {
                        startIndex = j + 1;
                        break;
                    }

                    if (this.StyleRuns[j].Length > num2 - span)
                    {
                        this.SplitStyleRun(j, num2 - span);
                        startIndex = j + 1;
                        break;
                    }

                    span += this.StyleRuns[j].Length;
                }
            }
        }

        /// <summary>
        /// The original keeps the tail and its clone, inserted before it, gets the first part, so a
        /// length of 10 split at 4 gives 4 then 6; Add also places the clone's node at the same
        /// index in the parent's children.
        /// </summary>
        public void SplitStyleRun(int styleRunIndex, int firtPartLength)
        {
            StyleRuns[styleRunIndex].Length -= firtPartLength;
            var cloned = StyleRuns[styleRunIndex].Clone() as Txt2StyleRun;
            StyleRuns.Insert(styleRunIndex, cloned);
            cloned.Add(styleRunIndex);
            cloned.Length = firtPartLength;
        }

        /// <summary>
        /// Replaces the style root's children with each run's node in list order.
        /// </summary>
        public void UpdateStyleData(List<Txt2StyleRun> styleRuns)
        {
            styleRoot.Children = new List<TdtaNode>();
            foreach (Txt2StyleRun styleRun in styleRuns)
            {
                styleRoot.Children.Add(styleRun.StyleRunNode);
            }
        }

        public class FontBoldItalicDescriptor
        {
            private bool bold;
            private bool italic;

            public bool Bold
            {
                get { return bold; }
                set { bold = value; }
            }

            public bool Italic
            {
                get { return italic; }
                set { italic = value; }
            }

            public FontBoldItalicDescriptor(bool bold, bool italic)
            {
                this.bold = bold;
                this.italic = italic;
            }
            public static List<FontBoldItalicDescriptor> ReadFontResources(List<TdtaNode> fontResourcesNodes)
            {
                List<FontBoldItalicDescriptor> list = new List<FontBoldItalicDescriptor>();
                foreach (TdtaNode fontResourcesNode in fontResourcesNodes)
                {
                    // Font names are decoded as UTF-16 big-endian, and "Bold" and "Italic" match
                    // case-sensitively anywhere in the name; one descriptor per node keeps list
                    // positions aligned with font indexes.
                    string @string = Encoding.BigEndianUnicode.GetString(fontResourcesNode.ByteValues);
                    FontBoldItalicDescriptor item = new FontBoldItalicDescriptor(@string.Contains("Bold"), @string.Contains("Italic"));
                    list.Add(item);
                }

                return list;
            }
        }
    }
}
