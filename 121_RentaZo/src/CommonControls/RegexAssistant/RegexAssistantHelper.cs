using System;
using System.Text.RegularExpressions;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, the regex assistant's view models.)
    /// </summary>
    public static class RegexAssistantHelper
    {
        /// <summary>True when the pattern parses as a .NET regular expression.</summary>
        public static bool IsValidRegexExpression(string pattern)
        {
            try
            {
                new Regex(pattern);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
