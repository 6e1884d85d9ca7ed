using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using Bridarix.Utils.Net;

namespace Bridarix.Utils.WCF
{
	/// <summary>
	/// Rejects calls from callers outside the configured IP allow-list before the request reaches
	/// the operation.
	/// </summary>
	public class ServerMessageInspector : IDispatchMessageInspector
	{
		/// <summary>
		/// Message received from clients.
		/// This is the place to check client IP.
		/// </summary>
		/// <param name="request">Request.</param>
		/// <param name="channel">Channel.</param>
		/// <param name="instanceContext">Instance context.</param>
		public object AfterReceiveRequest(ref System.ServiceModel.Channels.Message request,
			IClientChannel channel, InstanceContext instanceContext)
		{
			// The direct cast assumes the binding supplies a remote endpoint property. Hosts
			// without that property would fail here.
			RemoteEndpointMessageProperty clientEndpoint = (RemoteEndpointMessageProperty)request.Properties[RemoteEndpointMessageProperty.Name];
			Log.WriteVerbose("WCF client IP address: " + clientEndpoint.Address);

			if (!checkIPAddressMatch(clientEndpoint.Address))
			{
				string message = string.Format("WS IF incoming call has been rejected by the IP filters. The IP of the caller: {0}.", clientEndpoint.Address);
				Log.WriteWarning(message);
				// Throwing here stops the call before it is dispatched. The caller receives a
				// fault instead of a result.
				throw new Exception(message);
			}

			return null;
		}

		/// <summary>
		/// Message sent to client.
		/// </summary>
		/// <param name="reply">Reply.</param>
		/// <param name="correlationState">Correlation state.</param>
		public void BeforeSendReply(ref Message reply, object correlationState)
		{
		}

		/// <summary>
		/// The configuration is read again on every call. A missing filter, or a disabled one, lets
		/// every address through.
		/// </summary>
		public bool checkIPAddressMatch(string ipAddress)
		{
			var wcfServerMode = WcfConfigProvider.Instance.GetWcfConfig();
			IpFilterConfig ipFilterConfig = wcfServerMode.IpFilterConfig;
			if (ipFilterConfig == null || !ipFilterConfig.IpFilteringEnabled) return true;

			return IPHelper.IsAnyMatch(ipAddress, ipFilterConfig.IpAddressesIncluded);
		}
	}
}
