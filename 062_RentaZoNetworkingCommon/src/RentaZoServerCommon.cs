namespace RentaZo.Networking.Common
{
    /// <summary>
    /// Values shared by the server's service contracts.
    /// </summary>
    public static class RentaZoServerCommon
    {
        /// <summary>The XML namespace of the service contracts (the one IServerProjectManager names literally).</summary>
        public const string BridarixNamespace = "http://bridarix.com/rentazo/v1";
    }
}
