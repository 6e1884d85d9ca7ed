using System.Linq;
using RentaZo.Common.Remoting;
using System.ServiceModel.Channels;
using RentaZo.Security.Client.WCF;
using System.ServiceModel;


namespace RentaZo.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// Utility class for obtaining server remote corpus components
	/// from a server where the corpus objects are published.
	/// </summary>
	public static class CorpusRemotingObjectFactory
	{
		/// <summary>
		/// Generates a proxy object that can communicate with a server
		/// corpus component remotely.
		/// </summary>
		/// <param name="serverUrl">The TCP URL where the remote corpus component exists.</param>
		/// <param name="serverObjectName">The URL of the remote object on the given remote server URL.</param>
		/// <param name="guibehavior">Whether to show remote exceptions modally or send them in messages.</param>
		/// <returns>A remote proxy object that is capable of communicating with the remote service.</returns>
		private static TContract getRemoteObject<TContract>(string serverUrl, string serverObjectName, RemotingGuiBehavior guibehavior)
		{
			// Buffered transfer is used: every reply is fully received before it is deserialized.
			return WcfClientHelper.CreateChannel<TContract>(
				serverUrl,
				serverObjectName,
				guibehavior,
				null,
				TransferMode.Buffered);
		}

		/// <summary>
		/// Generates a proxy object that can communicate with a server
		/// corpus manager component remotely.
		/// </summary>
		/// <param name="serverUrl">The TCP URL where the remote corpus component exists.</param>
		/// <param name="guibehavior">Whether to show remote exceptions modally or send them in messages.</param>
		/// <returns>A remote proxy object that is capable of communicating with the remote service.</returns>
		public static IServerCorpusManager GetServerCorpusManager (string serverUrl, RemotingGuiBehavior guibehavior = RemotingGuiBehavior.ShowDialogs)
		{
			// "ServerCorpusManager" is the endpoint name the server publishes; the channel can
			// only connect if it matches.
			return getRemoteObject<IServerCorpusManager> (serverUrl, "ServerCorpusManager", guibehavior);
		}
	}
}
