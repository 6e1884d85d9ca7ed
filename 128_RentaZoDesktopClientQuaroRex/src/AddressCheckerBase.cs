/*
 * Classifies server addresses as cloud or not by parsing their URL parts, and passes the
 * my-computer check to a shared helper.
 */
using RentaZo.Common;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Security;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public class AddressCheckerBase : IAddressChecker
    {
        public virtual bool? IsCloudServer(string address)
        {
            DesktopApiAddressHelper.GetServerInstanceUrlParts(address, out var _, out var _,
                out var cloudNameIdPathComponent, out var _);
            // A missing or empty cloud component gives false, never null.
            return !string.IsNullOrEmpty(cloudNameIdPathComponent);
        }

        public bool IsMyComputerUrl(string serverAddress) => Defines.IsMyComputerUrl(serverAddress);
    }
}
