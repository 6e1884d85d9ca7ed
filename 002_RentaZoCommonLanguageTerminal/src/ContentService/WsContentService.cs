/*
 * Implements IContentService by forwarding each call to an AuthenticatedStorageWSClient proxy
 * created in the constructor. A null service address selects the CreateWSClient overload that
 * takes no address. Dispose releases the proxy.
 */
using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedStorageWS;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    /// <summary>
    /// An implementation of the <code>IContentService</code> interface over a SOAP Web Service. 
    /// </summary>
    internal class WsContentService : IContentService, IDisposable
    {
        private readonly AuthenticatedStorageWSClient proxy;

        public WsContentService(String serviceAddress, bool authenticationNeeded)
        {
            if (serviceAddress == null)
            {
                proxy = AuthenticatedStorageWSClient.CreateWSClient(authenticationNeeded);
                return;
            }
            proxy = AuthenticatedStorageWSClient.CreateWSClient(serviceAddress, authenticationNeeded);
        }

        public void Dispose()
        {
            if (proxy == null)
                return;

            // A faulted WCF channel throws if closed, so it is aborted instead; otherwise Close
            // shuts it down normally.
            if (proxy.State == System.ServiceModel.CommunicationState.Faulted)
                proxy.Abort();
            else
                proxy.Close();
        }

        public void DeleteContent(string contentUri)
        {
            proxy.delete(contentUri);
        }

        public Stream RetrieveContent(string contentUri)
        {
            return proxy.retrieve(contentUri);
        }

        public String StoreContent(Stream stream)
        {
            return proxy.store(stream);
        }

        public String StoreContent(Stream stream, string filename, ChecksumWrapper checksum)
        {
            // The checksum wrapper is split into its algorithm and value for the service call.
            return proxy.store(stream, filename, checksum.Algorithm, checksum.Checksum);

        }
    }
}
