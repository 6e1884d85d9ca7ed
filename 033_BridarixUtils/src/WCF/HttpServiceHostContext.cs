/*
 * Read-only bundle of the settings HttpServiceHost uses: a description that prefixes log lines,
 * the protocol info, optional extra endpoint behaviors and an optional hook run just before the
 * host opens.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using Bridarix.Utils.WCF.ServerHttp;

namespace Bridarix.Utils.WCF
{
	public class HttpServiceHostContext
	{
		public readonly string ComponentDesc;
		public readonly HttpProtocolInfo ProtocolInfo;
		/// <summary>
		/// When this is null, HttpServiceHost adds no extra behaviors.
		/// </summary>
		public readonly IEnumerable<IEndpointBehavior> ExtraEndpointBehaviors;
		public readonly System.Action<ServiceHost> ActionForHostBeforOpen;

		public HttpServiceHostContext(string componentDesc, HttpProtocolInfo protocolInfo, IEnumerable<IEndpointBehavior> extraEndpointBehaviors = null, System.Action<ServiceHost> actionForHostBeforOpen = null)
		{
			ComponentDesc = componentDesc;
			ProtocolInfo = protocolInfo;
			ExtraEndpointBehaviors = extraEndpointBehaviors;
			ActionForHostBeforOpen = actionForHostBeforOpen;
		}
	}
}
