/*
 * Does the same cookie round trip as ClientCookieManagerMessageInspector, but stores the cookie in
 * a static field, so every instance in the process reads and writes one cookie across all
 * endpoints. A reply with a non-empty Set-Cookie replaces it, each outgoing request gets it as a
 * Cookie header, and InvalidateCookie clears it until a later reply brings a new one.
 */
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Bridarix.Utils.WCF
{
	public class SharedClientCookieManagerMessageInspector : IClientMessageInspector, IEndpointBehavior
	{
		/// <summary>
		/// Static and written without locking, so when replies arrive at the same time the last
		/// write wins.
		/// </summary>
		static string sharedCookie;

		public static void InvalidateCookie()
		{
			// After this call, requests carry a null cookie value until a reply sets one again.
			sharedCookie = null;
		}

		#region IClientMessageInspector

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
			System.ServiceModel.Channels.HttpResponseMessageProperty httpResponseMessageProperty = reply.Properties[System.ServiceModel.Channels.HttpResponseMessageProperty.Name] as System.ServiceModel.Channels.HttpResponseMessageProperty;
			if (httpResponseMessageProperty != null)
			{
				var cookie = httpResponseMessageProperty.Headers[HttpResponseHeader.SetCookie];
				// An empty or absent header leaves the stored cookie unchanged.
				if (!string.IsNullOrEmpty(cookie))
				{
					sharedCookie = cookie;
				}
			}
		}

		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			// Ensures an HTTP request property exists, so the cast below cannot see a missing
			// entry.
			if (!request.Properties.ContainsKey(HttpRequestMessageProperty.Name))
			{
				request.Properties.Add(HttpRequestMessageProperty.Name,
					new System.ServiceModel.Channels.HttpRequestMessageProperty());
			}

			((HttpRequestMessageProperty) request.Properties[HttpRequestMessageProperty.Name]).Headers.Add(
				HttpRequestHeader.Cookie, sharedCookie);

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
			// Attaches the inspector to each client runtime built for the endpoint. Every attached
			// instance shares the same static cookie.
			clientRuntime.MessageInspectors.Add(this);
		}

		#endregion
	}
}
