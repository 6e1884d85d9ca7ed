using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace Bridarix.Utils.WCF.ServerHttp
{
	public static class HttpServiceHelper
	{
		/// <summary>
		/// Corresponds to the baseAddress of WCF config section: BaseAddresses.
		/// </summary>
		/// <param name="baseAddress">http:// .../CentralCallServer or https://..../CentralCallServer</param>
		/// <param name="urlPart">T5CentralCallServer.svc or T5ProjectionServer.svc</param>
		public static Uri[] GetBaseUris(string baseAddress, string urlPart)
		{
			if (!baseAddress.EndsWith("/")) baseAddress += "/";
			string address = baseAddress + urlPart;
			return new[] { new Uri(address) };
		}

		public static Uri[] GetBaseAddresses(Uri[] baseUris, string postfix)
		{
			Uri[] res = new Uri[baseUris.Length];
			for (int i = 0; i < baseUris.Length; i++)
			{
				string absolutePath = baseUris[i].AbsolutePath;
				if (!absolutePath.EndsWith("/")) absolutePath += "/";
				absolutePath = absolutePath + postfix;
				// An absolute path given here replaces the whole path of the base URI instead of
				// being appended after its last segment.
				res[i] = new Uri(baseUris[i], absolutePath);
			}

			return res;
		}

		/// <summary>
		/// Creates service host by the given parameters if certificate (needed for HTTPS) is created
		/// Needed for removing code duplication.
		/// </summary>
		/// <param name="serviceRelativeUrl">relative url to where we want to publish the service.
		/// Note that there is already a base address set, so this should be relative to that.
		/// e.g.Central call control uses this as serviceBaseUrl:
		/// https:://localhost:12544/CentralCallServer
		/// where 12544 is the base port. and serviceRelativeUrl would be someting like "ReplicationSource.svc"</param>
		public static ServiceHost CreateServiceHostForHttp(Type serviceType, Type contractType, HttpProtocolInfo protocolInfo, string serviceRelativeUrl)
		{
			var serviceHost = new ServiceHost(serviceType);
			var binding = createBinding(protocolInfo.IsHttpsUsed);
			string address = UriHelper.SafeAppendRelativeUrl(protocolInfo.BaseAddress, serviceRelativeUrl);
			var serviceEPoint = serviceHost.AddServiceEndpoint(contractType, binding, address);
			if (protocolInfo.IsHttpsUsed)
			{
				// Under HTTPS the endpoint address is replaced by one that carries the certificate
				// identity. Clients can then check the server's certificate identity.
				var addressV2 = new EndpointAddress(new Uri(address), EndpointIdentity.CreateX509CertificateIdentity(protocolInfo.Certificate));
				serviceEPoint.Address = addressV2;
			}

			return serviceHost;
		}

		private static BasicHttpBinding createBinding(bool isHttps)
		{
			// Transport security is used only for HTTPS. Plain HTTP sends messages with no
			// security at all.
			var binding = new BasicHttpBinding(isHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
			// These sizes must be raised together. A buffer size below the maximum received
			// message size would reject large messages in buffered mode.
			binding.MaxBufferSize = 200000000;
			binding.MaxBufferPoolSize = 200000000;
			binding.MaxReceivedMessageSize = 200000000;
			binding.SendTimeout = new TimeSpan(0, 2, 0); // 2 minutes
			// The reader quotas limit the XML parsing of messages that have already arrived.
			// Without them, the default quotas would reject large payloads even with the bigger
			// message size.
			binding.ReaderQuotas = new XmlDictionaryReaderQuotas
			{
				MaxArrayLength = 40000000,
				MaxBytesPerRead = 40000000,
				MaxDepth = 1024,
				MaxNameTableCharCount = 40000000,
				MaxStringContentLength = 100000000
			};
			if (isHttps)
			{
				binding.Security.Mode = BasicHttpSecurityMode.Transport;
				// No client credential is required, so callers are not identified at the transport
				// level.
				binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
			}

			return binding;
		}
	}
}
