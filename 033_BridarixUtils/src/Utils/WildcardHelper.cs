using System.Linq;
using System.Text.RegularExpressions;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// Matching of strings (file paths) against '*' wildcard patterns.
    /// </summary>
    public static class WildcardHelper
    {
        /// <summary>
        /// True if <paramref name="s"/> matches one of the ';'-separated '*' patterns, case-insensitively;
        /// an empty or null pattern matches everything.
        /// </summary>
        public static bool StringMatchesWildcardPattern(string s, string pattern)
        {
            if (string.IsNullOrEmpty(pattern))
                return true;
            return pattern.Split(';').Where(p => p.Trim().Length > 0).Any(p =>
                Regex.IsMatch(s ?? "", "^" + Regex.Escape(p.Trim()).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase));
        }
    }
}
