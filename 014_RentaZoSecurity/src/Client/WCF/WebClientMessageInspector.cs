/*
 * Authenticates web-client WCF calls from the ambient WebSecurityContext.Current. It adds the
 * session key header when the key is valid. It also adds a UI culture header to each outgoing
 * message while a context exists. Session invalidation is a no-op for this client.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using RentaZo.Security.WCF;
using RentaZo.Security.WebClient;

namespace RentaZo.Security.Client.WCF
{
	/// <summary>
	/// Injects client sessions to RentaZo WCF calls, and handles session lifecycle.
	/// </summary>
	internal class WebClientMessageInspector : ClientMessageInspectorBase
	{
        public WebClientMessageInspector(HashSet<string> anonymMethods)
            : base(anonymMethods)
		{
		}

		protected override void doAuthentication(ref Message request)
		{
			// A missing context means no login has happened, so the call fails instead of going
			// out without a session.
			if (WebSecurityContext.Current == null)
				throw new InvalidOperationException("No session found; must call Login method first.");

			SessionKey sessionKey = WebSecurityContext.Current.SessionKey;
			// An invalid key is not an error here; the request is simply sent without a session
			// header.
			if (sessionKey.IsValid())
				addSessionIdHeaderToRequest(ref request, sessionKey.GetStringEncoded());
		}

		protected override void invalidateSession()
		{
		}

        /// <summary>
        /// The base inspector runs first; its return value is discarded, and null is returned as
        /// the correlation state.
        /// </summary>
        public override object BeforeSendRequest(ref Message request, System.ServiceModel.IClientChannel channel)
        {
            base.BeforeSendRequest(ref request, channel);

            // The culture header depends only on a context being present, not on the session key
            // being valid.
            if (WebSecurityContext.Current != null)
            {
                request.Headers.Add(MessageHeader.CreateHeader(SecuritySessionCustomHeader.UICultureNameHeaderName, SecuritySessionCustomHeader.HeaderNamespace, WebSecurityContext.Current.UICultureName));
            }

            return null;
        }
	}
}
