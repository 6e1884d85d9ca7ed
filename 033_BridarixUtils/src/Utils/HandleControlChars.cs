using System.Linq;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// Handling of control characters (tabs, line breaks, other C0/C1 codes) that can reach single-line text
    /// fields by pasting.
    /// </summary>
    public static class HandleControlChars
    {
        /// <summary>
        /// The text without its control characters; the same string when it holds none (so a text box given it
        /// back sees no change), null stays null.
        /// </summary>
        public static string RemoveControlChars(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.Any(char.IsControl))
                return text;
            return new string(text.Where(c => !char.IsControl(c)).ToArray());
        }
    }
}
