using System.Text.RegularExpressions;

namespace RentaZo.MiraiCotohaTranslatorPlugin
{
    /// <summary>
    /// One row of a conversion (find and replace) table: the text, whole word or regular expression to find, and what
    /// replaces it.
    /// </summary>
    public class TableEntry
    {
        public bool IsEnabled { get; set; } = true;
        public string FindWhat { get; set; } = string.Empty;
        public string ReplaceWith { get; set; } = string.Empty;
        public bool MatchWholeWord { get; set; }
        public bool IgnoreCase { get; set; }
        public bool UseRegex { get; set; }
        public string Description { get; set; } = string.Empty;

        public TableEntry() { }

        public TableEntry(TableEntry other)
            : this(other.IsEnabled, other.FindWhat, other.ReplaceWith, other.MatchWholeWord, other.IgnoreCase, other.UseRegex, other.Description) { }

        public TableEntry(bool isEnabled, string findWhat, string replaceWith, bool matchWholeWord, bool ignoreCase, bool useRegex, string description)
        {
            IsEnabled = isEnabled;
            FindWhat = findWhat ?? string.Empty;
            ReplaceWith = replaceWith ?? string.Empty;
            MatchWholeWord = matchWholeWord;
            IgnoreCase = ignoreCase;
            UseRegex = useRegex;
            Description = description ?? string.Empty;
        }

        /// <summary>An entry finds something, and its regular expression (if it is one) parses.</summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(FindWhat))
                return false;
            try
            {
                Pattern();
                return true;
            }
            catch (System.ArgumentException)
            {
                return false;
            }
        }

        /// <summary>The text with every match of the entry replaced.</summary>
        public string Edit(string text)
        {
            string replacement = UseRegex ? ReplaceWith : ReplaceWith.Replace("$", "$$");
            return Pattern().Replace(text, replacement);
        }

        private Regex Pattern()
        {
            string pattern = UseRegex ? FindWhat : Regex.Escape(FindWhat);
            if (MatchWholeWord)
                pattern = @"\b" + pattern + @"\b";
            return new Regex(pattern, IgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
        }
    }
}
