using System;
using RentaZo.DocConverters.OpenXML.Common;
using RentaZo.Server.Api.DocConverters.Model.Common;
using RentaZo.Server.Api.DocConverters.Model.Docx;
using CompatibilityHandlingDuringImport = RentaZo.DocConverters.OpenXML.Framework.OpenXMLFramework.CompatibilityHandlingDuringImport;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// The mapping between the server's settings enums and the converter's that the configuration calls.
    /// 094's OpenXmlFrameworkConverterExtensions does this for other versions of both enums (it stays out of
    /// the build); this is the same mapping, each pair an exact inverse, in the names the built enums have.
    /// </summary>
    internal static class DocxSettingsEnumMapping
    {
        public static CompatibilityHandlingDuringImport ToCompatibilityHandlingDuringImport(this OfficeCompatibility value)
        {
            switch (value)
            {
                case OfficeCompatibility.All: return CompatibilityHandlingDuringImport.ImportAllAlternateContents;
                case OfficeCompatibility.Original: return CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
                case OfficeCompatibility.Office2007: return CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public static OfficeCompatibility ToCompatibilityType(this CompatibilityHandlingDuringImport value)
        {
            switch (value)
            {
                case CompatibilityHandlingDuringImport.ImportAllAlternateContents: return OfficeCompatibility.All;
                case CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent: return OfficeCompatibility.Original;
                case CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch: return OfficeCompatibility.Office2007;
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public static OpenXMLTrackChangesImportType ToOpenXMLTrackChangesImportType(this TrackChangesImportType value)
        {
            switch (value)
            {
                case TrackChangesImportType.Accept: return OpenXMLTrackChangesImportType.Accept;
                case TrackChangesImportType.Reject: return OpenXMLTrackChangesImportType.Reject;
                case TrackChangesImportType.Import: return OpenXMLTrackChangesImportType.Import;
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public static TrackChangesImportType ToTrackChangesImportType(this OpenXMLTrackChangesImportType value)
        {
            switch (value)
            {
                case OpenXMLTrackChangesImportType.Accept: return TrackChangesImportType.Accept;
                case OpenXMLTrackChangesImportType.Reject: return TrackChangesImportType.Reject;
                case OpenXMLTrackChangesImportType.Import: return TrackChangesImportType.Import;
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public static OpenXMLTrackChangesExportType ToOpenXMLTrackChangesExportType(this TrackChangesExportType value)
        {
            switch (value)
            {
                case TrackChangesExportType.Accept: return OpenXMLTrackChangesExportType.GlobalOptions;
                case TrackChangesExportType.Final: return OpenXMLTrackChangesExportType.Final;
                case TrackChangesExportType.Export: return OpenXMLTrackChangesExportType.ChangeTracked;
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public static TrackChangesExportType ToTrackChangesExportType(this OpenXMLTrackChangesExportType value)
        {
            switch (value)
            {
                case OpenXMLTrackChangesExportType.GlobalOptions: return TrackChangesExportType.Accept;
                case OpenXMLTrackChangesExportType.Final: return TrackChangesExportType.Final;
                case OpenXMLTrackChangesExportType.ChangeTracked: return TrackChangesExportType.Export;
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }
    }
}
