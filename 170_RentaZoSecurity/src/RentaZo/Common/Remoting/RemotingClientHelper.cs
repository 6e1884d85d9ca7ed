/*
 * Holds one process-wide instance that reads the remoting IP address and WCF port from a
 * replaceable config provider and creates remote proxies through the DI container. The constructor
 * starts with the app-config provider. Init swaps the provider and recomputes the cached local
 * host name, so LocalHostName reflects the last provider set.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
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

		private string localHostName;
		private IRemotingConfigProvider configProvider;

		private RemotingClientHelper()
		{
			configProvider = new AppConfigRemotingConfigProvider();
			// Only null falls back to "localhost"; an empty address is kept as it is.
			localHostName = (GetIPAddressFromConfigFile() ?? "localhost");
		}

		public static void Init(IRemotingConfigProvider configProvider)
		{
			instance.configProvider = configProvider;
			instance.localHostName = (instance.GetIPAddressFromConfigFile() ?? "localhost");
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
				// Non-numeric or out-of-range text throws here; only null or empty text falls back
				// to port 2705.
				return int.Parse(portStr);
			}

			return defaultPort;
		}

		public T GetObject<T>(string serverUrl, string serverObjectName, RemotingGuiBehavior guiBehavior = RemotingGuiBehavior.Normal)
		{
			return MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<RentaZo.Security.Client.IRemotingObjectFactory>()
				.GetRemoteObject<T>(serverUrl, serverObjectName, guiBehavior);
		}

		public object GetObject(Type contractType, string serverUrl, string serverObjectName)
		{
			// Finds the generic overload by its three parameter types and closes it over
			// contractType with Normal GUI behavior; exceptions from it arrive wrapped in
			// TargetInvocationException.
			return GetType().GetMethod("GetObject", new[] { typeof(string), typeof(string), typeof(RemotingGuiBehavior) })
				.MakeGenericMethod(contractType).Invoke(this, new object[] { serverUrl, serverObjectName, RemotingGuiBehavior.Normal });
		}
	}
}
