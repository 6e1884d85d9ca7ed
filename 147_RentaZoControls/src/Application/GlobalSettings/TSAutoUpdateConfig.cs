/*
 * Keeps the team-server auto-update configuration as a lazily loaded singleton backed by an XML
 * file in the machine-wide application data folder. A watcher started in the static constructor
 * reloads the file on each change and replaces the instance. Loading and saving take the same
 * named system lock that guards the application preferences file.
 */
using Bridarix.Utils;
using Bridarix.Utils.Email;
using Bridarix.Utils.Threading;
using RentaZo.Common;
using RentaZo.Common.Application;
using System;
using System.IO;

namespace RentaZo.Controls.Application.GlobalSettings
{
	public class TSAutoUpdateConfig
	{
		static TSAutoUpdateConfig()
		{
			FilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\TSAutoUpdateConfig.xml";
			fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(FilePath), Path.GetFileName(FilePath));
			fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | 
				NotifyFilters.LastWrite | NotifyFilters.Security;
			fileWatcher.EnableRaisingEvents = true;
			fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
		}

		private static void fileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			load();
		}


		public enum AutoUpdateModes
		{
			EmailNotification,
			AutoUpdate
		}

		#region Static Variables
		private static TSAutoUpdateConfig __instance;
		private static FileSystemWatcher fileWatcher;
		private static string FilePath;
		#endregion

		#region Singleton accessor

		private TSAutoUpdateConfig()
		{
		}

		public static TSAutoUpdateConfig Instance
		{
			get
			{
				if (__instance == null)
					load();
				return __instance;
			}
		}

		/// <summary>
		/// Serializes this object, and the watcher then reloads the file, so Instance afterwards
		/// refers to a freshly deserialized copy.
		/// </summary>
		public void Save()
		{
			using (NamedSystemLock.AcquireLockWait(AppMutexNames.RentaZoClientGlobalAppPreferences))
			{
				SerializationHelper.SerializeXML(this, FilePath);
			}
		}

		private static void load()
		{
			using (NamedSystemLock.AcquireLockWait(AppMutexNames.RentaZoClientGlobalAppPreferences))
			{
				// Without a file, the instance has auto-update off, UpdateMode EmailNotification
				// (the enum's first value), and null schedule and email settings.
				if (File.Exists(FilePath))
				{
					__instance = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<TSAutoUpdateConfig>(FilePath, true);
				}
				else
				{
					__instance = new TSAutoUpdateConfig();
				}
			}
		}

		#endregion
		public bool AutoUpdateEnabled { get; set; }

		public Schedule Schedule { get; set; } 

		public AutoUpdateModes UpdateMode { get; set; }

		public EmailSmtpConfiguration EmailNotificationSettings { get; set; }

		public string EmailAddress { get; set; }
	}
}
