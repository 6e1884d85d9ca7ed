/*
 * Turns a desktop API URI into a server address: the host alone, or host/instanceId when present,
 * so host srv with instance a1 gives srv/a1.
 */
using System;
using RentaZo.Security;

namespace RentaZo.Desktop.Client.QuaroRex
{
    internal class ServerAddressHelper
    {
        public static string GetServerAddress(Uri serverUri)
        {
            var instanceId = DesktopApiAddressHelper.GetInstanceIdFromDesktopApiUri(serverUri);
            var serverAddress = serverUri.Host + (string.IsNullOrEmpty(instanceId)
                ? string.Empty
                : "/" + instanceId);
            return serverAddress;
        }
    }
}
