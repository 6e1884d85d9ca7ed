using System.Collections.Generic;
using System.Linq;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import {
	/// <summary>
	/// (In no part; written from its caller, ImportTMFilesListViewModel's batch settings for the selected CSV/TSV files,
	/// after TMXBatchSettingsModel.) The delimiter the selected files share; NotSet when they differ, which keeps each
	/// file's own.
	/// </summary>
	public class CSVBatchSettingsModel {
		public CsvBatchDelimiterType Delimiter = CsvBatchDelimiterType.NotSet;
		/// <summary>The delimiter when Delimiter is Other.</summary>
		public string OtherDelimiter = string.Empty;

		public CSVBatchSettingsModel(List<TMImportConfiguration> settingsList) {
			List<char> delimiters = settingsList.Select(s => s.Delimiter).Distinct().ToList();
			if (delimiters.Count == 1) {
				Delimiter = delimiterType(delimiters[0]);
				if (Delimiter == CsvBatchDelimiterType.Other) OtherDelimiter = delimiters[0].ToString();
			}
		}

		private static CsvBatchDelimiterType delimiterType(char delimiter) {
			switch (delimiter) {
				case '\t': return CsvBatchDelimiterType.Tab;
				case ',': return CsvBatchDelimiterType.Comma;
				case ';': return CsvBatchDelimiterType.Semicolon;
				default: return CsvBatchDelimiterType.Other;
			}
		}

		/// <summary>
		/// Check if the import settings were modified.
		/// </summary>
		public bool AnyChanges(TMImportConfiguration currentSetting, TMImportConfiguration modifiedSettings) {
			return currentSetting.Delimiter != modifiedSettings.Delimiter;
		}

		/// <summary>
		/// A copy of the file's settings with the delimiter chosen here (NotSet, or Other without a character, keeps the
		/// file's own).
		/// </summary>
		public TMImportConfiguration GetModifiedImportSettings(TMImportConfiguration currentSetting) {
			char delimiter = currentSetting.Delimiter;
			switch (Delimiter) {
				case CsvBatchDelimiterType.Tab: delimiter = '\t'; break;
				case CsvBatchDelimiterType.Comma: delimiter = ','; break;
				case CsvBatchDelimiterType.Semicolon: delimiter = ';'; break;
				case CsvBatchDelimiterType.Other:
					if (!string.IsNullOrEmpty(OtherDelimiter)) delimiter = OtherDelimiter[0];
					break;
			}
			return new TMImportConfiguration {
				Encoding = currentSetting.Encoding,
				Delimiter = delimiter,
				IsHeaderRow = currentSetting.IsHeaderRow,
				Fields = currentSetting.Fields,
				DefaultAuthor = currentSetting.DefaultAuthor,
				DefaultDomain = currentSetting.DefaultDomain,
				DefaultSubject = currentSetting.DefaultSubject
			};
		}
	}
}
