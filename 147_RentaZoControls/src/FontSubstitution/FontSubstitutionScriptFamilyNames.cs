/*
 * Supplies localized display entries for the font-substitution script families, split into four
 * groups (alphabetic, East Asian, complex, other), plus one header entry per group. Two static
 * tables are filled once, when the class is first used, by looking up each display name in the
 * resource manager and pairing it with its enum value. Each group method filters the main table by
 * a fixed set of enum values and returns the matches as a new list, in table order. A caller
 * typically fetches a group's header with GetGroupHeaderDisplayEntry and then that group's
 * entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk.FontSubstitution;
using RentaZo.Common;

namespace RentaZo.Controls.FontSubstitution
{
    internal class FontSubstitutionScriptFamilyNames
    {
        /// <summary>
        /// Master table of the 28 selectable script families. The order here is the order every
        /// group method returns, so reordering these lines reorders the lists built from them. Each
        /// of the 28 enum values is claimed by exactly one of the four group filters below. A
        /// family added here shows up in no group until its value is also added to one filter.
        /// Names are resolved once, at type initialization, so a later UI-culture change does not
        /// update them.
        /// </summary>
        private static List<DisplayScriptFamily> ScriptFamilyDisplayEntries = new List<DisplayScriptFamily>()
        {
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.LatinScriptName"), ScriptFamiliesEnum.Latin),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.GreekScriptName"), ScriptFamiliesEnum.Greek),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.CyrillicScriptName"), ScriptFamiliesEnum.Cyrillic),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.ChineseSimplifiedScriptName"), ScriptFamiliesEnum.ChineseSimplified),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.ChineseTraditionalScriptName"), ScriptFamiliesEnum.ChineseTraditional),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.JapaneseScriptName"), ScriptFamiliesEnum.Japanese),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.KoreanScriptName"), ScriptFamiliesEnum.Korean),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.ArabicScriptName"), ScriptFamiliesEnum.Arabic),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.HebrewScriptName"), ScriptFamiliesEnum.Hebrew),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.BengaliScriptName"), ScriptFamiliesEnum.Bengali),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.DevanagariScriptName"), ScriptFamiliesEnum.Devanagari),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.GujaratiScriptName"), ScriptFamiliesEnum.Gujarati),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.GurmukhiScriptName"), ScriptFamiliesEnum.Gurmukhi),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.KannadaScriptName"), ScriptFamiliesEnum.Kannada),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.MalayalamScriptName"), ScriptFamiliesEnum.Malayalam),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.TamilScriptName"), ScriptFamiliesEnum.Tamil),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.TeluguScriptName"), ScriptFamiliesEnum.Telugu),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.ArmenianScriptName"), ScriptFamiliesEnum.Armenian),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.GeorgianScriptName"), ScriptFamiliesEnum.Georgian),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.KhmerScriptName"), ScriptFamiliesEnum.Khmer),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.LaoScriptName"), ScriptFamiliesEnum.Lao),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.OriyaScriptName"), ScriptFamiliesEnum.Oriya),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.SinhalaScriptName"), ScriptFamiliesEnum.Sinhala),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.EthiopicScriptName"), ScriptFamiliesEnum.Ethiopic),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.MyanmarScriptName"), ScriptFamiliesEnum.Myanmar),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.ThaiScriptName"), ScriptFamiliesEnum.Thai),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.CanadianSyllabicsScriptName"), ScriptFamiliesEnum.CanadianSyllabics),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.KlingonScriptName"), ScriptFamiliesEnum.Klingon)
        };

        /// <summary>
        /// Header entries, one per group, looked up by GetGroupHeaderDisplayEntry. They are kept
        /// apart from the family table, so no group method ever returns a header. The OtherScripts
        /// value serves as the header for the fourth group even though it carries no "Header"
        /// suffix.
        /// </summary>
        private static List<DisplayScriptFamily> ScriptGroupHeaders = new List<DisplayScriptFamily>()
        {
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.AlphabeticHeader"), ScriptFamiliesEnum.AlphabeticScriptGroupHeader),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.EastAsianHeader"), ScriptFamiliesEnum.EastAsianScriptGroupHeader),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.ComplexScriptsHeader"), ScriptFamiliesEnum.ComplexScriptGroupHeader),
            new DisplayScriptFamily(RentaZoResourceManager.Instance.GetString("FontSubstitutionScriptFamilyNames.OtherScriptsScriptName"), ScriptFamiliesEnum.OtherScripts)
        };


        /// <summary>
        /// Returns the Latin, Greek and Cyrillic entries, in that table order. ToList builds a
        /// fresh list on each call, so adding or removing items in the result leaves the static
        /// table unchanged.
        /// </summary>
        public static List<DisplayScriptFamily> GetAlphabeticScriptFamilyDisplayEntries()
        {
            // The filter walks all 28 entries and keeps those whose enum matches one of the three
            // values. Because Latin comes first in the table, it is always the first item of the
            // result.
            return ScriptFamilyDisplayEntries.Where(x => x.ScriptFamilyEnum == ScriptFamiliesEnum.Latin ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Greek || x.ScriptFamilyEnum == ScriptFamiliesEnum.Cyrillic).ToList();
        }

        /// <summary>
        /// Returns the four East Asian entries: Simplified Chinese, Traditional Chinese, Japanese
        /// and Korean, in table order.
        /// </summary>
        public static List<DisplayScriptFamily> GetEastAsianScriptFamilyDisplayEntries()
        {
            // The predicate is a plain OR of enum comparisons, so the filter's order has no
            // effect. Output order comes only from the table, so Simplified Chinese precedes
            // Traditional Chinese, for example.
            return ScriptFamilyDisplayEntries.Where(x => x.ScriptFamilyEnum == ScriptFamiliesEnum.ChineseSimplified ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.ChineseTraditional || x.ScriptFamilyEnum == ScriptFamiliesEnum.Japanese ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Korean).ToList();
        }

        /// <summary>
        /// Returns only Arabic and Hebrew. The other families with complex shaping, such as the
        /// Indic and Southeast Asian ones, are placed in the "other" group by the code below, not
        /// here.
        /// </summary>
        public static List<DisplayScriptFamily> GetComplexScriptFamilyDisplayEntries()
        {
            return ScriptFamilyDisplayEntries.Where(x => x.ScriptFamilyEnum == ScriptFamiliesEnum.Arabic ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Hebrew).ToList();
        }

        /// <summary>
        /// Returns the remaining 19 families, from Bengali through Klingon, in table order.
        /// </summary>
        public static List<DisplayScriptFamily> GetOtherScriptFamilyDisplayEntries()
        {
            // This predicate lists exactly the families not claimed by the three filters above.
            // Together the four filters cover all 28 table entries with no overlap. Any family
            // moved to another group must be removed from this list as well, or it will appear in
            // both.
            return ScriptFamilyDisplayEntries.Where(x => x.ScriptFamilyEnum == ScriptFamiliesEnum.Bengali ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Devanagari ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Gujarati ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Gurmukhi ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Kannada ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Malayalam ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Tamil ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Telugu ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Armenian ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Georgian ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Khmer ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Lao ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Oriya ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Sinhala ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Ethiopic ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Myanmar ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Thai ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.CanadianSyllabics ||
                                            x.ScriptFamilyEnum == ScriptFamiliesEnum.Klingon).ToList();
        }

        /// <summary>
        /// Returns the header entry whose enum equals headerType. Only the four values in
        /// ScriptGroupHeaders have a match. Passing a family value such as Latin, or any other
        /// value, finds nothing.
        /// </summary>
        public static DisplayScriptFamily GetGroupHeaderDisplayEntry(ScriptFamiliesEnum headerType)
        {
            // First throws InvalidOperationException when no header matches, so callers must pass
            // one of the four header values. If two headers ever shared a value, only the earlier
            // one in the list would be returned.
            return ScriptGroupHeaders.Where(x => x.ScriptFamilyEnum == headerType).First();
        }
    }
}
