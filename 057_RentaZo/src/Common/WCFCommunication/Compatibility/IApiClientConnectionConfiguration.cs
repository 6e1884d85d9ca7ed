/*
 * Settings for the HTTPS desktop API client; DesktopApiConnector reads the enable flag and the
 * preferred port list, whose ports are probed in order.
 */
using System.Collections.Generic;

namespace RentaZo.Common.WCFCommunication.Compatibility
{
    public interface IApiClientConnectionConfiguration
    {
        bool UseRentazoApiClient { get; }

        int RentazoApiClientPort { get; }

        string RentazoApiClientPreferredPorts { get; }

        bool AcceptOnlyTrustedCertForApiClient { get; }

        int RentaZoApiClientTimeout { get; }

        List<int> GetPreferredPortsList();
    }
}
