using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Project.ProjectOperations.EditDistanceStatistics;
using Bridarix.Utils;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// Paraméterek szerializációját kezelő osztály.
	/// </summary>
	public static class EditDistancePreferences
	{
		/// <summary>
		/// A preference file neve.
		/// Ebben tárolja a program a paraméterbeállításokat.
		/// </summary>
		private static string dataFileName = "Preferences-EditDistanceStatistics.xml";
         
		/// <summary>
		/// The file sits in the client application directory under the user's roaming application
		/// data folder.
		/// </summary>
		private static string fullDataFileName()
		{
			string appDataDir = System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
			return Path.Combine(appDataDir, dataFileName);
		}

		/// <summary>
		/// Paraméterek elmentése _dataFileName-be
		/// szerializáció segítségével.
		/// </summary>
		/// <param name="editDistOpt">A szerializálandó objektum.</param>
		public static void Save(EditDistanceStatisticsOptions editDistOpt)
		{
			// Overwrites any earlier preferences file with the given options.
			SerializationHelper.SerializeXML(editDistOpt, fullDataFileName());
		}

		/// <summary>
		/// Paraméterbeállítások visszaállítsa
		/// deszrializáció segítségével.
		/// </summary>
		/// <returns>Az objektum melyben a beállítások meg vannak egy új példányba.</returns>
		public static EditDistanceStatisticsOptions Load()
		{
			// Load never returns null: a missing file or a null deserialization result yields
			// default options.
			EditDistanceStatisticsOptions editDistOpt = null;

			// The path is rebuilt on each call, so it follows the current application data folder.
			if (SafeSaveLoadFileStream.FileExists(fullDataFileName()))
				editDistOpt = (EditDistanceStatisticsOptions)SerializationHelper.DeserializeXML(typeof(EditDistanceStatisticsOptions), fullDataFileName());

			if (null == editDistOpt)
				editDistOpt = new EditDistanceStatisticsOptions();

			return editDistOpt;
		}
	}
}
