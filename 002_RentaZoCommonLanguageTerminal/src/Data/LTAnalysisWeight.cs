/*
 * The constants list the Key texts this type names, from ranges such as "85-94" to Exact,
 * Repetition and NoMatch. Key and Value form a serializable pair, and XmlAnyElement keeps
 * unrecognized XML elements through a round trip.
 */
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public struct LTAnalysisWeight
    {
        public const string Match50_74 = "50-74";
        public const string Match75_84 = "75-84";
        public const string Match85_94 = "85-94";
        public const string Match95_99 = "95-99";
        public const string ContextMatch = "Context";
        public const string ExactMatch = "Exact";
        public const string NoMatch = "NoMatch";
        public const string Repetition = "Repetition";
        public const string XTranslated = "XTranslated";

        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public string Key;

        public int Value;
    }
}
