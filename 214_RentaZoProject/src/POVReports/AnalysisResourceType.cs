/*
 * Names the resource kind of an analysis row; each XmlEnum sets the name written to XML.
 */
using System.Xml.Serialization;

namespace RentaZo.Project.POVReports
{
    public enum AnalysisResourceType
    {
        [XmlEnum("AnalysisRowTM")] TranslationMemory,
        [XmlEnum("AnalysisRowCorpus")] Corpus,
        [XmlEnum("AnalysisRowEmbeddedFuzzy")] EmbeddedFuzzy
    }
}
