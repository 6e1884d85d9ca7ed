/*
 * Groups media-type string constants by their top-level type, for use as Content-Type or Accept
 * values.
 */
namespace RentaZo.HttpApiClient.Common
{
    public static class MediaTypeNamesEx
    {
        public static class Application
        {
            /// <summary>
            /// Unlike the others, includes a charset parameter, so it is a complete header value
            /// rather than a bare media type; MediaTypeHeaderValue.Parse accepts it, but the
            /// constructor that takes only a media type rejects it.
            /// </summary>
            public const string JsonUtf8 = "application/json; charset=utf-8";
            public const string Json = "application/json";
            public const string JsonPatchJson = "application/json-patch+json";
            /// <summary>
            /// A wildcard pattern that covers any JSON-based subtype, suited to matching rather
            /// than to labelling a body.
            /// </summary>
            public const string AnyPlusJson = "application/*+json";
            public const string XProtoBuf = "application/x-protobuf";
            public const string JavaScript = "application/javascript";
            public const string XJavaScript = "application/x-javascript";
            public const string Xml = "application/xml";
            public const string ProblemJson = "application/problem+json";
            public const string ProblemXml = "application/problem+xml";
            public const string OctetStream = "application/octet-stream";
        }

        public static class Image
        {
            public const string Png = "image/png";
        }

        public static class Text
        {
            public const string Css = "text/css";
            public const string JavaScript = "text/javascript";
            public const string Csv = "text/csv";
            public const string Json = "text/json";
        }
    }
}
