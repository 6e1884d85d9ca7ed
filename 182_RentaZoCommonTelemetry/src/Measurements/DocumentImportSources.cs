namespace RentaZo.Common.Telemetry.Measurements
{
    /// <summary>
    /// Fixed strings naming where a document was imported from. Unknown covers any source not
    /// listed here.
    /// </summary>
    public static class DocumentImportSources
    {
        public const string Unknown = "unknown";
        public const string Client = "client"; //document imported in the client, manually
        public const string Web = "web"; //document imported through the web ui
        public const string ContentConnector = "contentConnector"; //document imported through content connector
        public const string CMSApi = "cmsApi"; //document imported through cms api
        public const string WSApi = "wsApi"; //document imported through ws api
        public const string CustomerPortal = "customerPortal"; //document imported through the customer portal
    }
}
