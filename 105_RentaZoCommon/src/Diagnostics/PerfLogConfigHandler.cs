using System;
using System.Collections.Generic;
using System.IO;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Configuration file handling.
	/// </summary>
	public class PerfLogConfigHandler
	{
		/// <summary>
		/// Singleton config handler instance.
		/// </summary>
		private static PerfLogConfigHandler instance;

		/// <summary>
		/// Guards creation of the singleton instance.
		/// </summary>
		private static readonly object instanceLock = new object();

		/// <summary>
		/// Configuration file with full path.
		/// </summary>
		private readonly string configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "RentaZo Server\\PerfLogConfig.xml");

		/// <summary>
		/// Holds configuration information.
		/// </summary>
		private PerfLogConfigInfo config;

		/// <summary>
		/// Initializes a new instance of the PerfLogConfigHandler class.
		/// </summary>
		private PerfLogConfigHandler()
		{
		}

		/// <summary>
		/// Returns the singleton instance of the config handler.
		/// </summary>
		public static PerfLogConfigHandler Instance
		{
			get
			{
				// Lazy creation under a lock; the instance is published only after its config loads.
				lock (instanceLock)
				{
					if (instance == null)
					{
						PerfLogConfigHandler handler = new PerfLogConfigHandler();
						handler.GetPerfLogConfig();
						instance = handler;
					}
					return instance;
				}
			}
		}

		/// <summary>
		/// Reads default values from the configuration file.
		/// </summary>
		private void GetPerfLogConfig()
		{
			if (Bridarix.Utils.SafeSaveLoadFileStream.FileExists(this.configFilePath))
			{
				// A malformed file yields null, which disables all entries just as a missing file
				// does.
				this.config = Bridarix.Utils.SerializationHelper.DeserializeXMLFallbackToNullOnError<PerfLogConfigInfo>(this.configFilePath);
			}
			else
			{
				this.config = null;
			}
		}

		/// <summary>
		/// Just an utility function for creating a sample perf log config.
		/// </summary>
		public void SetPerfLogConfig()
		{
			// Writes a fixed sample to the config path, overwriting any existing file.
			PerfLogConfigInfo config = new PerfLogConfigInfo();
			config.LogFilesPath = @"d:\";
			config.WriteAtAll = true;
			config.EntryTypes = new List<string>(new string[]{ "TMLookupSeg", "TMLookupBatchRemote", "TMLookupBatchInternal", "TMAddEntry", "TMAddEntryBatchRemote", "TMLoad", "TMUnload", "WorkingSet", "DocumentWriteThrough" });

			Bridarix.Utils.SerializationHelper.SerializeXML(config, this.configFilePath);
		}

		/// <summary>
		/// Returns path of performance log files.
		/// </summary>
		public string GetLogFilesPath()
		{
			// Throws when the config is missing or unreadable; callers are expected to check
			// MayCreateEntry first.
			return this.config.LogFilesPath;
		}

		/// <summary>
		/// Returns whether we must create a log entry of the given type.
		/// </summary>
		/// <param name="entryType">Log entry type (classname).</param>
		/// <returns>Whether we must create a log entry of the given type.</returns>
		public bool MayCreateEntry(string entryType)
		{
			// A missing or unreadable config means logging is off.
			if (this.config == null)
				return false;

			if (!this.config.WriteAtAll)
				return false;

			// Matching is exact and case-sensitive against the type strings passed by each entry
			// class.
			return this.config.EntryTypes.Contains(entryType);
		}
	}
}
