/*
 * Builds, configures and opens a WCF ServiceHost over HTTP or HTTPS in one step. The private
 * constructor creates the host from the context's protocol info. start() then adjusts the one
 * non-metadata endpoint, adds throttling and a metadata GET behavior, runs an optional caller hook
 * and opens the host, after which every endpoint address is logged. Because opening happens during
 * construction, a returned instance is already listening. TryStop closes it and only logs close
 * errors.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using Bridarix.Utils.WCF.ServerHttp;

namespace Bridarix.Utils.WCF
{
	public class HttpServiceHost
	{
		private readonly ServiceHost serviceHost;
		private readonly HttpServiceHostContext context;

		public static HttpServiceHost CreateAndPublish(Type serviceType, Type contractType, string relativeUrl, HttpServiceHostContext context)
		{
			return new HttpServiceHost(serviceType, contractType, relativeUrl, context);
		}

		private HttpServiceHost(
			Type serviceType, 
			Type contractType, 
			string relativeUrl, 
			HttpServiceHostContext context)
		{
			this.context = context;
			// string.Format is given no arguments here, so it returns the concatenated text
			// unchanged.
			Log.WriteInfo(string.Format(context.ComponentDesc + " - Initializing " + serviceType.Name + " service host at relative address " + relativeUrl + " ..."));
			serviceHost = HttpServiceHelper.CreateServiceHostForHttp(serviceType, contractType, context.ProtocolInfo, relativeUrl);
			// Any exception from configuration or Open propagates out of CreateAndPublish, and no
			// instance is returned.
			start();

			string serviceName = serviceHost.Description.Name;
			foreach (var endPoint in serviceHost.Description.Endpoints)
			{
				Log.WriteInfo(string.Format(string.Format("{0} - Opening {1} service host successful at {2}.", context.ComponentDesc, serviceName, endPoint.Address)));
			}
		}

		private void start()
		{
			// Single throws unless exactly one endpoint has a contract name without
			// "IMetadataExchange".
			var endPoint = getNonMexEndpointOfHost(serviceHost);

			if (context.ExtraEndpointBehaviors != null)
			{
				foreach (var eb in context.ExtraEndpointBehaviors)
				{
					endPoint.Behaviors.Add(eb);
				}
			}

			endPoint.Name = "serviceEndPoint";

			ServiceHelper.UpdateServiceThrottling(serviceHost);
			// Metadata is served at the endpoint address after UriHelper.RemoveLastRelativePart,
			// which uses HTTPS or HTTP GET to match the protocol.
			var address = UriHelper.RemoveLastRelativePart(endPoint.Address.Uri);
			ServiceMetadataBehavior serviceMetadataBehavior;
			if (context.ProtocolInfo.IsHttpsUsed)
			{
				serviceMetadataBehavior = new ServiceMetadataBehavior { HttpsGetEnabled = true, HttpsGetUrl = address };
			}
			else
			{
				serviceMetadataBehavior = new ServiceMetadataBehavior { HttpGetEnabled = true, HttpGetUrl = address };
			}

			serviceHost.Description.Behaviors.Add(serviceMetadataBehavior);

			// The hook runs after all behaviors are added and before Open, the last point where
			// the description can still be changed.
			if (context.ActionForHostBeforOpen != null)
			{
				context.ActionForHostBeforOpen(serviceHost);
			}

			serviceHost.Open();
		}

		private static ServiceEndpoint getNonMexEndpointOfHost(ServiceHost host)
		{
			return host.Description.Endpoints.Single(ep => !ep.Contract.Name.Contains("IMetadataExchange"));
		}

		public void TryStop()
		{
			try
			{
				// A host that is already closed is skipped. Other states, such as Faulted, still
				// attempt Close, and any exception is only logged at verbose level.
				if (serviceHost.State != CommunicationState.Closed)
				{
					serviceHost.Close();
				}
			}
			catch (Exception ex)
			{
				Log.WriteVerbose(context.ComponentDesc + " - Could not stop servicehost: " + ex);
			}

			Log.WriteInfo(context.ComponentDesc + " - WCF service manager has been stopped.");
		}
	}
}
