/*
 * Stores tracked-changes analysis options as XML in a fixed file in the client app directory under
 * the user's application data folder.
 */
using System;
using System.IO;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.Project.ProjectOperations.TrackedChangesAnalysis;

namespace RentaZo.Project.LogicAndData.Statistics
{
	public static class TrackedChangesAnalysisPreferences
	{
		private static string dataFileName = "Preferences-TrackedChangesAnalysis.xml";

		public static void Save(TrackedChangesAnalysisOptions options)
		{
			SerializationHelper.SerializeXML(options, getFullDataFileName());
		}

		/// <summary>
		/// Never returns null: a missing file, or one that fails to deserialize, yields default
		/// options.
		/// </summary>
		public static TrackedChangesAnalysisOptions Load()
		{
			string fullDataFileName = getFullDataFileName();
			TrackedChangesAnalysisOptions options = null;
			if (SafeSaveLoadFileStream.FileExists(fullDataFileName))
			{
				options = SerializationHelper.DeserializeXMLFallbackToNullOnError<TrackedChangesAnalysisOptions>(fullDataFileName);
			}
			if (options == null)
			{
				options = new TrackedChangesAnalysisOptions();
			}
			return options;
		}

		private static string getFullDataFileName()
		{
			Environment.SpecialFolder folder = Environment.SpecialFolder.ApplicationData;
			string directory = Path.Combine(Environment.GetFolderPath(folder), AppDefines.ClientAppDirName);
			return Path.Combine(directory, dataFileName);
		}

	}
}
