using System.Net;

namespace RentaZo.Desktop.Client.QuaroRex
{
    /// <summary>
    /// HTTP status codes with a meaning of their own in the desktop API.
    /// </summary>
    public static class DesktopApiStatusCodes
    {
        /// <summary>
        /// The server could not serve the request; the body carries the serialized exception (see DesktopApiDelegatingHandler.KnownServerError).
        /// </summary>
        public const HttpStatusCode RequestCantBeServedResponseStatusCode = (HttpStatusCode)418;
    }
}
