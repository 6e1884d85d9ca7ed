using System.Linq;
using RentaZo.CommonControls.RegexAssistant.Models;

namespace RentaZo.CommonControls.RegexAssistant.Helpers
{
    /// <summary>
    /// Looks library entries up by name (in no part of the first commit; written from the regex assistant's view models).
    /// </summary>
    public static class RegexLibraryHelper
    {
        /// <summary>The custom entry of that name, or null.</summary>
        public static RegexLibraryItem GetCustomLibraryItemByName(RegexLibrary regexLibrary, string name)
        {
            RegexLibraryItem item = null;
            if (name != null)
                regexLibrary.CustomRegexLibrary?.TryGetValue(name, out item);
            return item;
        }

        /// <summary>The built-in entry of that name, or null.</summary>
        public static RegexLibraryUIItem GetBuiltInLibraryItemByName(string name)
        {
            return BuiltInRegexHelper.BuiltInRegexLibrary.FirstOrDefault(x => x.Name == name);
        }
    }
}
