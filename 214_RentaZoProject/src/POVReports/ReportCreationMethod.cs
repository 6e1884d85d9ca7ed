using System.Xml.Serialization;

namespace RentaZo.Project.POVReports
{
    /// <summary>
    /// Records where a report was created from.
    /// </summary>
    public enum ReportCreationMethod
    {
        [XmlEnum("ReportCreationMethodFromManual")]
        Manual,

        [XmlEnum("ReportCreationMethodFromContentProvider")]
        ContentProvider,

        [XmlEnum("ReportCreationMethodFromAutomatedAction")]
        AutomatedAction,

        [XmlEnum("ReportCreationMethodFromWSAPI")]
        WSAPI,

        /// <summary>
        /// Unknown has no XmlEnum attribute, so it serializes as its member name.
        /// </summary>
        Unknown,

        /// <summary>
        /// 120's EditDistanceReportForDocumentCtrl: a report made for documents picked in the project's resources (one
        /// detail row a document). After Unknown, so the values above keep their numbers.
        /// </summary>
        DocumentsSelectedInProjectResources
    }
}
