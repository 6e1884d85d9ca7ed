/*
 * Holds the program's folder settings as one shared object, read from and written to an XML file
 * under the common application-data folder. The Instance getter loads the object on first use
 * under a class lock. The load method reads the file while holding a named mutex, and if nothing
 * comes back or the corpus path is empty, it fills in default paths and writes the file back. A
 * file watcher, set up in the static constructor, runs load again on each change event and
 * replaces the shared object. The path getters fill in missing values from the defaults when they
 * are read.
 */
using System;
using System.IO;
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Common.Utils;

namespace RentaZo.Common.Application
{
	public class AppPreferences
	{
		/// <summary>
		/// Both Instance and load lock on this object. C# locks are reentrant, so Instance can call
		/// load on the same thread without blocking itself.
		/// </summary>
		static object classSyncObject = new object();
		static FileSystemWatcher fileWatcher;

		/// <summary>
		/// Gives &lt;CommonApplicationData&gt;\&lt;ClientAppDirName&gt;\AppPreferences.xml, built
		/// with backslash separators.
		/// </summary>
		static string filePathAppPreferences = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) 
			+ "\\" + AppDefines.ClientAppDirName + "\\AppPreferences.xml";
		/// <summary>
		/// Held around every file read (load) and write (Save) done in this class.
		/// </summary>
		private static NamedMutex mutexToFile = new NamedMutex(false, "Global\\RentaZo_AppPreferences");
		
		/// <summary>
		/// load replaces this object rather than updating it, so a reference taken before a reload
		/// keeps the old values.
		/// </summary>
		private static AppPreferences instance;


		public static AppPreferences Instance
		{
			get
			{
				lock (classSyncObject)
				{
					// Stays null only until the first load succeeds. If deserialization throws,
					// the exception passes out of this getter and the next call tries again.
					if (instance == null)
						load();
					return instance;
				}
			}
		}

        /// <summary>
        /// The watcher reloads the instance whenever the file changes on disk. The settings folder
        /// is created first, since the watcher's constructor throws if it does not exist yet.
        /// </summary>
        static AppPreferences()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePathAppPreferences));
            fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(filePathAppPreferences), Path.GetFileName(filePathAppPreferences));
            // Only the Changed event is subscribed, so creating, renaming or deleting the file
            // does not trigger a reload.
            fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.Security;
            fileWatcher.EnableRaisingEvents = true;
            fileWatcher.Changed += new FileSystemEventHandler(fileWatcher_Changed);
        }
        /// <summary>
        /// Runs on a watcher thread. The class lock inside load makes it wait for any Instance call
        /// in progress.
        /// </summary>
        private static void fileWatcher_Changed(object sender, FileSystemEventArgs e)
        {
            load();
        }

        /// <summary>
        /// Creates an object with every path null. setDefaults is what gives them values.
        /// </summary>
        public AppPreferences()
		{
		}

		/// <summary>
		/// Fills only the paths that are null or empty, so values the user has set are kept. For
		/// example, an empty tmPath becomes
		/// &lt;CommonApplicationData&gt;\&lt;ClientAppDirName&gt;\Translation Memories.
		/// </summary>
		private void setDefaults()
		{
			if (string.IsNullOrEmpty(tmPath))
				tmPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Translation Memories";
			if (string.IsNullOrEmpty(tbPath))
				tbPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Term Bases";
			if (string.IsNullOrEmpty(configsPath))
				configsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\FilterConfigs";
			if (string.IsNullOrEmpty(corpusPath))
				corpusPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Corpora";
		}

        private static void load()
        {
            lock (classSyncObject)
            {
                try
                {
                    mutexToFile.WaitOne();

                    // A null result is handled the same as having no saved settings.
                    instance = (AppPreferences)SerializationHelper.DeserializeXML(typeof(AppPreferences), filePathAppPreferences);

                    if (instance == null)
                    {
                        instance = new AppPreferences();
                        instance.setDefaults();
                        // Save writes the static instance, which has just been assigned above, so
                        // the new defaults reach the file.
                        AppPreferences.Save();
                    }

                    // Only corpusPath is checked here. A file that has it but lacks other paths
                    // gets them filled later by the individual getters.
                    if (string.IsNullOrEmpty(instance.corpusPath))
                    {
                        instance.setDefaults();
                        AppPreferences.Save();
                    }
                }
                finally
                {
                    // Runs even when deserialization or Save throws.
                    mutexToFile.ReleaseMutex();
                }
            }
        }

		/// <summary>
		/// Writes the shared instance, not the object it is called on, and takes only the named
		/// mutex, not classSyncObject.
		/// </summary>
		public static void Save()
		{
            try
            {
                mutexToFile.WaitOne();
                SerializationHelper.SerializeXML(instance, filePathAppPreferences);
            }
            finally
            {
                mutexToFile.ReleaseMutex();
            }
		}

		public string TMPath
		{
			get
			{
				if (string.IsNullOrEmpty(tmPath))
				{
					// setDefaults fills every empty path, not just this one, and Save then writes
					// all of them to the file.
					setDefaults();
					Save();
				}
				return tmPath;
			}
			set
			{
				tmPath = value;
			}
		}

		public string TBPath
		{
			get
			{
				if (string.IsNullOrEmpty(tbPath))
				{
					setDefaults();
					Save();
				}
				return tbPath;
			}
			set
			{
				tbPath = value;
			}
		}

		public string CorpusPath
		{
			get
			{
				// Unlike TMPath, TBPath and ConfigsPath, this getter fills the defaults in memory
				// only. They reach the file on the next Save.
				if (string.IsNullOrEmpty(corpusPath))
					setDefaults();
				return corpusPath;
			}
			set
			{
				corpusPath = value;
			}
		}

		public string ConfigsPath
		{
			get
			{
				if (string.IsNullOrEmpty(configsPath))
				{
					setDefaults();
					Save();
				}
				return configsPath;
			}
			set
			{
				configsPath = value;
			}
		}

        private string tmPath;
        private string tbPath;
        private string corpusPath;
        private string configsPath;

        public string LocalResourcePath
        {
            get { return localResourcePath; }
            set
            {
                // The trailing separator is removed first, so "C:\Res\" and "C:\Res" compare the
                // same against the default root.
                value = IOHelper.RemoveEndPathSeparator(value);
                // A value equal to the default root, compared by ordinal string ==, is stored as
                // null, so the getter returns null in that case.
                localResourcePath = value == RentaZo.Common.ResFx.ResourceStorage.LocalResourcesRootFolderDefault ? null : value;
            }
        }
        private string localResourcePath;

        public string PendingLocalResourcePath { get { return pendingLocalResourcePath; } set { pendingLocalResourcePath = value; } }
        private string pendingLocalResourcePath;

        public bool UseCustomTempFolder { get { return useCustomTempFolder; } set { useCustomTempFolder = value; } }
        private bool useCustomTempFolder;

        public string CustomTempFolder { get { return customTempFolder; } set { customTempFolder = value; } }
        private string customTempFolder;

    }
}
