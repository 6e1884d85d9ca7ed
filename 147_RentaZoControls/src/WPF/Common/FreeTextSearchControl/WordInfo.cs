/*
 * Small data types for free-text search. One is a ranked suggestion with a quoting rule and an
 * italic style, and the other is a highlighted word span that can be copied and compared by
 * position and colour.
 */
using System;
using System.Windows.Media;
using System.Windows;

namespace RentaZo.Controls.WPF.Common.FreeTextSearchControl
{
    public class Suggestion
    {
        /// <summary>
        /// This rank is used when the constructor receives null; for example, a keyword with no
        /// SuggestionRank gets 20.
        /// </summary>
        public const int DefaultRank = 20;
        public Suggestion(SuggestionTypes type, string text, int? rank, bool isItalic = false)
        {
            SuggestionType = type;
            Text = text;
            SuggestionStyle = new SuggestionStyle(isItalic);
            Rank = rank ?? DefaultRank;
        }

        public string Text { get; set; }

        public SuggestionTypes SuggestionType { get; set; }

        public SuggestionStyle SuggestionStyle { get; set; }

        public int Rank { get; set; }

        /// <summary>
        /// String suggestions are wrapped in double quotes, so Text abc becomes "abc", while other
        /// types are returned unchanged.
        /// </summary>
        public string TransformedText => (SuggestionType == SuggestionTypes.String) ? "\"" + Text + "\"" : Text;
    }

    public class SuggestionStyle
    {
        public bool IsItalic { get; set; }
        public SuggestionStyle(bool isItalic)
        {
            IsItalic = isItalic;
        }
    }

    public class WordInfo
    {
        public WordInfo(int start, int length, string text, bool isQuoted)
        {
            Start = start;
            Length = length;
            Text = text;
            IsQuoted = isQuoted;
        }

        /// <summary>
        /// The constructor doesn't set this, so it starts as the default Color until assigned.
        /// </summary>
        public Color HighlightColor { get; set; }

        public int Start { get; set; }

        public int Length { get; set; }

        public bool IsQuoted { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The copy has the same span, text, quoting and colour, so later changes to it leave this
        /// instance unchanged.
        /// </summary>
        public WordInfo Clone() 
        {
            var wordInfo = new WordInfo(Start, Length, Text, IsQuoted);

            wordInfo.HighlightColor = this.HighlightColor;

            return wordInfo;
        }

        /// <summary>
        /// Only colour, Start and Length are compared, so words with different Text or IsQuoted at
        /// the same span count as equal.
        /// </summary>
        public bool AreHighlightValuesEqual(WordInfo wordInfo)
        {
            return (this.HighlightColor.Equals(wordInfo.HighlightColor) &&
                   this.Start == wordInfo.Start &&
                   this.Length == wordInfo.Length);
        }
    }
}
