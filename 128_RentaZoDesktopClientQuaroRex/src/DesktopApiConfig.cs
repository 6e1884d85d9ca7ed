/*
 * Holds the base address URI for the desktop API, fixed at construction and read-only afterwards.
 */
using System;
using RentaZo.HttpApiClient;

namespace RentaZo.Desktop.Client.QuaroRex
{
    public class DesktopApiConfig
    {
        public DesktopApiConfig(Uri baseAddressUri)
        {
            this.BaseAddressUri = baseAddressUri;
        }

        public Uri BaseAddressUri { get; }
    }
}
