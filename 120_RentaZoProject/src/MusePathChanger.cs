using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Application;
using RentaZo.Controls.ResFx;
using RentaZo.Muse.Lifecycle;
using RentaZo.Utils.Gui;
using AppPreferences = RentaZo.Controls.Application.GlobalSettings.AppPreferences;

namespace RentaZo.Project
{
	/// <summary>
	/// This class changes the path of the Muse application if needed, and then changes Muse's internal paths.
	/// </summary>
	public class MusePathChanger
	{
		/// <summary>
		/// Kept between the two public calls: set by the pending check and read later by
		/// ChangeMuseDirectories.
		/// </summary>
		private static string newFolder = null;
		private static bool pathChangeFinishedWithoutErrors = false;

		/// <summary>
		/// Let the manager change the directory of Muse appliactions, if needed.</summary>
		public static void CheckIfPathChangeIsPendingAndExecute()
		{
			// A null or empty pending path means no move was requested, and nothing else runs.
			newFolder = AppPreferences.Instance.PendingMusePath;

			if (string.IsNullOrEmpty(newFolder))
				return;

			string oldFolder = AppPreferences.Instance.MusePath;

			// The move starts only into an empty folder; otherwise the user gets a warning, and
			// the pending path stays stored, so the check repeats on the next call.
			if (ResourcePathChanger.IsDirectoryEmpty(newFolder))
			{
				ResourcePathChanger.CheckIfPathChangeIsPendingAndExecute(newFolder, oldFolder, OnPathChangeFinished);
				return;
			}

			string message = RentaZoResourceManager.Instance.GetString("ResourcePathChanger.NewFolderNotEmpty.Muses");
			Common.GUI.Splash.ShowMessageBox(message, AppDefines.AppName,
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}

		/// <summary>
		/// Runs as the completion callback; the pending path is cleared and saved only after the
		/// move has reported finishing.
		/// </summary>
		private static void OnPathChangeFinished()
		{
			AppPreferences.Instance.MusePath = newFolder;
			AppPreferences.Instance.PendingMusePath = null;
			AppPreferences.Save();
			pathChangeFinishedWithoutErrors = true;
		}

		/// <summary>
		/// Let the manager change the directories of Muse appliactions, if needed.</summary>
		public static void ChangeMuseDirectories()
		{
			// Muse is pointed at the new folder only when a move was pending and its callback has
			// run in this session.
			if (string.IsNullOrEmpty(newFolder) || !pathChangeFinishedWithoutErrors)
				return;

			MuseManager.Instance.ChangeDirectory(AppPreferences.Instance.MusePath);
		}
	}
}
