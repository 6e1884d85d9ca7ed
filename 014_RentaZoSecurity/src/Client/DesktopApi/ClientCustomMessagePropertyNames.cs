/*
 * Holds property-name keys for custom client messages. Each key's text equals its field name, so
 * the field and its value can be used interchangeably.
 */
namespace RentaZo.Security.Client.DesktopApi
{
    public static class ClientCustomMessagePropertyNames
    {
        public static readonly string RemotingGuiBehavior = "RemotingGuiBehavior";
        public static readonly string CallerServiceActionName = "CallerServiceActionName";
        public static readonly string CallerServiceType = "CallerServiceType";
        public static readonly string ClientRentaZoVersion = "ClientRentaZoVersion";
    }
}
