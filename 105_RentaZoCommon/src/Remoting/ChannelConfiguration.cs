#if !MAC

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace RentaZo.Common.Remoting
{
	public class ChannelConfiguration
    {
		private int port;
		private bool usePort;
		private string ipAddress;
		private string machineName;
		private bool useIPAddress;
        private RemotingChannelType channelType;
        private RemotingFormatterType formatterType;
        private IClientChannelSinkProvider clientChannelSinkProvider;
        private IServerChannelSinkProvider serverChannelSinkProvider;

        public int Port
        {
            get { return port; }
        }
        
        public bool UsePort
        {
            get { return usePort; }
        }
        
        public string IPAddress
        {
            get { return ipAddress; }
        }
        
        public string MachineName
        {
            get { return machineName; }
        }
        
        public bool UseIPAddress
        {
            get { return useIPAddress; }
        }

        public RemotingChannelType ChannelType
        {
            get { return channelType; }
        }

        public RemotingFormatterType FormatterType
        {
            get { return formatterType; }
        }

        public IClientChannelSinkProvider ClientChannelSinkProvider
        {
            get { return clientChannelSinkProvider; }
        }

        public IServerChannelSinkProvider ServerChannelSinkProvider
        {
            get { return serverChannelSinkProvider; }
        }

		public ChannelConfiguration(int port, bool usePort, string ipAddress, string machineName, bool useIPAddress,
			RemotingChannelType channelType, RemotingFormatterType formatterType, IClientChannelSinkProvider clientChannelSinkProvider,
            IServerChannelSinkProvider serverChannelSinkProvider)
		{
			this.port = port;
			this.usePort = usePort;
			this.ipAddress = ipAddress;
			this.machineName = machineName;
			this.useIPAddress = useIPAddress;
            this.channelType = channelType;
            this.formatterType = formatterType;
            this.clientChannelSinkProvider = clientChannelSinkProvider;
            this.serverChannelSinkProvider = serverChannelSinkProvider;
		}
    }
}

#endif
