using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.PseudoMT
{
    /// <summary>
    /// Extension methods to help tidy up PseudoMT
    /// </summary>
    public static class PseudoMTExtensionMethods
    {
        /// <summary>
        /// Returns true if two language pairs have the same language code
        /// </summary>
        /// <param name="langPair">Language pair we're comparing against</param>
        /// <param name="toCompareTo">Language pair that we are comparing language codes to</param>
        /// <returns>True if the compared language codes are the same</returns>
        public static bool EqualsExtension(this LangCodePair langPair, LangCodePair toCompareTo)
        {
            // Only the source and target codes are compared. Both must match, and other members of
            // the pairs are ignored.
            if (langPair.SourceLangCode != toCompareTo.SourceLangCode)
                return false;
            if (langPair.TargetLangCode != toCompareTo.TargetLangCode)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the longname of the language
        /// </summary>
        public static string ToStringExtension(this LangCodePair langPair)
        {
            // The resource format gets the source long name as {0} and the target long name as
            // {1}. Text with those placeholders swapped changes the shown order.
            return string.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.CodePairLongName"), Addins.Common.Utils.Language.GetLongName(langPair.SourceLangCode), Addins.Common.Utils.Language.GetLongName(langPair.TargetLangCode));
        }
    }
}
