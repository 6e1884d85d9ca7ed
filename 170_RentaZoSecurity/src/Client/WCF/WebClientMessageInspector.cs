/*
 * Adds web-session authentication and UI culture to outgoing WCF requests using the current
 * WebSecurityContext. The session id header is added only for a valid session key, and the culture
 * header only when a context exists. There is no session to invalidate on this side, so
 * invalidateSession does nothing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Security;

using RentaZo.Common;
using RentaZo.Security.WebClient;
using RentaZo.Security.WCF;
using RentaZo.Security.ServerConnectionClient;
using RentaZo.Common.Remoting;

namespace RentaZo.Security.Client.WCF
{
	class WebClientMessageInspector : ClientMessageInspectorBase
	{
        public WebClientMessageInspector(HashSet<string> anonymMethods) : base(anonymMethods)
        {}

        public override object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // The base class runs first, and this method then adds the culture header on top of
            // whatever the base did. It returns null in either case.
            base.BeforeSendRequest(ref request, channel);
            // Without a context the request goes out with no culture header instead of failing,
            // unlike doAuthentication.
            if (WebSecurityContext.Current != null)
            {
                request.Headers.Add(
                    MessageHeader.CreateHeader(
                                SecuritySessionCustomHeader.UICultureNameHeaderName,
                                SecuritySessionCustomHeader.HeaderNamespace,
                                WebSecurityContext.Current.UICultureName)
                );
            }

            return null;
        }

        protected override void doAuthentication(ref Message request)
		{
            // Authentication needs an existing web context and throws otherwise.
            if (WebSecurityContext.Current == null)
            {
                throw new InvalidOperationException("No session found; must call Login method first.");
            }

            var globalSessionKey = WebSecurityContext.Current.SessionKey;

            // With an invalid key the request is sent without a session id header rather than
            // rejected here.
            if (globalSessionKey.IsValid())
            {
                this.addSessionIdHeaderToRequest(ref request, globalSessionKey.GetStringEncoded());
            }
		}

        protected override void invalidateSession()
        { }
	}
}
