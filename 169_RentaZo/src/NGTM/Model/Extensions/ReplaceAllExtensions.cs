/*
 * Converts the old engine's search-side value into the NGTM replace-all type: source maps to
 * replace in source, target to replace in target, and source combined with target to replace in
 * both.
 */
namespace NGTM.Model.Extensions
{
    public static class ReplaceAllExtensions
    {
        public static Commands.ReplaceAll.ReplaceAllType ToNGTMReplaceAllType(this RentaZo.TranslationMemory.Common.SearchSideTM replaceAllTypeOld)
        {
            // This default is also what any value other than the three tested ones returns, so
            // such values end up as replace in both.
            Commands.ReplaceAll.ReplaceAllType replaceAllType = Commands.ReplaceAll.ReplaceAllType.ReplaceInBoth;

            if (replaceAllTypeOld == RentaZo.TranslationMemory.Common.SearchSideTM.source)
                replaceAllType = Commands.ReplaceAll.ReplaceAllType.ReplaceInSource;
            else if (replaceAllTypeOld == RentaZo.TranslationMemory.Common.SearchSideTM.target)
                replaceAllType = Commands.ReplaceAll.ReplaceAllType.ReplaceInTarget;
            else if (replaceAllTypeOld == (RentaZo.TranslationMemory.Common.SearchSideTM.source | RentaZo.TranslationMemory.Common.SearchSideTM.target))
                replaceAllType = Commands.ReplaceAll.ReplaceAllType.ReplaceInBoth;

            return replaceAllType;
        }
    }
}
