/*
 * Fetches Language Terminal project metadata (clients, domains, subjects, source and target
 * language codes) from a server's project manager, converts it to LTProjectData and stores it in a
 * cache kept per server. GetCachedData builds the same shape from that cache without any network
 * call. Download runs the remote call on a worker task, converts the result and then calls
 * updateStoredPreferences. That method loads the existing cache records, overwrites only the
 * fields it owns and saves them back. The constructor's server address chooses both the remote
 * proxy and every cache read and write.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.LanguageTerminal.DataConversion;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
	public class LTOnlineProjectDataDownloader : ILTProjectDataDownloader
	{
		private string serverAddress;

		// ========================================================================

		public LTOnlineProjectDataDownloader(string serverAddress)
		{
			this.serverAddress = serverAddress;
		}

		// ========================================================================

		public async Task<LTProjectData> Download()
		{
			var lts = RemotingObjectFactory.GetServerProjectManager(serverAddress);

			var ltProjectMeta = await Task.Factory.StartNew(() => lts.DownloadLTProjectMeta());

			// Each converted list goes through ?. so a null conversion result leaves that property
			// null instead of throwing.
			var result = new LTProjectData()
			{
				Clients = ltProjectMeta.Clients.ToClientsDao()?.ToList(),
				Domains = ltProjectMeta.Domains.ToDomainsDao()?.ToList(),
				SourceLangCodes = ltProjectMeta.SourceLangCodes?.ToList(),
				Subjects = ltProjectMeta.Subjects.ToSubjectsDao()?.ToList(),
				TargetLangCodes = ltProjectMeta.TargetLangCodes?.ToList()
			};

			// The cache is written only after the download and conversion have succeeded, so a
			// failed remote call leaves the cached data as it was.
			updateStoredPreferences(result);

			return result;
		}

		public LTProjectData GetCachedData()
		{
			var languages = LTOnlineCacheManager.LoadLanguages(serverAddress);
			var projectMeta = LTOnlineCacheManager.LoadProjectMeta(serverAddress);

			// Clients are kept in the cache as Customers and mapped back here; domains, subjects
			// and language codes are kept in the same form they are returned.
			return new LTProjectData()
			{
				Clients = projectMeta.Customers.ToClients()?.ToList(),
				Domains = projectMeta.Domains,
				SourceLangCodes = languages.SourceLangCodes,
				Subjects = projectMeta.Subjects,
				TargetLangCodes = languages.TargetLangCodes
			};
		}

		private void updateStoredPreferences(LTProjectData newData)
		{
			// Load, modify, save: fields of the cached records that this method does not assign
			// are kept as they were.
			var projectMeta = LTOnlineCacheManager.LoadProjectMeta(serverAddress);
			projectMeta.Customers = newData.Clients.ToCustomers()?.ToList();
			projectMeta.Domains = newData.Domains;
			projectMeta.Subjects = newData.Subjects;

			LTOnlineCacheManager.SaveProjectMeta(projectMeta, serverAddress);

			var languages = LTOnlineCacheManager.LoadLanguages(serverAddress);
			languages.SourceLangCodes = newData.SourceLangCodes;
			languages.TargetLangCodes = newData.TargetLangCodes;

			LTOnlineCacheManager.SaveLanguages(languages, serverAddress);
		}
	}
}
