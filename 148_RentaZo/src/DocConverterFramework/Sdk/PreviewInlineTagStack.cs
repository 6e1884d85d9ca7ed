/*
 * Holds the parsing state while preview text is scanned for numbered inline tag markers of the
 * form MMQITP<n>| … |<n>PTIQMM. The text being scanned sits in FullValue. HandleDelimiterStart
 * finds a start marker, keeps the text before it and cuts FullValue to what follows. Text gathered
 * through AppendItpiHtmlText and the part before the end marker is then written by
 * HandleDelimiterEnd into the matching entry of the shared preview-info dictionary. Title tag
 * nesting is counted separately from the inline state.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class PreviewInlineTagStack
    {
        /// <summary>
        /// Keyed by the digits captured from a marker, such as "3". The constructor stores the
        /// caller's dictionary reference, so HTMLValue updates made here are visible to the caller.
        /// </summary>
        private Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
        private string converterExtension;
        /// <summary>
        /// A counter rather than a flag, so nested title tags stay "inside" until every open has a
        /// matching close.
        /// </summary>
        private int insideTitleTagCounter;
        private bool insideInlineTag;
        private string itpiHtmlText = string.Empty;
        private string fullValue = string.Empty;
        private string precedingLabel = string.Empty;

        public PreviewInlineTagStack(Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos, string extension)
        {
            this.iTagPreviewInfos = iTagPreviewInfos;
            converterExtension = extension;
        }

        public bool InsideInlineTag => insideInlineTag;

        public bool InsideTitleTag => insideTitleTagCounter > 0;

        public string FullValue { get => fullValue; set => fullValue = value; }

        public string PrecedingLabel { get => precedingLabel; set => precedingLabel = value; }

        public void TitleTag(RentaZoXmlITagType type)
        {
            if (type == RentaZoXmlITagType.Open)
            {
                insideTitleTagCounter++;
                return;
            }

            // A close with no open title pending is ignored, so the counter never drops below
            // zero; other tag types change nothing.
            if (type == RentaZoXmlITagType.Close && insideTitleTagCounter > 0)
            {
                insideTitleTagCounter--;
            }
        }

        public void AppendItpiHtmlText(string text) => itpiHtmlText += text;

        /// <summary>
        /// Finds the first start marker anywhere in fullValue, not necessarily at stdidx. Example:
        /// fullValue "Hello MMQITP3|bold" with stdidx 6 gives PrecedingLabel "Hello ", key "3" and
        /// fullValue "bold". Substring throws if stdidx exceeds the text length.
        /// </summary>
        public bool HandleDelimiterStart(int stdidx)
        {
            var startingDelimiterRegex = new Regex(@"MMQITP([0-9]+)\|");
            var match = startingDelimiterRegex.Match(fullValue);
            if (!match.Success)
            {
                return false;
            }

            var idx = match.Groups[1].Value;

            // An unknown tag number returns false and leaves all state unchanged.
            if (!iTagPreviewInfos.ContainsKey(idx))
            {
                return false;
            }

            precedingLabel = fullValue.Substring(0, stdidx);

            fullValue = fullValue.Substring(match.Index + match.Length);
            insideInlineTag = true;
            return true;
        }

        public bool HandleDelimiterEnd(int endidx)
        {
            var endingDelimiterRegex = new Regex(@"\|([0-9]+)PTIQMM");
            var match = endingDelimiterRegex.Match(fullValue);
            if (!match.Success)
            {
                return false;
            }

            var idx = match.Groups[1].Value;

            if (!iTagPreviewInfos.ContainsKey(idx))
            {
                return false;
            }

            // Example: fullValue "bold|3PTIQMM rest" adds "bold" to the gathered text and leaves "
            // rest" in fullValue.
            var val = fullValue.Substring(0, match.Index);
            itpiHtmlText += val;
            updateInlineTagPreviewInfo(iTagPreviewInfos[idx]);

            // Cleared after storing, so the next tag starts from empty text and no preceding
            // label.
            itpiHtmlText = string.Empty;
            precedingLabel = string.Empty;

            fullValue = fullValue.Substring(match.Index + match.Length);
            insideInlineTag = false;
            return true;
        }

        #region Private members

        /// <summary>
        /// Cuts the gathered text at the entry's own end delimiter, if it occurs. With no extension
        /// or ".xlsx" the text is stored unchanged. Otherwise a formatting tag of type OpenClose
        /// throws. Formatting tags get newlines turned into spaces and runs of spaces collapsed.
        /// </summary>
        private void updateInlineTagPreviewInfo(ExITagPreviewInfo itpi)
        {
            var endDelimiterIndex = itpiHtmlText.IndexOf(itpi.EndDelimiter);
            if (endDelimiterIndex != -1)
            {
                itpiHtmlText = itpiHtmlText.Substring(0, endDelimiterIndex);
            }

            if (string.IsNullOrEmpty(converterExtension) || converterExtension == ".xlsx")
            {
                itpi.HTMLValue = itpiHtmlText;
                return;
            }

            if (itpi.Formating && itpi.Tag.Type == ExITagType.OpenClose)
            {
                throw new System.Exception("Unexpected formating type");
            }

            itpi.HTMLValue = itpiHtmlText;

            if (itpi.Formating)
            {
                itpi.HTMLValue = itpi.HTMLValue.Replace(System.Environment.NewLine, " ");
                // Starting one past the length forces at least one pass. The loop repeats until a
                // replace no longer shortens the text. Example: "a    b" with four spaces becomes
                // "a  b", then "a b", then stays the same and the loop stops.
                var i = itpi.HTMLValue.Length + 1;
                while (i != itpi.HTMLValue.Length)
                {
                    i = itpi.HTMLValue.Length;
                    itpi.HTMLValue = itpi.HTMLValue.Replace("  ", " ");
                }
            }
        }
        #endregion
    }
}
