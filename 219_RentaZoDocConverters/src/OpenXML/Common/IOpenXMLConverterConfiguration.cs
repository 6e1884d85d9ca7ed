using RentaZo.DocConverters.XML;

namespace RentaZo.DocConverters.OpenXML.Common
{
    /// <summary>
    /// These are additional settings used by the OpenXML converters.
    /// </summary>
    public interface IOpenXMLConverterConfiguration
    {
        /// <summary>
        /// Generic XML filter settings applied to the parts inside the package.
        /// </summary>
        XmlFilterConfiguration_v2 XMLConfiguration { get; }

        /// <summary>
        /// When true, alternate content branches are dropped and only the fallback branch is kept
        /// and imported.
        /// </summary>
        bool KeepAndImportOnlyFallbackBranch { get; }

        OpenXMLTrackChangesImportType TrackChangesImportType { get; }

        OpenXMLTrackChangesExportType TrackChangesExportType { get; }
    }
}
