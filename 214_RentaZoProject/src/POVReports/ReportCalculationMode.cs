/*
 * Chooses whether report figures count segments, words or characters, with XML names set by
 * XmlEnum.
 */
using System.Xml.Serialization;

namespace RentaZo.Project.POVReports;
public enum ReportCalculationMode
{
    [XmlEnum("AnalysisRowSegments")]
    Segments,

    [XmlEnum("AnalysisRowWords")]
    Words,

    [XmlEnum("AnalysisRowCharacters")]
    Characters
}
