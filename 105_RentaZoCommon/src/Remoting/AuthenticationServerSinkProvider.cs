using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;


namespace RentaZo.Common.Remoting
{
	internal class AuthenticationServerSinkProvider : IServerChannelSinkProvider
	{
		// Used for chaining sink providers
		private IServerChannelSinkProvider m_nextProvider = new BinaryServerFormatterSinkProvider();

		//	Create the sink chain by creating each sink and linking
		//	them together. Return the first sink.
		public IServerChannelSink CreateSink(IChannelReceiver channel)
		{
			IServerChannelSink nextSink = null;
			if (m_nextProvider != null)
			{
				nextSink = m_nextProvider.CreateSink(channel);
			}
			return new AuthenticationServerSinkOld(nextSink);
		}

		//	Get or Set the next sink in the chain.
		public IServerChannelSinkProvider Next
		{
			get { return m_nextProvider; }
			set { m_nextProvider = value; }
		}

		public void GetChannelData(IChannelDataStore channelData)
		{

		}
	}
}
