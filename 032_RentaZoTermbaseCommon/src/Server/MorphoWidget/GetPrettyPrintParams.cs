/*
 * Serializable request for one entry's pretty print, given by termbase GUID and entry id. It also
 * carries the locale, display language, UTC offset and morpho service URL, and the constructor
 * copies each argument unchanged.
 */
using System;

namespace RentaZo.Termbase.Common.Server.MorphoWidget
{
    [Serializable]
    public class GetPrettyPrintParams
    {
        /// <summary>
        /// Locale comes before dispLang here, unlike the property order below; both are strings, so
        /// swapping them compiles without warning.
        /// </summary>
        public GetPrettyPrintParams(Guid tbGuid, int entryId, string locale, string dispLang, int utcOffset, string morphoServiceUrl)
        {
            TbGuid = tbGuid;
            EntryId = entryId;
            Locale = locale;
            DispLang = dispLang;
            UtcOffset = utcOffset;
            MorphoServiceUrl = morphoServiceUrl;
        }

        public Guid TbGuid { get; set; }
        public int EntryId { get; set; }
        public string DispLang { get; set; }
        public string Locale { get; set; }
        public int UtcOffset { get; set; }
        public string MorphoServiceUrl { get; set; }
    }
}
