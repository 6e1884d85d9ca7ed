/*
 * Keeps the client's machine-wide preferences as one process-wide instance. The instance is
 * deserialized from an XML file under the common application data folder and reloaded whenever a
 * file watcher sees that file change. Loading runs under a static lock and a named mutex, and file
 * writes run under the same mutex. After each load, invalid repository paths are replaced by
 * defaults and saved, team-server deployments overlay per-user values, and the temp-path helper is
 * pointed at the chosen folder. A separate reader pulls only the log trace level from the same
 * file.
 */
using Bridarix.Utils;
using Bridarix.Utils.Threading;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls.Application.UserSettings;
using System;
using System.IO;
using System.Linq;

namespace RentaZo.Controls.Application.GlobalSettings
{
	public class AppPreferences : IAppPreferences
	{		
		/// <summary>
		/// Selects which path isPathValid is checking; only TM also requires the folder to exist on
		/// disk.
		/// </summary>
		private enum PathType { TM, TB, Corpus, Muses }

		#region Static Variables

		/// <summary>
		/// Serializes first load, reloads and watcher setup inside this process; the named mutex
		/// covers other processes.
		/// </summary>
		private static readonly object syncRoot = new object();

		private static FileSystemWatcher fileWatcher;
		private static string filePathAppPreferences = AppPreferencesReader.FilePathAppPreferences;
		/// <summary>
		/// The Global\ prefix puts the mutex in the machine-wide namespace, so processes in every
		/// session share it. It is created unowned, and load and saveCore take it around each read
		/// or write of the file.
		/// </summary>
		private static NamedMutex mutexToFile = new NamedMutex(false, @"Global\" + AppMutexNames.RentaZoClientGlobalAppPreferences);
		/// <summary>
		/// Set once the watcher exists, so later constructor calls skip creating another, including
		/// those made by the XML deserializer.
		/// </summary>
		private static bool fileWatcherInited = false;
		/// <summary>
		/// Each load replaces this object wholesale, so a caller holding an older reference keeps
		/// its old values.
		/// </summary>
		private static AppPreferences instance = null;
        /// <summary>
        /// When set, Instance returns it and never touches the file.
        /// </summary>
        private static IAppPreferences testInstance = null;

		#endregion

		#region Member Variables

		private string tmPath;
		private string tbPath;
		private string corpusPath;
		private string pendingMusePath;
		private string musePath;
		private bool useCustomTempFolder;
		private string customTempFolder;
		private bool hideSerial;
		/// <summary>
		/// Stored as strings that may be null or empty; the matching properties substitute
		/// defaults. IsIncomplete checks four of these fields, and the preferred ports are not
		/// among them.
		/// </summary>
		private string acceptOnlyTrustedCertForApiClient;
		private string useRentazoApiClient;
		private string rentazoApiClientPort;
		private string rentazoApiClientPreferredPorts;
		private string rentaZoApiClientTimeout;

		#endregion

		#region Singleton accessor

		/// <summary>
		/// The null check sits inside the lock, so concurrent first callers load the file only
		/// once.
		/// </summary>
		public static IAppPreferences Instance
		{
			get 
			{
                if (testInstance != null)
                {
                    return testInstance;
                }
                lock (syncRoot)
				{
					if (instance == null)
						load();
					return instance;
				}
			}
		}

        internal static void SetInstanceForTesting(IAppPreferences instance)
        {
            testInstance = instance;
        }

		/// <summary>
		/// Runs on a watcher thread and rereads the whole file. A write through saveCore changes
		/// the watched file, so it also triggers this reload.
		/// </summary>
		private static void fileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			load();
		}

		#endregion
		
        #region Etc

        /// <summary>
        /// Keeps XML elements this class doesn't map, and writes them back on save, so they survive
        /// a load-save round trip.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        #endregion

        #region constructors

        /// <summary>
        /// Every construction, including the one the XML deserializer makes, calls initFileWatcher;
        /// the flag there makes setup a one-time action.
        /// </summary>
        public AppPreferences()
		{
			initFileWatcher();
		}

		private static void initFileWatcher()
		{
			lock (syncRoot)
			{
				if( fileWatcherInited ) return;

				// Watches only the preferences file itself; its directory is created first, since
				// the watcher's constructor throws if it does not exist yet.
				Directory.CreateDirectory(Path.GetDirectoryName(filePathAppPreferences));
				fileWatcher = new FileSystemWatcher(Path.GetDirectoryName(filePathAppPreferences), Path.GetFileName(filePathAppPreferences));

				// Only Changed is handled; creations, deletions and renames raise other watcher
				// events that nothing here subscribes to.
				fileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Attributes | NotifyFilters.Size | 
					NotifyFilters.LastWrite | NotifyFilters.Security;
				fileWatcher.EnableRaisingEvents = true;
				fileWatcher.Changed += fileWatcher_Changed;
				fileWatcherInited = true;
			}	
		}

		#endregion

		#region Default values

		/// <summary>
		/// Team-server deployments put default repositories under the per-user application data
		/// folder; other deployments put them under the machine-wide folder.
		/// </summary>
		private void setDefaults()
		{
			MultiUserDeploymentModes mode = DeploymentMode.MultiUserDeploymentMode;
			if( mode == MultiUserDeploymentModes.MultiUserTeamServerDeploymentMode )
			{
				setDefaults(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
			}
			else
			{
				setDefaults(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
			}
			
		}

		/// <summary>
		/// Replaces only the paths that fail isPathValid, each built as dirPrefix\&lt;client
		/// dir&gt;\&lt;folder name&gt;. For example, an empty tbPath becomes ...\Term Bases while a
		/// valid tmPath is kept. The pending Muse path and the non-path settings are left as they
		/// are.
		/// </summary>
		private void setDefaults(string dirPrefix)
		{
			if (!isPathValid(tmPath, PathType.TM))
				tmPath = dirPrefix + @"\" + AppDefines.ClientAppDirName + @"\Translation Memories";
			if (!isPathValid(tbPath, PathType.TB))
				tbPath = dirPrefix + @"\" + AppDefines.ClientAppDirName + @"\Term Bases";
			if (!isPathValid(corpusPath, PathType.Corpus))
				corpusPath = dirPrefix + @"\" + AppDefines.ClientAppDirName + @"\Corpora";
			if (!isPathValid(musePath, PathType.Muses))
				musePath = dirPrefix + @"\" + AppDefines.ClientAppDirName + @"\Muses";
		}

		#endregion
		#region Singleton accessor

		public static void Reload()
		{
			load();
		}

		/// <summary>
		/// A missing or unreadable file yields null. In that case a fresh instance gets
		/// machine-wide defaults and is written at once, and the watcher starts through its
		/// constructor. An instance that still fails IsValid gets deployment-specific defaults. An
		/// instance missing API client values is saved again, which persists the properties'
		/// fallback values.
		/// </summary>
		private static void load()
		{
			lock (syncRoot)
			{
				try
				{
					mutexToFile.WaitOne();
					instance = SerializationHelper.DeserializeXMLFallbackToNullOnError<AppPreferences>(filePathAppPreferences);
					if (instance == null)
					{
						instance = new AppPreferences();
						// These are machine-wide defaults in every deployment mode. In team-server
						// mode, isPathValid rejects them below, so setDefaults() replaces them
						// with per-user paths.
						instance.setDefaults(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
						saveCore();
					}

					if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUserTeamServerDeploymentMode)
					{
						RentaZo.Controls.Application.UserSettings.TSUserAppPreferences.LoadTSUserAppPreferencesIntoAppPreferences(instance);
					}

					// The Muse path is not part of this check.
					if (!instance.IsValid())
					{
						instance.setDefaults();
						Save();						
					}

					if (instance.IsIncomplete())
					{
						Save();
					}

					// Runs on every load, so an edited temp-folder setting takes effect when the
					// watcher reloads.
					if (instance.UseCustomTempFolder)
					{
						TempPathHelper.SetBaseTempPath(instance.CustomTempFolder);
					}
					else
					{
						TempPathHelper.SetDefaultTempPath();
					}
				}
				finally
				{
					mutexToFile.ReleaseMutex();
				}
			}			
		}

        #endregion
        /// <summary>
        /// Reads the corpus, TM and TB paths through the static instance field; the Muse path is
        /// not checked. The TM check sets NotExistingNGTMDir when its folder is missing.
        /// </summary>
        public bool IsValid()
        {
            return isPathValid(instance.corpusPath, PathType.Corpus) &&
                   isPathValid(instance.tmPath, PathType.TM) &&
                   isPathValid(instance.tbPath, PathType.TB);
        }

        /// <summary>
        /// True when any of the four API client fields read from the file is null or empty.
        /// </summary>
        private bool IsIncomplete()
        {
            var values = new[]
            {
                acceptOnlyTrustedCertForApiClient,
                useRentazoApiClient,
                rentazoApiClientPort,
                rentaZoApiClientTimeout
            };

            return values.Any(s => string.IsNullOrEmpty(s));
        }

		/// <summary>
		/// Rejects null or empty paths. In team-server mode it also rejects any path that starts,
		/// ignoring case, with the machine-wide data folder; with that folder at C:\ProgramData,
		/// C:\PROGRAMDATA\x is rejected. Only TM paths must also exist on disk.
		/// </summary>
		private static bool isPathValid(string path, PathType pathType)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			else if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUserTeamServerDeploymentMode)
			{
				var commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToLower();
				// The length check keeps Substring from throwing on paths shorter than the folder
				// path.
				if (commonAppDataPath.Length <= path.Length && path.Substring(0, commonAppDataPath.Length).ToLower().Equals(commonAppDataPath))
				{
					return false;
				}
			}

			if (pathType == PathType.TM && !Directory.Exists(path))
			{
				NotExistingNGTMDir = true;
				return false;
			}

			return true;
		}

		#region Save

		/// <summary>
		/// Team-server mode passes the instance to the per-user store without validating it.
		/// Otherwise the shared file is written only when IsValid holds, and invalid paths are not
		/// saved.
		/// </summary>
		public static void Save()
		{
			if (DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.MultiUserTeamServerDeploymentMode)
			{
				TSUserAppPreferences.SaveTSUserAppPreferences(instance);
			}
			else
			{
				if (instance.IsValid())
				{
					saveCore();
				}
			}
		}

		/// <summary>
		/// Serializes the singleton, not a passed object, under the named mutex only; it doesn't
		/// take the process lock.
		/// </summary>
		private static void saveCore()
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

		#endregion


		#region Properties

		/// <summary>
		/// An empty path applies the deployment's defaults and saves before returning. TBPath does
		/// the same, while CorpusPath and MusePath fill in defaults without saving.
		/// </summary>
		public string TMPath
		{
			get
			{
				if (string.IsNullOrEmpty(tmPath))
				{
					// Replaces every invalid path, not only this one.
					setDefaults();
					Save();
				}
				return tmPath;
			}
			set { tmPath = value; }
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
			set { tbPath = value; }
		}

		public string CorpusPath
		{
			get
			{
				if (string.IsNullOrEmpty(corpusPath))
				{
					setDefaults();
				}
				return corpusPath;
			}
			set { corpusPath = value; }
		}

        public string PendingMusePath
        {
            get
            {
                return pendingMusePath;
            }
            set { pendingMusePath = value; }
        }

        public string MusePath
		{
			get
			{
				if (string.IsNullOrEmpty(musePath))
				{
					setDefaults();
				}
				return musePath;
			}
			set { musePath = value; }
		}

        public bool UseCustomTempFolder
		{
			get { return useCustomTempFolder; }
			set { useCustomTempFolder = value; }
		}

		public string CustomTempFolder
		{
			get { return customTempFolder; }
			set { customTempFolder = value; }
		}

		public bool HideSerial
		{
			get { return hideSerial; }
			set { hideSerial = value; }
		}

		/// <summary>
		/// A null or empty stored value reads as a fixed default string. XML serialization goes
		/// through these getters, so a save writes that default into the file.
		/// </summary>
		public string AcceptOnlyTrustedCertForApiClient
		{
			get
			{
				if (!string.IsNullOrEmpty(acceptOnlyTrustedCertForApiClient))
					return acceptOnlyTrustedCertForApiClient;
				return "true";
			}
			set
			{
				acceptOnlyTrustedCertForApiClient = value;
			}
		}

		public string UseRentazoApiClient
		{
			get
			{
				if (!string.IsNullOrEmpty(useRentazoApiClient))
					return useRentazoApiClient;
				return "true";
			}
			set { useRentazoApiClient = value; }
		}

		public string RentazoApiClientPort
		{
			get
			{
				if (!string.IsNullOrEmpty(rentazoApiClientPort))
					return rentazoApiClientPort;
				return "443";
			}
			set { rentazoApiClientPort = value; }
		}

		public string RentazoApiClientPreferredPorts
		{
			get
			{
				if (!string.IsNullOrEmpty(rentazoApiClientPreferredPorts))
					return rentazoApiClientPreferredPorts;
				return "443,8086";
			}
			set { rentazoApiClientPreferredPorts = value; }
		}	

		public string RentaZoApiClientTimeout
		{
			get
			{
				if (!string.IsNullOrEmpty(rentaZoApiClientTimeout))
					return rentaZoApiClientTimeout;
				return "1500";
			}
			set { rentaZoApiClientTimeout = value; }
		}

		/// <summary>
		/// Static and shared by all instances; isPathValid sets it to true when a TM folder is
		/// missing.
		/// </summary>
		public static bool NotExistingNGTMDir { get; set; }

		// 120's RestoreFromBackupController: the NGTM engine is usable while its TM folder exists.
		public bool IsNGTMEnabled => !NotExistingNGTMDir;

        #endregion
    }

	/// <summary>
	/// Reads only the log trace level from the preferences file, without the watcher, mutex or
	/// defaults that AppPreferences uses.
	/// </summary>
	public class AppPreferencesReader
	{
		/// <summary>
		/// AppPreferences copies this path into its own static field when its type initializes.
		/// </summary>
		public static string FilePathAppPreferences = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + AppDefines.ClientAppDirName + @"\AppPreferences.xml";
		
		public System.Diagnostics.TraceLevel LogTraceLevel { get; set; } = System.Diagnostics.TraceLevel.Error;

		public AppPreferencesReader()
		{
		}

		/// <summary>
		/// Scans forward to the first LogTraceLevel start element and parses its text. Any
		/// exception, such as a missing file or malformed XML, is swallowed. In that case, or when
		/// the element is absent, LogTraceLevel keeps its current value.
		/// </summary>
		public void ParseConfig()
		{
			try
			{
				using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(FilePathAppPreferences))
				{
					while (reader.Read())
					{
						if (reader.IsStartElement() && reader.Name.Equals("LogTraceLevel"))
						{
							parseLogTraceLevel(this.readValue(reader));
							break;
						}
					}
				}
			}
			catch
			{

			}
		}

		private void parseLogTraceLevel(string value)
		{
            System.Diagnostics.TraceLevel logTraceLevel = System.Diagnostics.TraceLevel.Error;
            // Enum.TryParse here is case-sensitive and also accepts numeric strings; any other
            // unparsable value resets the level to Error.
            if (System.Enum.TryParse<System.Diagnostics.TraceLevel>(value, out logTraceLevel))
                this.LogTraceLevel = logTraceLevel;
			else
				this.LogTraceLevel = System.Diagnostics.TraceLevel.Error;
		}

		/// <summary>
		/// Moves one node forward and returns that node's value, which is the element's text when
		/// the text follows the start tag directly.
		/// </summary>
		private string readValue(System.Xml.XmlReader textReader)
		{
			textReader.Read();
			return textReader.Value;
		}
	}
}
