/*
 * Pairs a certificate thumbprint with a display name as one list entry; the constructor fills
 * both, and both stay publicly settable.
 */
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.Server2ServerConnection
{
    class CertificateListItem
    {
        public string DisplayName { get; set; }

        public string Thumbprint { get; set; }

        public CertificateListItem(string thumbprint, string displayName)
        {
            Thumbprint = thumbprint;
            DisplayName = displayName;
        }
    }
}
