// Written from its callers (no part holds it): what MifConverter keeps in the working folder between import and export
// (the MIF skeleton that MEDCreator split off, the character format catalog read from it and the paragraph format catalog).
using System;

namespace RentaZo.DocConverters.MIF
{
    [Serializable]
    internal class MED
    {
        public MED(string med, FormatCatalog fontCatalog, FormatCatalog pgfFontCatalog)
        {
            Med = med;
            FontCatalog = fontCatalog;
            PgfFontCatalog = pgfFontCatalog;
        }

        /// <summary>The skeleton: an XML of the MIF statements that hold no text, each statement's MIF text as its content.</summary>
        public string Med { get; private set; }

        public FormatCatalog FontCatalog { get; private set; }

        public FormatCatalog PgfFontCatalog { get; private set; }
    }
}
