/*
 * Represents one run of text together with the ut elements placed before and after it, and splits
 * that run into pieces. SplitByTab makes each tab its own whitespace piece.
 * SplitBySegpartBreakChars separates runs of newline, carriage return and tab characters from the
 * rest of the text. In both, the before list goes to the first piece and the after list to the
 * last. SplitByTab and Clone give pieces cloned ut lists, while SplitBySegpartBreakChars shares
 * the original list objects.
 */
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
    public class Text
    {
        public string text;
        /// <summary>
        /// Set by the split methods: true for pieces that are all whitespace in SplitByTab, and
        /// true only for break-character runs in SplitBySegpartBreakChars.
        /// </summary>
        public bool wsText;

        public List<InternalUT> utBeforeList = new List<InternalUT>();

        public List<InternalUT> utAfterList = new List<InternalUT>();

        /// <summary>
        /// Deep copy: each InternalUT is cloned, so edits to the copy's lists do not reach this
        /// instance.
        /// </summary>
        public Text Clone()
        {
            Text t = new Text();
            t.text = this.text;
            t.wsText = this.wsText;
            t.utBeforeList = new List<InternalUT>();
            for (int i = 0; i < this.utBeforeList.Count; i++)
            {
                t.utBeforeList.Add(this.utBeforeList[i].Clone());
            }
            t.utAfterList = new List<InternalUT>();
            for (int i = 0; i < this.utAfterList.Count; i++)
            {
                t.utAfterList.Add(this.utAfterList[i].Clone());
            }

            return t;

        }


        /// <summary>
        /// Returns true for an empty string, because the loop never runs.
        /// </summary>
        bool isWhiteSpace(string s)
        {
            bool retValue = true;
            for (int i = 0; i < s.Length; i++)
            {
                if (!RentaZo.CoreStructures.CharType.isWhiteSpace(s[i]))
                {
                    retValue = false;
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Trace with "a\tb", before [U1] and after [U2]: "a" gets clones of U1, the tab gets
        /// neither list, and "b" gets clones of U2. With "\tb" the tab piece comes first and takes
        /// U1. Consecutive tabs become separate pieces. An empty text returns an empty collection,
        /// so both ut lists are lost.
        /// </summary>
        public TextCollection SplitByTab()
        {

            TextCollection tc = new TextCollection();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\t')
                {
                    sb.Append(text[i]);
                }
                else
                {
                    if (sb.Length != 0)
                    {
                        Text ntext = new Text();
                        ntext.text = sb.ToString();
                        ntext.wsText = isWhiteSpace(ntext.text);
                        ntext.utBeforeList = new List<InternalUT>();
                        if (tc.Count == 0)
                        {
                            for (int j = 0; j < this.utBeforeList.Count; j++)
                            {
                                ntext.utBeforeList.Add(this.utBeforeList[j].Clone());
                            }
                        }
                        ntext.utAfterList = new List<InternalUT>();
                        tc.Add(ntext);
                    }
                    Text t = new Text();
                    t.text = "\t";
                    t.wsText = true;
                    t.utAfterList = new List<InternalUT>();
                    // A tab is the last character only when nothing follows it, so no trailing
                    // piece will exist and the tab must carry the after list.
                    if (i == text.Length - 1)
                    {
                        for (int j = 0; j < this.utAfterList.Count; j++)
                        {
                            t.utAfterList.Add(this.utAfterList[j].Clone());
                        }
                    }
                    t.utBeforeList = new List<InternalUT>();
                    if (tc.Count == 0)
                    {
                        for (int j = 0; j < this.utBeforeList.Count; j++)
                        {
                            t.utBeforeList.Add(this.utBeforeList[j].Clone());
                        }
                    }
                    tc.Add(t);
                    sb.Remove(0, sb.Length);
                }

            }
            // Leftover characters after the last tab form the final piece, which always receives
            // the after list.
            if (sb.Length != 0)
            {
                Text t = new Text();
                t.text = sb.ToString();
                t.wsText = isWhiteSpace(t.text);
                t.utBeforeList = new List<InternalUT>();
                if (tc.Count == 0)
                {
                    for (int j = 0; j < this.utBeforeList.Count; j++)
                    {
                        t.utBeforeList.Add(this.utBeforeList[j].Clone());
                    }
                }
                t.utAfterList = new List<InternalUT>();
                for (int j = 0; j < this.utAfterList.Count; j++)
                {
                    t.utAfterList.Add(this.utAfterList[j].Clone());
                }
                tc.Add(t);
            }

            return tc;

        }


        /// <summary>
        /// Trace with "a\r\nb": the pieces are "a", "\r\n" (wsText true) and "b". A leading or
        /// trailing break leaves an empty-text piece at that edge, which still carries the before
        /// or after list. An empty text yields a single empty piece holding both lists.
        /// </summary>
        public TextCollection SplitBySegpartBreakChars()
        {

            TextCollection tc = new TextCollection();
            Text t = new Text();
            t.text = string.Empty;
            t.wsText = false;
            // This is the same list object, not a copy, so changes to this piece's list also
            // change this instance.
            t.utBeforeList = this.utBeforeList;

            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\n' || text[i] == '\r' || text[i] == '\t')
                {
                    tc.Add(t);
                    t = new Text();
                    t.text = string.Empty;
                    t.wsText = true;
                    // Consumes the whole run of break characters into one piece; the bounds check
                    // stops the loop at the end of the text.
                    while (text[i] == '\n' || text[i] == '\r' || text[i] == '\t')
                    {
                        t.text += text[i++];
                        if (i >= text.Length)
                        {
                            break;
                        }
                    }
                    tc.Add(t);
                    t = new Text();
                    t.text = string.Empty;
                    t.wsText = false;
                }

                // The inner loop may have reached the end; otherwise i now points at the first
                // non-break character, which is appended to the new piece.
                if (i >= text.Length)
                {
                    break;
                }
                t.text += text[i];
            }

            t.utAfterList = this.utAfterList;
            tc.Add(t);

            return tc;

        }

    }
}
