/*
 * Small SectionText helpers: an emptiness test, and wrapping a raw string in a new SectionText.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    internal static class SectionTextHelper
    {
        public static bool HasValue(SectionText sectionText)
        {
            // Null counts as empty, so callers need no separate null check.
            return sectionText != null && sectionText.Length > 0;
        }

        public static SectionText RawFromString(string value)
        {
            SectionText sectionText = new SectionText();
            //Force to pretend xml to avoid translating escaped char
            sectionText.AppendString(value, false);
            return sectionText;
        }
    }
}
