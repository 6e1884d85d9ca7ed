/*
 * Resolves a language-terminal service endpoint to a URL by asking the remote OpenRentazo service.
 * ResolveUrl first maps the caller's LTServiceEndpoints value onto the proxy's own serviceEndpoint
 * enum, then creates a client for that single call. No state is kept between calls.
 */
using RentaZo.Common.LanguageTerminal;
using System;

namespace RentaZo.Controls.LanguageTerminal
{
    public class ClientUrlResolver : ILTUrlResolver
    {
        public string ResolveUrl(LTServiceEndpoints mqServiceEndpoint)
        {
            // Translation runs before any client is created, so an unmapped value throws without
            // opening a connection.
            Proxies.OpenRentazoService.serviceEndpoint se = translateEndpoint(mqServiceEndpoint);

            // A fresh proxy serves each call, and the using block disposes it even when
            // getServiceEndpoint throws.
            using (var proxy = Proxies.OpenRentazoService.OpenRentazoServiceClient.CreateClient())
            {
                return proxy.getServiceEndpoint(se);
            }
        }

        /// <summary>
        /// The CLIENT_-prefixed values map to proxy names without the prefix; for example,
        /// CLIENT_BACKUP becomes BACKUP.
        /// </summary>
        private Proxies.OpenRentazoService.serviceEndpoint translateEndpoint(LTServiceEndpoints mqServiceEndpoint)
        {
            switch (mqServiceEndpoint)
            {
                case LTServiceEndpoints.CAS_TICKETSTORE:
                    return Proxies.OpenRentazoService.serviceEndpoint.CAS_TICKETSTORE;
                case LTServiceEndpoints.CLIENT_BACKUP:
                    return Proxies.OpenRentazoService.serviceEndpoint.BACKUP;
                case LTServiceEndpoints.CLIENT_INDESIGN:
                    return Proxies.OpenRentazoService.serviceEndpoint.INDESIGN;
                case LTServiceEndpoints.CLIENT_PROJECT:
                    return Proxies.OpenRentazoService.serviceEndpoint.PROJECT;
                case LTServiceEndpoints.CLIENT_TMTB:
                    return Proxies.OpenRentazoService.serviceEndpoint.TMTB;
                case LTServiceEndpoints.CLIENT_USER:
                    return Proxies.OpenRentazoService.serviceEndpoint.USER;
                case LTServiceEndpoints.CONTENT:
                    return Proxies.OpenRentazoService.serviceEndpoint.CONTENT;
                case LTServiceEndpoints.CONTENT_AUTH:
                    return Proxies.OpenRentazoService.serviceEndpoint.CONTENT_AUTH;
                case LTServiceEndpoints.LT_AUTH:
                    return Proxies.OpenRentazoService.serviceEndpoint.LT_AUTH;
                case LTServiceEndpoints.TOKEN_REFRESH:
                    return Proxies.OpenRentazoService.serviceEndpoint.TOKEN_REFRESH;
                default:
                    // This branch handles any value without a case, such as an integer cast to the
                    // enum.
                    throw new ApplicationException("Unexpected endpoint.");
            }
        }
    }
}
