/*
 * Keeps CSV export settings between sessions as an XML file under the user's application data
 * folder. CSVExportPersistedConfig bundles an export configuration, a copy of its wildcard flag
 * and separate entry options for CSV and XLSX. The static loader writes it with
 * SerializationHelper.SerializeXML. Load returns null when FileExists reports no file; otherwise
 * it returns whatever the deserializing helper gives back.
 */
using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;

namespace RentaZo.Termbase.GUI.Export
{
	[Serializable]
	public class CSVExportPersistedConfig
	{
		public CSVExportConfiguration Configuration;
		public bool ExportWildcards;
		public CSVExportEntryOptions CSVEntryOptions;
		public CSVExportEntryOptions XLSXEntryOptions;

		// default constructor is needed for serialization
		public CSVExportPersistedConfig()
		{
		}

		public CSVExportPersistedConfig(CSVExportConfiguration configuration, CSVExportEntryOptions csvEntryOptions, CSVExportEntryOptions xlsxEntryOptions)
		{
			Configuration = configuration;
			// The flag is copied once here, so later changes to configuration.ExportWildcards do
			// not reach this field, and a null configuration throws.
			ExportWildcards = configuration.ExportWildcards;
			CSVEntryOptions = csvEntryOptions;
			XLSXEntryOptions = xlsxEntryOptions;
		}
	}

	public static class CSVExportPersistedConfigLoader
	{
		private static string dataFileName = "Preferences-tbexport.xml";  // filename for storing global settings

		/// <summary>
		/// Builds ApplicationData, then ClientAppDirName, then Preferences-tbexport.xml on every
		/// call, so Save, Load and FileExists all resolve the same path.
		/// </summary>
		private static string fullDataFileName()
		{
			string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
			filePath = Path.Combine(filePath, dataFileName);
			return filePath;
		}

		public static void Save(CSVExportPersistedConfig config)
		{
			SerializationHelper.SerializeXML(config, fullDataFileName());
		}

		public static CSVExportPersistedConfig Load()
		{
			CSVExportPersistedConfig result = null;

			if (FileExists())
			{
				result = SerializationHelper.DeserializeXMLFallbackToNullOnError<CSVExportPersistedConfig>(fullDataFileName());
			}
			return result;
		}

		public static bool FileExists()
		{
			return SafeSaveLoadFileStream.FileExists(fullDataFileName());
		}
	}
}
