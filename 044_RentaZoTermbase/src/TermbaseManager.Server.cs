using System;
using System.Collections.Generic;
using System.IO;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using EngineTermBase = RentaZo.TBEngineWrapper.TermBase;

namespace RentaZo.Termbase
{
	/// <summary>
	/// The machine's own termbase registry as the server's termbase manager (237's ServerTermbaseManager, in no part of the
	/// first commit) reads it: written from its calls, each on the built local registry (209's TBFunctions and its
	/// Termbases.xml registry, TBOperationsHelper) and on 044's LocalTB for the termbases it loads.
	/// </summary>
	public partial class TermbaseManager
	{
		private const string registrationFileName = "Termbases.xml";

		private static FileSystemWatcher fileWatcher;
		private static readonly object fileWatcherSyncRoot = new object();

		/// <summary>The termbases registered on this machine.</summary>
		public static TBGlobalInfoCollection GetLocalList()
		{
			return TBFunctions.Registry.GetLocalInfos();
		}

		/// <summary>Stores the changed info of a registered termbase in the registry.</summary>
		public static void UpdateInLocalList(TBGlobalInfo info)
		{
			TBFunctions.Registry.Update(info);
			TBFunctions.Registry.SaveRegistry();
		}

		/// <summary>Changes a registered local termbase's properties (the engine's info and the registry).</summary>
		public static void UpdateLocalEx(TBGlobalInfo info)
		{
			TBFunctions.UpdateLocal(info);
		}

		/// <summary>Creates a local termbase with the given meta definitions and termbase-level values, and registers it.</summary>
		public static TBGlobalInfo CreateLocal(TBGlobalInfo info, TBMetaDefinitionData metaDefinitions, TBMetaData initialTBCustomMetaValues)
		{
			return TBFunctions.CreateLocal(info, metaDefinitions, initialTBCustomMetaValues, true);
		}

		/// <summary>The directory a new local termbase of this name goes to (under the termbase folder of the preferences).</summary>
		public static string GetTBDir(string tbName)
		{
			return Path.Combine(AppPreferences.Instance.TBPath, tbName);
		}

		/// <summary>
		/// The info of a registered termbase read again from its files; false when it is not registered or its files cannot be read.
		/// </summary>
		public static bool GetFreshLocalInfo(Guid tbGuid, out TBGlobalInfo info)
		{
			info = null;
			TBGlobalInfo registered = GetLocalList()[tbGuid, ResourceType.T];
			if (registered == null)
			{
				registered = TBFunctions.Registry.GetInfo(tbGuid);
			}
			if (registered == null)
			{
				return false;
			}

			try
			{
				info = TBGlobalInfo.CreateFromTBInfo(TBOperationsHelper.GetInfoFromEngineBasedOnDir(registered.Directory), registered.Url,
					registered.Type, registered.OriginalGuid);
				return info != null;
			}
			catch (Exception)
			{
				info = null;
				return false;
			}
		}

		/// <summary>Opens the termbase of a project info (its DataObject), with or without the machine-wide lock.</summary>
		public static void LoadLocal(TBProjectInfo info, bool useSystemLock)
		{
			info.DataObject = LocalTB.Open(info.GlobalInfo.Guid, info.GlobalInfo.Directory, info.GlobalInfo.Name, useSystemLock);
		}

		/// <summary>Closes the termbase of a project info.</summary>
		public static void UnloadLocal(TBProjectInfo info)
		{
			ITermbase tb = info.DataObject;
			info.DataObject = null;
			if (tb != null)
			{
				tb.Dispose();
			}
		}

		/// <summary>Refreshes the global infos of the project infos from the registry.</summary>
		public static void UpdateGlobalInfosOfProjectInfos(TBProjectInfoCollection infos)
		{
			TBFunctions.UpdateGlobalInfoMemberInProjectInfos(infos);
		}

		/// <summary>The engine's built-in meta definitions (a new termbase's defaults).</summary>
		public static List<TBMetaDefinition> GetDefaultMetaDefinitions()
		{
			return EngineTermBase.DefaultMetaDefinitions;
		}

		/// <summary>The full path of the machine's termbase registration file (the file TBFunctions.Registry saves).</summary>
		private static string GetRegistrationFilePath()
		{
			string root = DeploymentMode.MultiUserDeploymentMode == MultiUserDeploymentModes.OneServer
				? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
				: Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			return Path.Combine(Path.Combine(root, AppDefines.ClientAppDirName), registrationFileName);
		}

		/// <summary>When the registration file last changed (UTC); DateTime.MinValue when there is none.</summary>
		public static DateTime GetLastModifiedDateOfTBRegistrationFile()
		{
			string path = GetRegistrationFilePath();
			return File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
		}

		/// <summary>Watches the registration file; raises Changed when another process changes the registered termbases.</summary>
		public static FileSystemWatcher FileWatcher
		{
			get
			{
				lock (fileWatcherSyncRoot)
				{
					if (fileWatcher == null)
					{
						string path = GetRegistrationFilePath();
						string dir = Path.GetDirectoryName(path);
						if (!Directory.Exists(dir))
						{
							Directory.CreateDirectory(dir);
						}
						fileWatcher = new FileSystemWatcher(dir, registrationFileName);
						fileWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName;
						fileWatcher.EnableRaisingEvents = true;
					}
					return fileWatcher;
				}
			}
		}
	}
}

namespace RentaZo.Termbase
{
	using System;
	using System.IO;
	using Bridarix.Utils;
	using RentaZo.Termbase.Common;

	/// <summary>
	/// The older termbase manager's operations on a loaded termbase, which 237's ServerTermbaseManager (in no part of the first
	/// commit) calls through TermbaseManager.Instance (209's ProjectTBManager): written from those calls, each on the engine
	/// termbase that the project info's LocalTB holds (its sessions, as TBOperationsHelper uses them).
	/// </summary>
	public static class ProjectTBManagerServerExtensions
	{
		private static ITermBase engineOf(TBProjectInfo info)
		{
			return ((LocalTB)info.DataObject).InternalTB;
		}

		/// <summary>True when a termbase of this name is registered or its directory exists already.</summary>
		public static bool TBExists(this ProjectTBManager manager, string tbName, string tbDir)
		{
			return TBFunctions.Registry.ResourceWithNameExists(tbName) || Directory.Exists(tbDir);
		}

		public static TBMetaDefinitionData GetMetaDefinitions(this ProjectTBManager manager, TBProjectInfo info)
		{
			return engineOf(info).MetaDefinitions;
		}

		/// <summary>The termbase-level meta values (its custom metas).</summary>
		public static TBMetaData GetTBLevelMetaData(this ProjectTBManager manager, TBProjectInfo info)
		{
			return engineOf(info).CustomMetas;
		}

		public static void UpdateMetaDefinitions(this ProjectTBManager manager, TBProjectInfo info, TBMetaDefinitionData metaDefs)
		{
			IBuildSession session = engineOf(info).GetBuildSession();
			try
			{
				session.UpdateMetaDefinitions(metaDefs);
				session.Commit();
			}
			finally
			{
				session.TryDispose();
			}
		}

		/// <summary>The termbase's terms in the primary language with their secondary-language equivalents (no pattern).</summary>
		public static TBTermExtract[] GetTermList(this ProjectTBManager manager, TBProjectInfo info, string primaryLanguage, string secondaryLanguage,
			TBFilterCriterion<TBFilterContext.Entry> filterCriterion, string user)
		{
			IQuerySession session = engineOf(info).GetQuerySession();
			try
			{
				return session.GetTermList(null, primaryLanguage, secondaryLanguage, filterCriterion, true, false, user);
			}
			finally
			{
				session.TryDispose();
			}
		}

		/// <summary>A lite manual lookup (term extracts), the languages swapped when the settings search in the target.</summary>
		public static TBTermExtract[] ManualLookupLite(this ProjectTBManager manager, TBProjectInfo info, string pattern, ManualTBLookupSettings queryInfo, string user)
		{
			string srcLang = queryInfo.searchInTarget ? queryInfo.trgLangName : queryInfo.srcLangName;
			string trgLang = queryInfo.searchInTarget ? queryInfo.srcLangName : queryInfo.trgLangName;
			IQuerySession session = engineOf(info).GetQuerySession();
			try
			{
				return session.LookupManualLite(pattern, srcLang, trgLang, queryInfo.FilterCriterion, queryInfo.allowLazyLanguageMatch,
					queryInfo.exactMatchesOnly, user);
			}
			finally
			{
				session.TryDispose();
			}
		}

		/// <summary>Unregisters a local termbase, deleting its files when asked.</summary>
		public static void UnregisterLocal(this ProjectTBManager manager, Guid tbGuid, bool deleteFiles)
		{
			TBFunctions.UnregisterAndDeleteLocal(tbGuid, deleteFiles);
		}
	}
}
