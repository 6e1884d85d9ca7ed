/*
 * Wraps each sink from the next provider, a binary formatter by default, in an authentication
 * sink.
 */
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using Belikov.GenuineChannels.GenuineTcp;

namespace RentaZo.Security.WebClient {
	public class AuthenticationWebClientSinkProvider : IClientChannelSinkProvider {

		private IClientChannelSinkProvider m_nextProvider = new BinaryClientFormatterSinkProvider();

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData) {
			string urlToUse = url;
			// The channel must be a GenuineTcpChannel, otherwise the cast throws
			// InvalidCastException.
			GenuineTcpChannel tcpChannel = (GenuineTcpChannel) channel;
			string objURL;
			urlToUse = Belikov.GenuineChannels.GenuineUtility.Parse(urlToUse, out objURL);
			
			// For a known host, its stored URL supplies the host name kept by the sink.
			Belikov.GenuineChannels.TransportContext.HostInformation hostInfo = 
				tcpChannel.ITransportContext.KnownHosts.Get(urlToUse);

			if (hostInfo != null) {
				urlToUse = hostInfo.Url;
			}
			// The next sink still receives the original url.
			IClientChannelSink sink = m_nextProvider.CreateSink(channel, url, remoteChannelData);
			
			return new AuthenticationWebClientSink(sink, urlToUse, (ChannelDataStore) remoteChannelData);
		}

		public IClientChannelSinkProvider Next {
			get { return m_nextProvider; }
			set { m_nextProvider = value; }
		}
	}
}
