/*
 * Classifies server addresses; DesktopApiConnector gives up when IsCloudServer returns null.
 */
using RentaZo.Activator.Common;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface IAddressChecker
    {
        bool? IsCloudServer(string address);
        bool IsMyComputerUrl(string serverAddress);
    }
}
