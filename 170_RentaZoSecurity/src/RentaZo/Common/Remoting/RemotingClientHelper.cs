using RentaZo.Common.Activation;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Common.Remoting
{
	public class RemotingClientHelper
	{
		public static RemotingClientHelper Instance
		{
			get { return instance; }
		}

		const int defaultPort = 2705;

		private static RemotingClientHelper instance = new RemotingClientHelper();

		private readonly string localHostName;
		private IRemotingConfigProvider configProvider;

		private RemotingClientHelper()
		{
			configProvider = new AppConfigRemotingConfigProvider();
			localHostName = (GetIPAddressFromConfigFile() ?? "localhost");
		}

		public static void Init(IRemotingConfigProvider configProvider)
		{
			instance.configProvider = configProvider;
		}

		public string LocalHostName
		{
			get { return localHostName; }
		}

		public string GetIPAddressFromConfigFile()
		{
			return configProvider.IPAddress;
		}

		public int GetWcfPortFromConfigFile()
		{
			string portStr = configProvider.Port;
			if (!string.IsNullOrEmpty(portStr))
			{
				return int.Parse(portStr);
			}

			return defaultPort;
		}
	}
}
