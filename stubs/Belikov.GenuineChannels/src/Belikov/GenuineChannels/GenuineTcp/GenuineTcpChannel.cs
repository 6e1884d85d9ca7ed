// Stand-in for Genuine Channels' GenuineTcpChannel (not served by any registry): only the members the
// program's files call, and those of the remoting channel interfaces it is used through. It carries no
// transport: its client sink chain (the configured sink providers) ends in a sink that throws
// CanNotConnectToRemoteHost, the library's own failure, which the callers handle as server unavailable.
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using Belikov.GenuineChannels.GenuineExceptions;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels.GenuineTcp
{
	public class GenuineTcpChannel : IChannelSender, ITransportContext
	{
		private readonly IClientChannelSinkProvider clientSinkProvider;

		/// <summary>Reads "name" and "priority" from the properties; the server sink provider is unused.</summary>
		public GenuineTcpChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider, IServerChannelSinkProvider serverSinkProvider)
		{
			ChannelName = properties["name"] as string ?? "gtcp";
			ChannelPriority = properties["priority"] is int ? (int)properties["priority"] : 1;
			this.clientSinkProvider = clientSinkProvider ?? new BinaryClientFormatterSinkProvider();
			KnownHosts = new KnownHosts();
		}

		public string ChannelName { get; private set; }
		public int ChannelPriority { get; private set; }
		public KnownHosts KnownHosts { get; private set; }

		public ITransportContext ITransportContext
		{
			get { return this; }
		}

		public string Parse(string url, out string objectURI)
		{
			return GenuineUtility.Parse(url, out objectURI);
		}

		/// <summary>Builds the configured client sink chain for a gtcp URL; null for another URL.</summary>
		public IMessageSink CreateMessageSink(string url, object remoteChannelData, out string objectURI)
		{
			string hostUrl = Parse(url, out objectURI);
			if (hostUrl == null)
			{
				return null;
			}
			KnownHosts.Add(hostUrl);
			IClientChannelSinkProvider last = clientSinkProvider;
			while (last.Next != null)
			{
				last = last.Next;
			}
			if (!(last is NoTransport))
			{
				last.Next = new NoTransport();
			}
			return (IMessageSink)clientSinkProvider.CreateSink(this, url, remoteChannelData);
		}

		/// <summary>The end of the client sink chain, where the transport would be.</summary>
		private class NoTransport : IClientChannelSinkProvider, IClientChannelSink
		{
			private string url;

			public IClientChannelSinkProvider Next { get; set; }
			public IClientChannelSink NextChannelSink { get { return null; } }
			public IDictionary Properties { get { return null; } }

			public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
			{
				return new NoTransport { url = url };
			}

			public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
			{
				throw new CanNotConnectToRemoteHost("No Genuine Channels transport in this build to reach " + url + ".");
			}

			public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
			{
				throw new CanNotConnectToRemoteHost("No Genuine Channels transport in this build to reach " + url + ".");
			}

			public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
			{
			}

			public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
			{
				return null;
			}
		}
	}
}
