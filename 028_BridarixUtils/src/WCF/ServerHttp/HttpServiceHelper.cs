/*
 * Helpers for building base URIs and for hosting a service over plain HTTP or HTTPS with a
 * BasicHttpBinding. CreateServiceHostForHttp joins the protocol info's base address with a
 * relative URL and adds one endpoint using the binding from createBinding. For HTTPS it also
 * attaches an X.509 identity from the configured certificate to the endpoint address.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Xml;

namespace Bridarix.Utils.WCF.ServerHttp
{
    public static class HttpServiceHelper
    {
        public static Uri[] GetBaseUris(string baseAddress, string urlPart)
        {
            if (!baseAddress.EndsWith("/"))
                baseAddress += "/";
            string baseUrl = baseAddress + urlPart;
            Uri[] uris = new Uri[1];
            uris[0] = new Uri(baseUrl);
            return uris;
        }

        public static Uri[] GetBaseAddresses(Uri[] baseUris, string postfix)
        {
            Uri[] baseAddresses = new Uri[baseUris.Length];
            for (int i = 0; i < baseUris.Length; i++)
            {
                string path = baseUris[i].AbsolutePath;
                if (! path.EndsWith("/"))
                    path += "/";
                path += postfix;
                baseAddresses[i] = new Uri(baseUris[i], path);
            }
            return baseAddresses;
        }

        public static ServiceHost CreateServiceHostForHttp(Type serviceType, Type contractType, HttpProtocolInfo protocolInfo, string serviceRelativeUrl)
        {
            // Hosting by type lets WCF create the service instances itself.
            var serviceHost = new ServiceHost(serviceType);
            var binding = createBinding(protocolInfo.IsHttpsUsed);
            string serviceUrl = UriHelper.SafeAppendRelativeUrl(protocolInfo.BaseAddress, serviceRelativeUrl);
            var svcEndpoint = serviceHost.AddServiceEndpoint(contractType, binding, serviceUrl);
            if(protocolInfo.IsHttpsUsed)
            {
                // Replaces the address with the same URI plus the certificate's identity, which
                // clients can check against the server.
                var ep = new EndpointAddress(new Uri(serviceUrl), EndpointIdentity.CreateX509CertificateIdentity(protocolInfo.Certificate));
                svcEndpoint.Address = ep;
            }
            return serviceHost;
        }

        private static System.ServiceModel.BasicHttpBinding createBinding(bool isHttps)
        {
            // All size limits and reader quotas are set to 200,000,000, with a nesting depth of
            // 1024, and sends time out after two minutes.
            BasicHttpBinding bind = new BasicHttpBinding(isHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            bind.MaxBufferSize = 200000000;
            bind.MaxBufferPoolSize = 200000000;
            bind.MaxReceivedMessageSize = 200000000;
            bind.SendTimeout = new TimeSpan(0, 2, 0);
            bind.ReaderQuotas = new XmlDictionaryReaderQuotas
            {
                MaxArrayLength = 200000000,
                MaxBytesPerRead = 200000000,
                MaxDepth = 1024,
                MaxNameTableCharCount = 200000000,
                MaxStringContentLength = 200000000
            };
            if (isHttps)
            {
                bind.Security.Mode = BasicHttpSecurityMode.Transport;
                bind.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }
            return bind;
        }
    }
}
