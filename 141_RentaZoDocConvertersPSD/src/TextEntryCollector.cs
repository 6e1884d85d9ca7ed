/*
 * Holds the text entries that describe one layer's text and applies edits to all of them together.
 * Text and paragraph changes are passed to each registered entry. Style operations go only to the
 * entry whose runtime type is exactly Txt2TextEntry, and are skipped when no such entry was
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.PSD
{
    public class TextEntryCollector
    {
        private List<ITextEntry> textEntries = new List<ITextEntry>();
        /// <summary>
        /// Last registered entry whose type is exactly Txt2TextEntry, since subclasses do not
        /// match; null until one is registered.
        /// </summary>
        private Txt2TextEntry txt2Text;
        public String Text { get; set; }
        public Layer LayerOfText { get; set; }

        /// <summary>
        /// Text starts as this entry's BaseText, so the collector always holds at least one entry.
        /// LayerOfText is taken from this entry and stays null when it has no owner layer.
        /// </summary>
        public TextEntryCollector(ITextEntry textEntry)
        {
            Text = textEntry.BaseText;
            Register(textEntry);
            if (textEntry.OwnerLayer != null && LayerOfText == null)
            {
                LayerOfText = textEntry.OwnerLayer;
            }
        }

        public void Register(ITextEntry entry)
        {
            textEntries.Add(entry);
            if (entry.GetType() == typeof(Txt2TextEntry))
            {
                txt2Text = (Txt2TextEntry)entry;
            }
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Converts line feeds to carriage returns and replaces an empty result with a single space
        /// before passing it to every entry; e.g. "a\nb" becomes "a\rb", and "" becomes " ".
        /// </summary>
        public void SetFullText(string s)
        {
            string convertedString = convertToBaseFormat(s);
            if (convertedString == "")
            {
                convertedString = " ";
            }
            foreach (ITextEntry te in textEntries)
            {
                te.SetFullText(convertedString);
            }
            Text = convertedString;
        }

        public void SaveParagraphText(string s, int i)
        {
            foreach (ITextEntry te in textEntries)
            {
                te.SaveParagraphText(s, i);
            }
        }

        public void AssembleTextFromParagraphs()
        {
            foreach (ITextEntry te in textEntries)
            {
                te.AssembleTextFromParagraphs();
            }
        }

        public void AssembleStyles()
        {
            if (txt2Text != null)
            {
                txt2Text.AssembleStyles();
            }
        }

        public void AdjustStylesToParagraphs()
        {
            if (txt2Text != null)
            {
                txt2Text.AdjustStylesToParagraphs();
            }
        }

        private String convertToBaseFormat(string s)
        {
            return s.Replace("\n", "\r");
        }

        /// <summary>
        /// Matches on exact runtime type, not on the entry instance.
        /// </summary>
        public bool ContainsTextEntryType(ITextEntry te)
        {
            Type type = te.GetType();
            foreach (ITextEntry textEntry in textEntries)
            {
                if (textEntry.GetType() == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first non-null owner layer name among the entries, falling back to Text.
        /// </summary>
        public string DisplayString()
        {
            foreach (ITextEntry te in textEntries)
            {
                if (te.OwnerLayer != null && te.OwnerLayer.Name != null)
                {
                    return te.OwnerLayer.Name;
                }
            }
            return Text;
        }

        /// <summary>
        /// Without a Txt2TextEntry, the first registered entry answers; the constructor ensures one
        /// exists.
        /// </summary>
        public List<string> GetParagraphsTexts()
        {
            if (txt2Text != null)
            {
                return txt2Text.GetParagraphTexts();
            }

            return textEntries.First().GetParagraphTexts();
        }

        /// <summary>
        /// Returns null when there is no Txt2TextEntry or it has no StyleContainer.
        /// </summary>
        public IList<StyleRun> GetStyleRuns()
        {

            return txt2Text?.StyleContainer?.StyleRuns;
        }

        public void AddStyleData(List<TdtaNode> styleNodes, List<int> styleLengths, int paragraphIndex, int originalParagraphLength)
        {
            if (txt2Text != null)
            {
                txt2Text.AddStyleData(styleNodes, styleLengths, paragraphIndex, originalParagraphLength);
            }
        }

        public void SetFullStyleData(List<TdtaNode> styleNodes, List<int> styleLengths)
        {
            if (txt2Text != null)
            {
                txt2Text.SetFullStyleData(styleNodes, styleLengths);
            }
        }
    }
}
