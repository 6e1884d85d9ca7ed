/*
 * Captures the Set-Cookie header from HTTP replies and sends it back as a Cookie header on later
 * requests, holding the value per inspector instance. As an endpoint behavior it registers itself
 * in the client runtime's message inspectors, so adding one instance to an endpoint's behaviors
 * wires both halves. AfterReceiveReply writes the field and BeforeSendRequest reads it.
 */
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Bridarix.Utils.WCF
{
	public class ClientCookieManagerMessageInspector : IClientMessageInspector, IEndpointBehavior
	{
		/// <summary>
		/// Last non-empty Set-Cookie value seen. It is null until the first reply that carries one,
		/// and it is shared by every client runtime built from an endpoint holding this same
		/// instance.
		/// </summary>
		string sharedCookie;

		#region IClientMessageInspector

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			System.ServiceModel.Channels.HttpResponseMessageProperty httpResponseMessageProperty = reply.Properties[System.ServiceModel.Channels.HttpResponseMessageProperty.Name] as System.ServiceModel.Channels.HttpResponseMessageProperty;
			if (httpResponseMessageProperty != null)
			{
				var cookie = httpResponseMessageProperty.Headers[HttpResponseHeader.SetCookie];
				// A missing or empty header keeps the previous cookie instead of clearing it.
				if (!string.IsNullOrEmpty(cookie))
				{
					sharedCookie = cookie;
				}
			}			
		}

		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			// Creates the HTTP request property when the message has none, so the cast below
			// always finds one to add the header to.
			if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
			{
				request.Properties.Add(HttpRequestMessageProperty.Name,
					new System.ServiceModel.Channels.HttpRequestMessageProperty());
			}
			((System.ServiceModel.Channels.HttpRequestMessageProperty)request.Properties[HttpRequestMessageProperty.Name]).Headers.Add(HttpRequestHeader.Cookie, sharedCookie);
			return null;
		}

		#endregion

		#region IEndpointBehaviour

		public void Validate(ServiceEndpoint endpoint)
		{
		}

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			// The inspector is added to each client runtime WCF builds for the endpoint.
			clientRuntime.MessageInspectors.Add(this);
		}

		#endregion
	}
}
