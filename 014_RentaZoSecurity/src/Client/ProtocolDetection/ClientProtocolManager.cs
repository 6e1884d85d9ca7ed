/*
 * Chooses which binding protocol, plain TCP or TLS, a client uses for each server URL.
 * GetProtocolForServerWithProtocolDetection probes a server once per process. It tries the last
 * known good protocol, or TCP if there is none, by pinging the AuthenticationProvider over that
 * protocol, then tries the other protocol. It records successful URLs so later calls read the
 * IProtocolStore directly. Init must run before Instance is used, otherwise Instance is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using RentaZo.Security.Client.WCF;

namespace RentaZo.Security.Client.ProtocolDetection
{
	class ClientProtocolManager
	{
		static ClientProtocolManager instance;
		/// <summary>
		/// Holds the protocol per URL and keeps a result found by detection; it is the only source
		/// of the returned value.
		/// </summary>
		readonly IProtocolStore protocolStore;

		internal static ClientProtocolManager Instance { get { return instance; } }

		public static void Init(IProtocolStore protocolStore)
		{
			instance = new ClientProtocolManager(protocolStore);
		}

		readonly ProtocolDetector protocolDetector = new ProtocolDetector();
		/// <summary>
		/// Holds the URLs that succeeded in this process only. Failed detections are not added, so
		/// they are probed again on the next call.
		/// </summary>
		readonly HashSet<string> serverUrlsWithSuccessfulProtocolDetectionSinceStartup = new HashSet<string>();

		private ClientProtocolManager(IProtocolStore protocolStore)
		{
			if (protocolStore == null)
			{
				throw new ArgumentNullException("protocolStore");
			}
			this.protocolStore = protocolStore;
		}

		public ProtocolInfo GetProtocolForServerWithProtocolDetection(string serverUrl)
		{
			// Equal URLs intern to the same string instance, so concurrent calls for one server
			// wait while a single detection runs, while different servers proceed in parallel.
			lock (string.Intern(serverUrl))
			{
				lock (serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
				{
					if (serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Contains(serverUrl))
					{
						return protocolStore.GetProtocolInfo(serverUrl);
					}
				}

				ProtocolInfo lastKnownGoodProtocol = getCachedProtocolForServer(serverUrl);
				ProtocolInfo determinedProtocol = protocolDetector.DetermineProtocol(serverUrl, lastKnownGoodProtocol);

				// When both protocols fail, the store is left untouched and the caller gets
				// whatever it already held, possibly null.
				if (determinedProtocol != null)
				{
					lock (serverUrlsWithSuccessfulProtocolDetectionSinceStartup)
					{
						serverUrlsWithSuccessfulProtocolDetectionSinceStartup.Add(serverUrl);
					}

					// The overloaded != compares protocol values, so the store is written only
					// when the detected protocol differs from the cached one.
					if (lastKnownGoodProtocol != determinedProtocol)
					{
						setProtocolForServer(serverUrl, determinedProtocol);
					}
				}
			}

			return protocolStore.GetProtocolInfo(serverUrl);
		}

		private ProtocolInfo getCachedProtocolForServer(string serverUrl)
		{
			return protocolStore.GetProtocolInfo(serverUrl);
		}

		private void setProtocolForServer(string serverUrl, ProtocolInfo protocolInfo)
		{
			protocolStore.SetProtocolInfo(serverUrl, protocolInfo);
		}

		class ProtocolDetector
		{
			public ProtocolInfo DetermineProtocol(string serverUrl, ProtocolInfo lastKnownGoodProtocol)
			{
				BindingProtocol protocolToTry;

				if (lastKnownGoodProtocol == null)
				{
					protocolToTry = BindingProtocol.Tcp;
				}
				else
				{
					protocolToTry = lastKnownGoodProtocol.Protocol;
				}

				try
				{
					testProtocol(serverUrl, protocolToTry);
					return new ProtocolInfo(protocolToTry);
				}
				catch (EndpointNotFoundException ex)
				{
					// An EndpointNotFoundException that carries an inner exception propagates
					// instead of falling back; any other exception type propagates from either
					// attempt.
					if (ex.InnerException != null)
					{
						throw;
					}
				}

				// flip protocol to try
				protocolToTry = (protocolToTry == BindingProtocol.Tcp) ? BindingProtocol.SecureTcp : BindingProtocol.Tcp;

				try
				{
					testProtocol(serverUrl, protocolToTry);
					return new ProtocolInfo(protocolToTry);
				}
				catch (EndpointNotFoundException)
				{
					// we know the EndpointNotFoundExceptions with InnerException != null have been rethrown in the first catch clause
				}

				return null;
			}

			private IAuthenticationProvider getServerAuthenticationManager(string serverUrl, BindingProtocol protocol)
			{

				var proxyWrapperPolicy = RemotingObjectFactory.IsWebServer ? WcfClientHelper.proxyWrapperPolicyFormWeb : WcfClientHelper.proxyWrapperPolicyForRentaZo;
				return ChannelManager<IAuthenticationProvider>.Instance.GetProxyInternal(serverUrl, "AuthenticationProvider", proxyWrapperPolicy,
                    null, null, protocol, false);
			}

			private void testProtocol(string serverUrl, BindingProtocol protocol)
			{
				IAuthenticationProvider serverAuthenticationProvider = getServerAuthenticationManager(serverUrl, protocol);
				// A Ping that returns without throwing counts as proof that the protocol works for
				// this server.
				serverAuthenticationProvider.Ping();
			}
		}
	}
}
