using System;
using RentaZo.Server.Api.DocConverters.Model.Common;
using RentaZo.Server.Api.DocConverters.Model.Docx;
using RentaZo.DocConverters.OpenXML.Common;
using OpenXMLFramework;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	/// <summary>
	/// Maps the server's settings enums to and from the converter's enums; each pair of methods is
	/// an exact inverse, so a value survives a round trip unchanged.
	/// </summary>
	public static class OpenXmlFrameworkConverterExtensions
	{
		/// <summary>
		/// Newest compatibility imports every alternate content, 2010 keeps only the most recent
		/// branch, and 2007 imports only the fallback branch.
		/// </summary>
		public static CompatibilityHandlingDuringImport ToCompatibilityHandlingDuringImport
			(this OfficeCompatibility compatibilityType)
		{
			switch (compatibilityType)
			{
				case OfficeCompatibility.LatestExistingOffice:
					return CompatibilityHandlingDuringImport.ImportAllAlternateContents;
				case OfficeCompatibility.Office2010:
					return CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent;
				case OfficeCompatibility.Office2007:
					return CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch;
				// Any value without a case, including a member added to the enum later, throws
				// instead of falling back to a default, so new members need a case here and in the
				// reverse method.
				default:
					throw new ArgumentOutOfRangeException(nameof(compatibilityType), compatibilityType, null);
			}
		}

		public static OfficeCompatibility ToCompatibilityType
			(this CompatibilityHandlingDuringImport compatibility)
		{
			switch (compatibility)
			{
				case CompatibilityHandlingDuringImport.ImportAllAlternateContents:
					return OfficeCompatibility.LatestExistingOffice;
				case CompatibilityHandlingDuringImport.ImportMostRecentAlternateContent:
					return OfficeCompatibility.Office2010;
				case CompatibilityHandlingDuringImport.KeepAndImportOnlyFallbackBranch:
					return OfficeCompatibility.Office2007;
				default:
					throw new ArgumentOutOfRangeException(nameof(compatibility), compatibility, null);
			}
		}

		/// <summary>
		/// Members map one to one by name; the enums are distinct types, so the mapping is written
		/// out rather than cast.
		/// </summary>
		public static OpenXMLTrackChangesImportType ToOpenXMLTrackChangesImportType
			(this TrackChangesImportType trackChangesImportType)
		{
			switch (trackChangesImportType)
			{
				case TrackChangesImportType.Skip:
					return OpenXMLTrackChangesImportType.Skip;
				case TrackChangesImportType.HandleIfPossible:
					return OpenXMLTrackChangesImportType.HandleIfPossible;
				case TrackChangesImportType.HandleWithLimitations:
					return OpenXMLTrackChangesImportType.HandleWithLimitations;
				default:
					throw new ArgumentOutOfRangeException(nameof(trackChangesImportType), trackChangesImportType, null);
			}
		}

		public static TrackChangesImportType ToTrackChangesImportType
			(this OpenXMLTrackChangesImportType openXmlTrackChangesImportType)
		{
			switch (openXmlTrackChangesImportType)
			{
				case OpenXMLTrackChangesImportType.Skip:
					return TrackChangesImportType.Skip;
				case OpenXMLTrackChangesImportType.HandleIfPossible:
					return TrackChangesImportType.HandleIfPossible;
				case OpenXMLTrackChangesImportType.HandleWithLimitations:
					return TrackChangesImportType.HandleWithLimitations;
				default:
					throw new ArgumentOutOfRangeException(nameof(openXmlTrackChangesImportType), openXmlTrackChangesImportType, null);
			}
		}

		/// <summary>
		/// Export has AllAsRemoved where import has HandleWithLimitations, so the import and export
		/// enums cannot share one mapping.
		/// </summary>
		public static OpenXMLTrackChangesExportType ToOpenXMLTrackChangesExportType
			(this TrackChangesExportType trackChangesExportType)
		{
			switch (trackChangesExportType)
			{
				case TrackChangesExportType.Skip:
					return OpenXMLTrackChangesExportType.Skip;
				case TrackChangesExportType.AllAsRemoved:
					return OpenXMLTrackChangesExportType.AllAsRemoved;
				case TrackChangesExportType.HandleIfPossible:
					return OpenXMLTrackChangesExportType.HandleIfPossible;
				default:
					throw new ArgumentOutOfRangeException(nameof(trackChangesExportType), trackChangesExportType, null);
			}
		}

		public static TrackChangesExportType ToTrackChangesExportType
			(this OpenXMLTrackChangesExportType openXmlTrackChangesExportType)
		{
			switch (openXmlTrackChangesExportType)
			{
				case OpenXMLTrackChangesExportType.Skip:
					return TrackChangesExportType.Skip;
				case OpenXMLTrackChangesExportType.AllAsRemoved:
					return TrackChangesExportType.AllAsRemoved;
				case OpenXMLTrackChangesExportType.HandleIfPossible:
					return TrackChangesExportType.HandleIfPossible;
				default:
					throw new ArgumentOutOfRangeException(nameof(openXmlTrackChangesExportType), openXmlTrackChangesExportType, null);
			}
		}
	}
}
