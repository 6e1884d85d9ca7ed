/*
 * Loads at most one client certificate when the handler is built and adds it to the handler's
 * ClientCertificates, so requests sent through this handler can present it. A certificate
 * thumbprint takes priority: it is looked up in the configured certificate store. A file path with
 * a password is used only when no thumbprint is set.
 */
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;

namespace RentaZo.Desktop.Client.QuaroRex.ServerToServerConnection
{
    /// <summary>
    /// HTTP client handler that attaches the client certificate configured
    /// for the server-to-server connection to outgoing requests.
    /// </summary>
    public class CertificateHttpClientHandler : HttpClientHandler
    {
        /// <summary>Instantiates a new <see cref="CertificateHttpClientHandler"/> object.</summary>
        /// <param name="serverToServerContextProvider">Provides information about the server connection settings.</param>
        public CertificateHttpClientHandler(IServerToServerContextProvider serverToServerContextProvider)
        {
            IServerToServerClientContext serverToServerContext = serverToServerContextProvider.GetServerToServerClientContext();
            // With no context there is nothing to load, and the handler behaves as a plain
            // HttpClientHandler.
            if (serverToServerContext == null) return;

            X509Certificate2 certificate = null;

            if (!string.IsNullOrWhiteSpace(serverToServerContext.CertificateThumbprint))
            {
                using (X509Store store = new X509Store(serverToServerContext.StoreName, serverToServerContext.StoreLocation))
                {
                    store.Open(OpenFlags.ReadOnly);
                    // Passing false for validOnly returns matches even if their chain would not
                    // validate. Only the first match is used, and no match leaves the handler
                    // without a certificate.
                    X509Certificate2Collection certificates = store.Certificates.Find(
                        X509FindType.FindByThumbprint, serverToServerContext.CertificateThumbprint, false);
                    if (certificates.Count > 0)
                         certificate = certificates[0];
                }
            }
            else if (!string.IsNullOrWhiteSpace(serverToServerContext.CertificatePath))
            {
                certificate = new X509Certificate2(serverToServerContext.CertificatePath, serverToServerContext.CertificatePassword);
            }

            if (certificate != null)
                ClientCertificates.Add(certificate);
        }
    }
}
