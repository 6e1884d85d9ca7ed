/*
 * Lists the script families used for font substitution, with each member given an explicit number
 * from 0 to 31 so that stored values keep their meaning.
 */
namespace RentaZo.DocConverterFramework.Sdk.FontSubstitution
{
    public enum ScriptFamiliesEnum
    {
        Latin = 0,
        Greek = 1,
        Cyrillic = 2,
        ChineseSimplified = 3,
        ChineseTraditional = 4,
        Japanese = 5,
        Korean = 6,
        Arabic = 7,
        Hebrew = 8,
        Bengali = 9,
        Devanagari = 10, // Hindi
        Gujarati = 11,
        Gurmukhi = 12,
        Kannada = 13,
        Malayalam = 14,
        Tamil = 15,
        Telugu = 16,
        Armenian = 17,
        Georgian = 18,
        Khmer = 19,
        Lao = 20,
        Oriya = 21,
        Sinhala = 22,
        Ethiopic = 23,
        Myanmar = 24,
        Thai = 25,
        CanadianSyllabics = 26,
        Klingon = 27,
        /// <summary>
        /// Values 28 to 30 are group headers mixed into the same numbering as the scripts. A new
        /// member needs an unused number so that no existing value shifts.
        /// </summary>
        AlphabeticScriptGroupHeader = 28,
        EastAsianScriptGroupHeader = 29,
        ComplexScriptGroupHeader = 30,
        OtherScripts = 31,
    }
}
