using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The client's TM manager (in no part, written from its callers): as the TM mapping form
	/// (TranslationMemoryMappingManagerForm) calls it, the local copies of server memories (offline TMs of the
	/// registry) and whether each is exported to its server by default (the flags are kept, one TM guid a line, in
	/// TMExportByDefault.txt in the user's application folder); as 120's BackupProjectController calls it, memories
	/// opened outside any project (it checks that a local memory can be opened before it is backed up).
	/// </summary>
	public partial class TranslationMemoryManager
	{
		private static readonly TranslationMemoryManager instance = new TranslationMemoryManager();

		public static TranslationMemoryManager Instance => instance;

		private static string flagsFile =>
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName, "TMExportByDefault.txt");

		/// <summary>The registered offline TMs (local copies mapped to a server TM).</summary>
		public TMProjectInfo[] LocalMappedTMs =>
			TMFunctions.Registry.GetAllInfos()
				.Where(info => info.Type == ResourceType.Offline)
				.Select(info => new TMProjectInfo { GlobalInfo = info })
				.ToArray();

		/// <summary>
		/// Makes a memory listed by a server (TMRegisterRemoteForm) a remote memory of that server, as TMFunctions.GetInfo
		/// does for one memory, so it can be registered locally.
		/// </summary>
		public static void UpdateRemoteGlobalInfoForLocalRegistration(TMGlobalInfo info, string serverUrl)
		{
			info.TMType = TMType.Remote;
			info.Url = serverUrl;
		}

		public bool IsExportByDefault(TMProjectInfo tm)
		{
			return readFlags().Contains(tm.GlobalInfo.Guid);
		}

		public void SetExportByDefault(TMProjectInfo tm, bool exportByDefault)
		{
			HashSet<Guid> flags = readFlags();
			if (exportByDefault ? flags.Add(tm.GlobalInfo.Guid) : flags.Remove(tm.GlobalInfo.Guid))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(flagsFile));
				File.WriteAllLines(flagsFile, flags.Select(g => g.ToString()));
			}
		}

		private readonly Dictionary<Guid, TMEngineWrapper.TranslationMemory> opened = new Dictionary<Guid, TMEngineWrapper.TranslationMemory>();

		/// <summary>
		/// Opens a memory outside a project; one already opened so stays as it is. A memory that cannot be opened (in use
		/// elsewhere, damaged) throws an ApplicationException.
		/// </summary>
		public void AddAsNotProject(TMGlobalInfo info)
		{
			lock (opened)
			{
				if (opened.ContainsKey(info.Guid))
					return;
				try
				{
					opened[info.Guid] = TMOperationsHelper.Open(info.TMEngineType, info.Directory);
				}
				catch (Exception e) when (!(e is ApplicationException))
				{
					throw new ApplicationException(e.Message, e);
				}
			}
		}

		/// <summary>The memory opened by AddAsNotProject (169's TMSynchronizer writes the downloaded entries into it).</summary>
		public TMEngineWrapper.TranslationMemory GetAsNotProject(TMGlobalInfo info)
		{
			lock (opened)
				return opened.TryGetValue(info.Guid, out var tm) ? tm : throw new InvalidOperationException("The TM is not opened outside a project.");
		}

		/// <summary>Closes a memory opened by AddAsNotProject; any other is left alone.</summary>
		public void RemoveAsNotProject(TMGlobalInfo info)
		{
			lock (opened)
			{
				if (opened.TryGetValue(info.Guid, out var tm))
				{
					opened.Remove(info.Guid);
					tm?.TryDispose();
				}
			}
		}

		private static HashSet<Guid> readFlags()
		{
			var flags = new HashSet<Guid>();
			if (File.Exists(flagsFile))
			{
				foreach (string line in File.ReadAllLines(flagsFile))
				{
					Guid guid;
					if (Guid.TryParse(line, out guid))
						flags.Add(guid);
				}
			}
			return flags;
		}
	}
}
