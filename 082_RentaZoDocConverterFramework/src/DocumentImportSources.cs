/*
 * String constants naming where a document import came from, such as the client, the web, a
 * content connector or the customer portal.
 */
namespace RentaZo.DocConverterFramework
{
    public static class DocumentImportSources
    {
        public const string Unknown = "unknown";
        public const string Client = "client";
        public const string Web = "web";
        public const string ContentConnector = "contentConnector";
        public const string CMSApi = "cmsApi";
        public const string WSApi = "wsApi";
        public const string CustomerPortal = "customerPortal";
    }
}
