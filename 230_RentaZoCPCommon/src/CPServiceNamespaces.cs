namespace RentaZo.CP.Common
{
    /// <summary>
    /// The XML namespaces of the content-provider service contracts (IMgtService, IContentService),
    /// which their data contracts share on the wire.
    /// </summary>
    internal static class CPServiceNamespaces
    {
        internal const string Mgt = "http://vendor.example/memoqcpservices/v1";
        internal const string Content = "http://contentprovider.example/memoqcpservices/v1";
    }
}
