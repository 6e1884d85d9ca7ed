using System.Collections.Generic;
using RentaZo.CommonControls.RegexAssistant.Models;

namespace RentaZo.CommonControls.RegexAssistant.Helpers
{
    /// <summary>
    /// The regex library's built-in entries (in no part of the first commit, nor their data: the list is empty until
    /// they are supplied; the assistant's jobs use custom entries and typed patterns).
    /// </summary>
    public static class BuiltInRegexHelper
    {
        public static List<RegexLibraryUIItem> BuiltInRegexLibrary { get; } = new List<RegexLibraryUIItem>();
    }
}
