/*
 * Sends desktop API messages for the legacy web client using the current web security context. It
 * attaches the session ID header only for a valid session key, replaces the UI culture header with
 * the context's culture, and delegates session invalidation to the context.
 */
using System.Net.Http;
using RentaZo.Desktop.Client.QuaroRex.SessionHandling;
using RentaZo.Security;
using RentaZo.Security.WCF;
using RentaZo.Security.WebClient;

namespace RentaZo.Desktop.Client.QuaroRex.WebConnection
{
    internal class LegacyWebClientDesktopApiMessageAgent : BaseDesktopApiMessageAgent
    {
        public LegacyWebClientDesktopApiMessageAgent(
            IAnonymCallsCacheSelector anonymCallsCacheSelector,
            IProductVersionProvider versionProvider)
            : base(anonymCallsCacheSelector, versionProvider)
        {
        }

        protected override void AttachSessionInfo(HttpRequestMessage request)
        {
            // A missing context means no login happened; an invalid key instead sends the request
            // without a session header.
            if (WebSecurityContext.Current == null)
            {
                throw new System.InvalidOperationException("No session found; must call Login method first.");
            }

            var sessionKey = WebSecurityContext.Current.SessionKey;
            if (sessionKey.IsValid())
            {
                this.AddSessionIdHeaderToRequest(request, sessionKey.GetStringEncoded());
            }
        }

        protected override void BeforeSendRequestCustomAction(HttpRequestMessage request)
        {
            if (WebSecurityContext.Current != null)
            {
                // Removing before adding keeps a single culture value instead of appending a
                // duplicate header.
                request.Headers.Remove(SecuritySessionCustomHeader.UICultureNameHeaderName);
                request.Headers.Add(
                    SecuritySessionCustomHeader.UICultureNameHeaderName, WebSecurityContext.Current.UICultureName);
            }
        }

        protected override void InvalidateClientSession(HttpResponseMessage response)
        {
            WebSecurityContext.ExecuteSessionInvalidator();
        }
    }
}
