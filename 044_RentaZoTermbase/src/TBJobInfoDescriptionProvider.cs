/*
 * Produces a localized one-line description of a termbase import or export job. The action text is
 * a resource format string, and the file format text and termbase name are inserted into it.
 */
using System;
using System.Text;
using RentaZo.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	public static class TBJobInfoDescriptionProvider
	{
		public enum Actions
		{
			Import,
			Export
		}

		/// <summary>
		/// Each alias has the same value as its main member, so the switch in GetDescription
		/// handles the aliases through the same cases.
		/// </summary>
		public enum FileFormats
		{
			CSV,
			XLSX,
			MultiTerm,
			TBX,
			TMX,
			Unknown,
			// Other names 209's TBImporter uses (Excel: the .xls/.xlsx import, described as XLSX).
			Csv = CSV,
			Excel = XLSX,
			Multiterm = MultiTerm,
			Tbx = TBX,
			Tmx = TMX
		}

		public static string GetDescription(string tbName, Actions action, FileFormats fileFormat)
		{
			var actionDescription = string.Empty;
			switch (action)
			{
				case Actions.Import:
					actionDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.Actions.Import");
					break;
				case Actions.Export:
					actionDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.Actions.Export");
					break;
				default:
					throw new InvalidOperationException(string.Format("Switch has no branch for {0} {1}", typeof(Actions), action));
			}

			var fileFormatDescription = string.Empty;
			// Unknown has no case here, so it ends in the default branch and throws
			// InvalidOperationException.
			switch (fileFormat)
			{
				case FileFormats.CSV:
					fileFormatDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.FileFormats.CSV");
					break;
				case FileFormats.XLSX:
					fileFormatDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.FileFormats.XLSX");
					break;
				case FileFormats.MultiTerm:
					fileFormatDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.FileFormats.MultiTerm");
					break;
				case FileFormats.TBX:
					fileFormatDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.FileFormats.TBX");
					break;
				case FileFormats.TMX:
					fileFormatDescription = RentaZoResourceManager.Instance.GetString("TB.JobInfo.FileFormats.TMX");
					break;
				default:
					throw new InvalidOperationException(string.Format("Switch has no branch for {0} {1}", typeof(FileFormats), fileFormat));
			}
			var tbNameDescription = tbName;
			// Placeholder {0} receives the format text and {1} the termbase name. A resource
			// string that uses any higher placeholder makes string.Format throw FormatException.
			var result = string.Format(actionDescription, fileFormatDescription, tbNameDescription);
			return result;
		}
	}
}
