/*
 * Keeps the client's list of known servers in a binary file under the user's roaming application
 * data folder, along with an in-memory copy of the dictionary last read or written.
 * ClientSessionStoreInstance creates one process-wide store lazily and hands it out. The public
 * methods take the instance lock, load the file into the cache on first use, change entries, and
 * write back through serialize, which also replaces the cache. When
 * ClientSessionManagerLogic.UsedFromTSManagementTool is set, nothing is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Activator.Common.ELM;
using RentaZo.Common;
using RentaZo.Security.Client.Login;
using RentaZo.Security.Model.WCF;
using RentaZo.Common.Model;

namespace RentaZo.Security.Client
{
	public static class ClientSessionStoreInstance
	{
		static readonly string defaultServerInfosPath = Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData)
			+ "\\" + AppDefines.ClientAppDirName
			+ "\\ServerCredentials.bin";

		static readonly object syncRoot = new object();

		public static ClientSessionStore TheInstance
		{
			get
			{
				// Double-checked locking: the volatile field lets the unlocked first test see a
				// fully built instance, and the second test inside the lock stops two threads from
				// each creating one.
				if (instance == null)
				{
					lock (syncRoot)
					{
						if (instance == null)
						{
							instance = new ClientSessionStore(defaultServerInfosPath);
						}
					}
				}

				return instance;
			}
		}

		volatile static ClientSessionStore instance;
	}

	/// <summary>
	/// Load and save accounts from/to file
	/// </summary>
	public class ClientSessionStore : SingletonBase<ClientSessionStore>
	{
		public ClientSessionStore(string serverInfosPath)
		{
			this.serverInfosPath = serverInfosPath;
		}

		#region Public Functions

		/// <summary>
		/// Replaces the whole stored list with the given servers, so servers left out are dropped
		/// from the file. Keys come from IServerKeyProvider and compare case-insensitively, and two
		/// servers with the same key make Add throw.
		/// </summary>
		public void Save(IEnumerable<ServerInfo> servers)
		{
			if (ClientSessionManagerLogic.UsedFromTSManagementTool)
			{
				return;
			}

			lock (syncRoot)
			{
				var result = new PersistedServerInfoDictionary();

				var serverKeyProvider = MSDependencyContainer.Instance.ServiceProvider.GetService<IServerKeyProvider>();

				foreach (var serverInfo in servers)
				{
					var persistedServerInfo = new PersistedServerInfo(serverInfo);

					string serverKey = serverKeyProvider.GetServerKey(serverInfo.Url);

					// ServerInfo carries no ELM data, so the ELM flag and credential URL are
					// copied from the cached entry with the same key. If the cache was never
					// loaded, they stay unset.
					if (persistedServerInfos != null && persistedServerInfos.ContainsKey(serverKey))
					{
						PersistedServerInfo previousPersistedServerInfo = persistedServerInfos[serverKey];
						persistedServerInfo.IsELMLogin = previousPersistedServerInfo.IsELMLogin;
						persistedServerInfo.CredentialUrl = previousPersistedServerInfo.CredentialUrl;
					}

					result.Add(serverKey, persistedServerInfo);
				}

				serialize(result);
			}
		}

		public ServerInfos LoadServerInfosFromUserProfile()
		{
			lock (syncRoot)
			{
				// Always rereads the file, which also refreshes the cache.
				return new ServerInfos(deserialize());
			}
		}

		public IEnumerable<PersistedServerInfo> GetPersistedServerInfos()
		{
			lock (syncRoot)
			{
				if (persistedServerInfos == null)
				{
					deserialize();
				}

				// Returns clones so callers cannot change the cached entries.
				return persistedServerInfos.Select(s => s.Value.Clone()).ToList();
			}
		}

		public void SetOrUpdateElmServerAndSave(string url, string credentialUrl)
		{
			lock (syncRoot)
			{
				if (persistedServerInfos == null)
					deserialize();
				if (setOrUpdateElmServer(url, credentialUrl))
					serialize(persistedServerInfos);
			}
		}

		public void RemoveElmServerAndSave(string url)
		{
			lock (syncRoot)
			{
				if (persistedServerInfos == null)
					deserialize();
				if (removeElmServer(url))
					serialize(persistedServerInfos);
			}
		}

		public void SaveElmServers(IEnumerable<ElmServerInfo> elmServers)
		{
			lock (syncRoot)
			{
				if (persistedServerInfos == null)
					deserialize();
				// The first pass marks every listed server as ELM. The second pass clears the flag
				// on any flagged entry whose URL is not in the list, using exact, case-sensitive
				// equality. The file is written only if either pass changed something.
				var changed = false;
				foreach (var elmServer in elmServers)
				{
					changed |= setOrUpdateElmServer(elmServer.ServerUrl, elmServer.CredentialUrl);
				}

				// The cache was loaded above if it was still empty.
				foreach (var elmServerUrl in persistedServerInfos)
				{
					PersistedServerInfo server = elmServerUrl.Value;
					if (server.IsELMLogin && !elmServers.Any(es => es.ServerUrl == server.Url))
					{
						server.IsELMLogin = false;
						changed = true;
					}
				}

				if (changed)
					serialize(persistedServerInfos);
			}
		}

		private bool setOrUpdateElmServer(string url, string credentialUrl)
		{
			if (persistedServerInfos.ContainsKey(url))
			{
				PersistedServerInfo server = persistedServerInfos[url];
				if (String.Equals(credentialUrl, server.CredentialUrl, StringComparison.OrdinalIgnoreCase) && server.IsELMLogin)
					return false;
				else
				{
					server.CredentialUrl = credentialUrl;
					server.IsELMLogin = true;
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		private bool removeElmServer(string url)
		{
			PersistedServerInfo server;
			// Returns true for any existing entry, even one already unflagged, so the file is
			// rewritten in that case too.
			if (persistedServerInfos.TryGetValue(url, out server))
			{
				server.IsELMLogin = false;
				return true;
			}

			return false;
		}
		#endregion

		void serialize(PersistedServerInfoDictionary serverInfos)
		{
			if (ClientSessionManagerLogic.UsedFromTSManagementTool)
			{
				return;
			}

			SerializationHelper.SerializeBinary(serverInfos, serverInfosPath, new ServerInfoSerializationBinder(), null);
			persistedServerInfos = serverInfos;
		}

		PersistedServerInfoDictionary deserialize()
		{
			var bootstrapServerInfo = false;

			try
			{
				// If reading throws, the field keeps its prior value. If the field or the read
				// result is null, an empty dictionary is used. In each case the result is written
				// back so the file can be read next time.
				persistedServerInfos = (PersistedServerInfoDictionary)SerializationHelper.DeserializeBinary(typeof(PersistedServerInfoDictionary), serverInfosPath, new ServerInfoSerializationBinder(), null);
			}
			catch
			{
				Log.WriteWarning(RentaZoResourceManager.Instance.GetString("Security.PasswordFileDeleted"));
				bootstrapServerInfo = true;
			}

			if (persistedServerInfos == null)
			{
				bootstrapServerInfo = true;
				persistedServerInfos = new PersistedServerInfoDictionary();
			}

			if (bootstrapServerInfo)
			{
				serialize(persistedServerInfos);
			}

			return persistedServerInfos;
		}


		#region data
		private PersistedServerInfoDictionary persistedServerInfos;
		private readonly string serverInfosPath;
		private readonly object syncRoot = new object();
		#endregion
	}
}
