/*
 * Maps the API model's compatibility and track-changes enums to the OpenXML framework's own enums
 * and back. The methods come in inverse pairs, so every named value survives a round trip. A value
 * outside the listed cases, such as an undefined cast integer, throws ArgumentOutOfRangeException
 * naming the argument.
 */
using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using RentaZo.Server.Api.DocConverters.Model.Docx;
using RentaZo.DocConverters.OpenXML.Common;
using static RentaZo.DocConverters.OpenXML.Framework.OpenXMLFramework;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	public static class OpenXmlFrameworkConverterExtensions
	{
		/// <summary>
		/// All keeps both alternate-content branches. Original imports the most recent alternate
		/// content. Office2007 keeps only the fallback branch.
		/// </summary>
		public static CompatibilityHandlingDuringImport ToCompatibilityHandlingDuringImport
			(this OfficeCompatibility compatibilityType)
		{
			switch (compatibilityType)
			{
				case OfficeCompatibility.All:
					return CompatibilityHandlingDuringImport.KeepAndImportBothBranches;
				case OfficeCompatibility.Original:
					return CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
				case OfficeCompatibility.Office2007:
					return CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
				default:
					throw new ArgumentOutOfRangeException(nameof(compatibilityType), compatibilityType, null);
			}
		}

		/// <summary>
		/// This is the exact inverse of the mapping above.
		/// </summary>
		public static OfficeCompatibility ToCompatibilityType
			(this CompatibilityHandlingDuringImport compatibility)
		{
			switch (compatibility)
			{
				case CompatibilityHandlingDuringImport.KeepAndImportBothBranches:
					return OfficeCompatibility.All;
				case CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent:
					return OfficeCompatibility.Original;
				case CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch:
					return OfficeCompatibility.Office2007;
				default:
					throw new ArgumentOutOfRangeException(nameof(compatibility), compatibility, null);
			}
		}

		/// <summary>
		/// The three import modes map one-to-one onto members with the same names.
		/// </summary>
		public static OpenXMLTrackChangesImportType ToOpenXMLTrackChangesImportType
			(this TrackChangesImportType trackChangesImportType)
		{
			switch (trackChangesImportType)
			{
				case TrackChangesImportType.Accept:
					return OpenXMLTrackChangesImportType.Accept;
				case TrackChangesImportType.Reject:
					return OpenXMLTrackChangesImportType.Reject;
				case TrackChangesImportType.Import:
					return OpenXMLTrackChangesImportType.Import;
				default:
					throw new ArgumentOutOfRangeException(nameof(trackChangesImportType), trackChangesImportType, null);
			}
		}

		/// <summary>
		/// This is the inverse of the import mapping, again by matching names.
		/// </summary>
		public static TrackChangesImportType ToTrackChangesImportType
			(this OpenXMLTrackChangesImportType openXmlTrackChangesImportType)
		{
			switch (openXmlTrackChangesImportType)
			{
				case OpenXMLTrackChangesImportType.Accept:
					return TrackChangesImportType.Accept;
				case OpenXMLTrackChangesImportType.Reject:
					return TrackChangesImportType.Reject;
				case OpenXMLTrackChangesImportType.Import:
					return TrackChangesImportType.Import;
				default:
					throw new ArgumentOutOfRangeException(nameof(openXmlTrackChangesImportType), openXmlTrackChangesImportType, null);
			}
		}

		/// <summary>
		/// The names differ here: Accept becomes GlobalOptions and Export becomes ChangeTracked,
		/// while Final stays Final.
		/// </summary>
		public static OpenXMLTrackChangesExportType ToOpenXMLTrackChangesExportType
			(this TrackChangesExportType trackChangesExportType)
		{
			switch (trackChangesExportType)
			{
				case TrackChangesExportType.Accept:
					return OpenXMLTrackChangesExportType.GlobalOptions;
				case TrackChangesExportType.Final:
					return OpenXMLTrackChangesExportType.Final;
				case TrackChangesExportType.Export:
					return OpenXMLTrackChangesExportType.ChangeTracked;
				default:
					throw new ArgumentOutOfRangeException(nameof(trackChangesExportType), trackChangesExportType, null);
			}
		}

		/// <summary>
		/// This reverses the export mapping, so GlobalOptions returns to Accept and ChangeTracked
		/// returns to Export.
		/// </summary>
		public static TrackChangesExportType ToTrackChangesExportType
			(this OpenXMLTrackChangesExportType openXmlTrackChangesExportType)
		{
			switch (openXmlTrackChangesExportType)
			{
				case OpenXMLTrackChangesExportType.GlobalOptions:
					return TrackChangesExportType.Accept;
				case OpenXMLTrackChangesExportType.Final:
					return TrackChangesExportType.Final;
				case OpenXMLTrackChangesExportType.ChangeTracked:
					return TrackChangesExportType.Export;
				default:
					throw new ArgumentOutOfRangeException(nameof(openXmlTrackChangesExportType), openXmlTrackChangesExportType, null);
			}
		}
	}
}
