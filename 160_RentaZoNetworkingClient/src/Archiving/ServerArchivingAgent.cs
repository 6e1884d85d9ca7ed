/*
 * Reads and writes the server's auto-archive settings through a remote config manager obtained for
 * a server address. Each blocking remote call runs on a task-pool thread so that callers can await
 * it.
 */
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerConfig;
using System.Threading.Tasks;
using RentaZo.Networking.Common.ServerConfig.AutoArchiveProject;
using System;

namespace RentaZo.Networking.Client.Archiving
{
	public class ServerArchivingAgent
	{
		private readonly IServerMainConfigManager server;

		public ServerArchivingAgent(string serverAddress)
		{
			this.server = RemotingObjectFactory.GetServerMainConfigManager(serverAddress);
		}

		public async Task<AutoArchiveSettings> GetAutoArchiveSettings()
		{
			// Any exception thrown by the remote call is rethrown to the caller when it awaits
			// this method.
			var result = await Task.Factory.StartNew(() => server.GetAutoArchiveConfig());
			return result;
		}

		public async Task SaveAutoArchiveSettings(AutoArchiveSettings data)
		{
			await Task.Factory.StartNew(() => server.SetAutoArchiveConfig(data));
		}
	}
}
