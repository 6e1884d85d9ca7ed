using System;
using System.Xml.Serialization;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Threading;

namespace RentaZo.Common.Application
{
	/// <summary>
	/// Process-wide singleton for the local resource folder, shared through one XML file in the
	/// common application data.
	/// </summary>
	public class LightResourcePath
	{
		private static object classSyncObject = new object();

		private static FileSystemWatcher fileWatcher;

		private static string filePathLRP = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) +
				"\\" + AppDefines.ClientAppDirName + "\\Resources\\Cfg-LocalResourcePath.xml";

		#region Named Mutex

		//WaitOne on this object if the file is read
		private static NamedMutex mutexToFile =
			new NamedMutex(false, @"Global\RentaZo_Cfg-LocalResourcePath");

		#endregion // Named Mutex


		private static LightResourcePath instance = null;

		/// <summary>
		/// If null then resources are stored in the server DB instead of in the local file system folder
		/// </summary>
		private string localResourcePath;
		/// <summary>
		/// If the user wants early to change this folder location, we are reminding it at the next start.
		/// </summary>
		private string pendingLocalResourcePath;

		public static LightResourcePath Instance
		{
			get
			{
				lock (classSyncObject)
				{
					if (instance == null)
						load();
					return instance;
				}
			}
		}

		static LightResourcePath()
		{
			// An empty file is created so the watcher has a file to watch; loading it fails and
			// falls back to defaults.
			if (!File.Exists(filePathLRP))
			{
				//Set empty file if there was nothing
				FileStream f = File.Create(filePathLRP);
				f.Close();
			}

			fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(filePathLRP), Path.GetFileName(filePathLRP));
			fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.Security;
			fileWatcher.EnableRaisingEvents = true; // Begin watching.
			fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
		}

		/// <summary>
		/// Any change to the file, including one by another process, reloads the instance.
		/// </summary>
		private static void fileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			load();
		}

		private static void load()
		{
			lock (classSyncObject)
			{
				try
				{
					mutexToFile.WaitOne();

					try
					{						
						instance = (LightResourcePath)SerializationHelper.DeserializeXML(typeof(LightResourcePath), filePathLRP);
					}
					catch (Exception)
					{
					}

					// An unreadable or empty file is replaced with defaults and written back at
					// once.
					if (instance == null)
					{
						instance = new LightResourcePath();
						instance.setDefaults();
						LightResourcePath.Save();
					}
				}
				finally
				{
					mutexToFile.ReleaseMutex();
				}
			}
		}

		public static void Save()
		{
			try
			{
				mutexToFile.WaitOne();
				SerializationHelper.SerializeXML(instance, filePathLRP);
			}
			finally
			{
				mutexToFile.ReleaseMutex();
			}
		}

		private void setDefaults() { }

		/// <summary>
		/// Returns the path where local resources are stored, or the rentaZo instalation default if not set
		/// </summary>
		/// <returns></returns>
		public string GetLocalResourcePathOrDefault()
		{
			return string.IsNullOrEmpty(localResourcePath) ? RentaZo.Common.ResFx.ResourceStorage.LocalResourcesRootFolderDefault : localResourcePath;
		}

		public string LocalResourcePath
		{
			get { return localResourcePath; }
			set 
			{
				// The default folder is stored as null, so a later change to the default is
				// followed automatically.
				value = IOHelper.RemoveEndPathSeparator(value);
				localResourcePath = value == RentaZo.Common.ResFx.ResourceStorage.LocalResourcesRootFolderDefault ? null : value; 
			}
		}
		public string PendingLocalResourcePath
		{
			get { return pendingLocalResourcePath; }
			set { pendingLocalResourcePath = value; }
		}
	}
}
