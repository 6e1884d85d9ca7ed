/*
 * Uses the cloud flag from the session manager's server info for the address, falling back to URL
 * parsing when no value is found.
 */
using RentaZo.Security;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public class ClientAddressChecker : AddressCheckerBase
    {
        public override bool? IsCloudServer(string address)
        {
            var serverInfo = ((ClientSessionManagerLogic) ClientSessionManager.Instance).GetServerInfo(address);
            return serverInfo?.IsCloudServer ?? base.IsCloudServer(address);
        }
    }
}
