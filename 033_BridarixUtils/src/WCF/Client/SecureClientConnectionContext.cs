using System.Security.Cryptography.X509Certificates;

namespace Bridarix.Utils.WCF.Client
{
    /// <summary>
    /// Holds the client certificate settings for a secure connection.
    /// </summary>
    public class SecureClientConnectionContext
    {
        /// <summary>
        /// Password of the certificate to present to the remote service.
        /// </summary>
        public string CertificatePassword { get; set; }
        /// <summary>
        /// Path of the certificate to present to the remote service.
        /// </summary>
        public string CertificatePath { get; set; }
        /// <summary>
        /// Thumbprint of the certificate to present to the remote service.
        /// </summary>
        public string CertificateThumbprint { get; set; }
        /// <summary>
        /// Store name of the certificate to present to the remote service.
        /// </summary>
        public StoreName StoreName { get; set; }
        /// <summary>
        /// Store location of the certificate to present to the remote service.
        /// </summary>
        public StoreLocation StoreLocation { get; set; }
    }
}
