using System;

namespace RentaZo.Common.Telemetry
{
    /// <summary>
    /// Keeps server names out of telemetry: the host of a URL becomes "+", as in "https://+:2706/path";
    /// scheme, port and path stay. Text that is not an absolute URL is all replaced.
    /// </summary>
    public static class TelemetryUrlExtensions
    {
        public static string ReplaceHostWithPlussign(this string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                return "+";
            return uri.Scheme + "://+" + (uri.IsDefaultPort ? "" : ":" + uri.Port) + uri.PathAndQuery;
        }
    }
}
