using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Common;
using RentaZo.Controls.ResFx;

namespace RentaZo.Project.Migration
{
	/// <summary>
	/// The light resource stage of the Migrator (in no part; written from Migrator's and
	/// AppMigrationForm's calls). At application level the light resources need the migration
	/// dialog until the migration has run once (a version marker beside the corpus marker of
	/// Migrator.V6CorpusMigrationSuppressed) and while the local resources folder does not exist
	/// yet: the dialog then asks for that folder and sets it (ClientResourceManager
	/// .SetInitialResourcesFolder), and Convert creates it where the dialog left it unset.
	/// </summary>
	public class LightResourceMigrater
	{
		private readonly IMigraterContext context;

		public LightResourceMigrater(IMigraterContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Resource folder chosen in the migration dialog; null keeps the default one.
		/// </summary>
		public string ResourceFolderPath { get; set; }

		private static string versionMarkerPath
		{
			get
			{
				return Path.Combine(
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName),
					"Preferences-v80-lightresources");
			}
		}

		public static bool CorrectVersionsForApplication()
		{
			return !File.Exists(versionMarkerPath)
				&& !Directory.Exists(ClientResourceManager.DefaultLocalResourcesRootFolder);
		}

		/// <summary>
		/// Records that the migration has run for this version of the program.
		/// </summary>
		public static void SetVersionForApplication()
		{
			string path = versionMarkerPath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, typeof(LightResourceMigrater).Assembly.GetName().Version.ToString());
		}

		/// <summary>
		/// Makes sure the local resources folder exists; returns one log entry for each folder
		/// made here.
		/// </summary>
		public List<LightResourceMigraterLogEntry> Convert()
		{
			List<LightResourceMigraterLogEntry> log = new List<LightResourceMigraterLogEntry>();
			string folder = ResourceFolderPath ?? ClientResourceManager.DefaultLocalResourcesRootFolder;
			if (!Directory.Exists(folder))
			{
				try
				{
					ClientResourceManager.SetInitialResourcesFolder(folder);
				}
				catch (Exception ex)
				{
					log.Add(new LightResourceMigraterLogEntry("Local", folder, folder, ex.Message));
					if (context != null)
					{
						context.WriteError(ex.Message);
					}
				}
			}
			return log;
		}

		/// <summary>
		/// Project light resources of project files older than 4.0.100: no file names the older
		/// layout they were kept in, so nothing is converted; the stage names the project in the
		/// job's log.
		/// </summary>
		public void ConvertProjectLightResources(ProjectInfo projectInfo, string projectDirectory)
		{
			if (context != null)
			{
				context.WriteStatus(projectInfo.CoreInfo.Name);
			}
		}
	}
}
