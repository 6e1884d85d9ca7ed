/*
 * Bundles the uninterpreted formatting elements by key, the font substitution data, the target
 * language and the paragraph and character style maps so they travel as one argument. The setters
 * are private, so only the constructor assigns them, but it stores the caller's dictionary
 * references, so later changes by the caller remain visible.
 */
using System.Collections.Generic;

using RentaZo.DocConverterFramework.Sdk.FontSubstitution;

namespace RentaZo.DocConverters.IDML
{
    class InfoNeedForDecatalogizeUFs
    {
        internal Dictionary<string, IdmlElement> UninterpretedFormatting { get; private set; }
        internal FontSubstitutionData FontSubstitutionData { get; private set; }
        internal string TargetLanguage { get; private set; }
        internal Dictionary<string, Style> ParagraphStyles { get; private set; }
        internal Dictionary<string, Style> CharacterStyles { get; private set; }

        public InfoNeedForDecatalogizeUFs(Dictionary<string, IdmlElement> uninterpretedFormatting, FontSubstitutionData fontSubstitutionData, string targetLanguage, Dictionary<string, Style> paragraphStyles, Dictionary<string, Style> characterStyles)
        {
            UninterpretedFormatting = uninterpretedFormatting;
            FontSubstitutionData = fontSubstitutionData;
            TargetLanguage = targetLanguage;
            ParagraphStyles = paragraphStyles;
            CharacterStyles = characterStyles;
        }
    }
}
