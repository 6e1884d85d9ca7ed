/*
 * Builds WCF ServiceHost instances for a server object from a list of configured endpoints, and
 * tunes process-wide networking before hosting. CreateServiceHost may swap an HTTPS endpoint for a
 * secure WebSocket one. addEndPoints then walks the enabled endpoints and, for each contract its
 * duplex condition allows, adds one endpoint at a plain address and one at a reliable-session
 * address. Each endpoint type has its own binding factory with fixed timeouts and quotas, and
 * getWcfEndpointAddress builds the final address from the caller's base address. StopService ends
 * a host by aborting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Xml;

namespace Bridarix.Utils.WCF.Server
{
    public static class ServiceHostHelper
    {
        public static bool SetThreadPoolMinThreads()
        {
            // This has two process-wide effects. First, SSL 3.0 is removed from the protocols
            // ServicePointManager allows for outgoing connections. Second, the pool minimum is
            // raised to 100 worker threads and 250 I/O completion threads. The method returns the
            // result of ThreadPool.SetMinThreads, which is false when the values are rejected.
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
            return ThreadPool.SetMinThreads(100, 250);
        }

        public static ServiceHost CreateServiceHost(object serverObject, Type serviceType, string serviceName, Endpoint[] endpoints,
            bool enablePortSharing, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity = false)
        {
            // Wraps the single contract type so it is published on every endpoint, duplex or not.
            return CreateServiceHost(serverObject, 
                ContractWithAddress.CreateOne(serviceType, serviceName, EndpointPublishCondition.Both), 
                serviceName, endpoints, enablePortSharing, getBaseAddress, useMessageLevelSecurity); 
        }

        public static ServiceHost CreateServiceHost(object serverObject, ContractWithAddress[] contractsWithAddress, 
            string serviceName, Endpoint[] endpoints, bool enablePortSharing, Func<Endpoint, string> getBaseAddress,
            bool useMessageLevelSecurity = false, bool skipWebSocketEndpoints = false)
        {
            // serviceName serves only as this fallback and for the ChatServer check; the endpoint
            // addresses use each ContractWithAddress.Address instead.
            if(serviceName == null) 
                serviceName = serverObject.GetType().Name;

            // Hosts the given object as a singleton instance, so every call goes to this one
            // object.
            var serviceHost = new ServiceHost(serverObject);

			// Adding the websocket endpoints for the chat server - bad but works
			if(serviceName == "ChatServer")
			{
				// The swap happens only if some endpoint is an enabled HttpEndpoint with UseHttps;
				// otherwise the endpoint list is used unchanged.
				if(endpoints.Any(e => e is HttpEndpoint && (e as HttpEndpoint).Enabled && (e as HttpEndpoint).UseHttps))
                {
                    // Takes the first enabled HTTPS endpoint matched above; that endpoint is the
                    // one replaced.
                    var httpEndpoint = endpoints.OfType<HttpEndpoint>().First(e => e.Enabled && e.UseHttps);
					// The WebSocket endpoint, if one is built, goes first, and the other endpoints
					// follow in their original order. With skipWebSocketEndpoints set, the HTTPS
					// endpoint is simply removed and nothing replaces it.
					var newEndpoints = new List<Endpoint>();
					
					if(!skipWebSocketEndpoints)
					{
					    Endpoint wsEndpoint = SecureWebSocketEndpoint.CreateFromHttpsEndpointIfPossible(httpEndpoint);

					    newEndpoints.Add(wsEndpoint);
					}

					// Removal is by reference, so only that one HTTPS endpoint is dropped and any
					// other HTTPS endpoints stay.
					newEndpoints.AddRange(endpoints.Where(ep => ep != httpEndpoint));
					endpoints = newEndpoints.ToArray();
				}
			}

            addEndPoints(serviceHost, contractsWithAddress, endpoints, enablePortSharing, getBaseAddress, useMessageLevelSecurity);

            return serviceHost;
        }

        private static void addEndPoints(ServiceHost host, ContractWithAddress[] contractsWithAddress, Endpoint[] endpoints,
            bool enablePortSharing, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity = false)
        {
            // Disabled endpoints are skipped. Each type branch ends in continue, so the throw is
            // reached only for an enabled endpoint of some other type, and endpoints already added
            // before it stay on the host.
            foreach (var endpoint in endpoints.Where(e => e.Enabled))
            {
                var tcpEp = endpoint as TcpEndpoint;
                if(tcpEp != null)
                {
                    foreach (var contractWithAddress in contractsWithAddress)
                    {
                        if (evalDuplexConditions(endpoint.Protocol, contractWithAddress))
                        {
                            addTcpEndpoint(host, contractWithAddress.Contract, contractWithAddress.Address,
                                tcpEp, enablePortSharing, false, getBaseAddress, useMessageLevelSecurity);
                            // endpointSupportsReliableSession is true for all three handled types,
                            // so each matching contract gets two endpoints here: one at the plain
                            // address and one under a "reliable" segment.
                            if (endpointSupportsReliableSession(endpoint))
                            {
                                addTcpEndpoint(host, contractWithAddress.Contract, contractWithAddress.Address,
                                    tcpEp, enablePortSharing, true, getBaseAddress, useMessageLevelSecurity);
                            }
                        }
                    }
                    continue;
                }
                
                var httpEp = endpoint as HttpEndpoint;
                if(httpEp != null)
                {
                    foreach (var contractWithAddress in contractsWithAddress)
                    {
                        if (evalDuplexConditions(endpoint.Protocol, contractWithAddress))
                        {
                            // createWsHttpBinding ignores the reliable-session flag, so both calls
                            // get the same binding and useReliableSession changes only the
                            // address.
                            addHttpEndpoint(host, contractWithAddress.Contract, contractWithAddress.Address,
                                httpEp, false, getBaseAddress, useMessageLevelSecurity);
                            if (endpointSupportsReliableSession(endpoint))
                            {
                                addHttpEndpoint(host, contractWithAddress.Contract, contractWithAddress.Address,
                                    httpEp, true, getBaseAddress, useMessageLevelSecurity);
                            }
                        }
                    }
                    continue;
                }

                var wsEp = endpoint as SecureWebSocketEndpoint;
                if(wsEp != null)
                {
                    foreach (var contractWithAddress in contractsWithAddress)
                    {
                        if (evalDuplexConditions(endpoint.Protocol, contractWithAddress))
                        {
                            // Message-level security is not passed for WebSocket endpoints, and
                            // createNetHttpsBinding builds the binding with reliable sessions off,
                            // so here too the flag changes only the address.
                            addWebSocketEndpoint(host, contractWithAddress.Contract, contractWithAddress.Address,
                                wsEp, false, getBaseAddress);
                            if (endpointSupportsReliableSession(endpoint))
                            {
                                addWebSocketEndpoint(host, contractWithAddress.Contract,
                                                     contractWithAddress.Address, wsEp, true, getBaseAddress);
                            }
                        }
                    }
                    continue;
                }

                throw new Exception("Currently only tcp and http(s) endpoint types are supported.");
            }
        }

        private static bool evalDuplexConditions(BindingProtocol protocol, ContractWithAddress ca)
        {
            // Both lets any protocol through, DuplexOnly only protocols whose type info reports
            // duplex support, and NonduplexOnly only the others. Because && binds tighter than ||,
            // each condition is checked as a pair.
            bool isDuplex = ProtocolTypeInfo.GetProtocolTypeInfo(protocol).SupportsDuplex;
            return 
                ca.PublishCondition == EndpointPublishCondition.Both ||
                ca.PublishCondition == EndpointPublishCondition.DuplexOnly && isDuplex ||
                ca.PublishCondition == EndpointPublishCondition.NonduplexOnly && !isDuplex;
        }

        private static bool endpointSupportsReliableSession(Endpoint ep)
        {
            // True for every type addEndPoints handles, so the reliable variant is always added
            // there.
            if(ep is TcpEndpoint || ep is HttpEndpoint || ep is SecureWebSocketEndpoint)
                return true;
            return false;
        }

        private static void addTcpEndpoint(ServiceHost host, Type contractType, string serviceName, TcpEndpoint tcpEp, 
            bool enablePortSharing, bool useReliableSession, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity = false)
        {
            NetTcpBinding binding = createNetTcpBinding(tcpEp, enablePortSharing, useReliableSession, useMessageLevelSecurity);

            // A host has a single service certificate, looked up here by thumbprint in the local
            // machine's personal store. Each TLS endpoint sets it again, so if endpoints carry
            // different thumbprints, the last one set wins.
            if(tcpEp.UseTLS)
            {
                host.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, 
                    X509FindType.FindByThumbprint, (tcpEp.CertificateThumbprint)); 
            }
            // The caller supplies the base address for each endpoint, and getWcfEndpointAddress
            // appends the path segments and service name.
            var baseAddress = getBaseAddress.Invoke(tcpEp);
            string endpointAddress = getWcfEndpointAddress(tcpEp, serviceName, baseAddress, useReliableSession);
            host.AddServiceEndpoint(contractType, binding, endpointAddress);
        }

        internal static NetTcpBinding createNetTcpBinding(TcpEndpoint tcpEp, bool enablePortSharing, bool useReliableSession, 
        bool useMessageLevelSecurity = false)
        {
            // Without TLS the binding is unsecured and useMessageLevelSecurity is ignored; with
            // TLS, that flag selects Message or Transport mode.
            var secMode = SecurityMode.None;
            if (tcpEp.UseTLS)
            {
                secMode = useMessageLevelSecurity ? SecurityMode.Message : SecurityMode.Transport;
            }

            // Timeouts are 200 ms to close, 30 s to open, 5 h of session idle time to receive, and
            // 3 min 15 s to send.
            var result = new NetTcpBinding(secMode, useReliableSession)
                {
                    ListenBacklog = 500,
                    MaxBufferPoolSize = 200000000L,
                    MaxBufferSize = 200000000,
                    MaxConnections = 1000,
                    CloseTimeout = TimeSpan.FromMilliseconds(200),
                    MaxReceivedMessageSize = 200000000L,
                    OpenTimeout = new TimeSpan(0, 0, 30),
                    ReceiveTimeout = new TimeSpan(5, 0, 0),
                    SendTimeout = new TimeSpan(0, 3, 15),
                    TransactionFlow = false,
                    TransferMode = TransferMode.Buffered,
                    ReaderQuotas = new XmlDictionaryReaderQuotas
                        {
                            MaxArrayLength = 40000000,
                            MaxBytesPerRead = 40000000,
                            MaxDepth = 1024,
                            MaxNameTableCharCount = 40000000,
                            MaxStringContentLength = 100000000
                        },
                    PortSharingEnabled = enablePortSharing
                };

            if(tcpEp.UseTLS)
            {
                result.Security.Mode = secMode;
                // Clearing these flags removes only SSL 2 and SSL 3 from the default set; the TLS
                // versions stay as they were.
                result.Security.Transport.SslProtocols &= ~SslProtocols.Ssl2; //disallow SSL v2
                result.Security.Transport.SslProtocols &= ~SslProtocols.Ssl3; //disallow SSL v3
                result.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
                // Message mode requires client certificates at both the message and the transport
                // level, while Transport mode accepts clients without credentials.
                if (useMessageLevelSecurity)
                {
                    result.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;
                    result.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
                }
                else
                {
                    result.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                }
            }

            return result;
        }

        private static void addHttpEndpoint(ServiceHost host, Type contractType, string serviceName, HttpEndpoint httpEp, 
            bool useReliableSession, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity = false)
        {
            // The reliable-session flag is not passed on, so the plain and the reliable address
            // share the same kind of binding.
            WSHttpBinding binding = createWsHttpBinding(httpEp, useMessageLevelSecurity);

            if (httpEp.UseHttps)
            {
                host.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, 
                    X509FindType.FindByThumbprint, (httpEp.CertificateThumbprint));
            }
            var baseAddress = getBaseAddress.Invoke(httpEp);
            string endpointAddress = getWcfEndpointAddress(httpEp, serviceName, baseAddress, useReliableSession);
            host.AddServiceEndpoint(contractType, binding, endpointAddress);
        }

        internal static WSHttpBinding createWsHttpBinding(HttpEndpoint httpEp, bool useMessageLevelSecurity = false)
        {
            var secMode = SecurityMode.None;
            if (httpEp.UseHttps)
            {
                secMode = useMessageLevelSecurity ? SecurityMode.Message : SecurityMode.Transport;
            }

            // Reliable sessions are off. Compared with the TCP binding, strings are capped at
            // 40000000 instead of 100000000 and sends time out after 15 s instead of 3 min 15 s.
            var result = new WSHttpBinding(secMode, false)
                {
                    MaxBufferPoolSize = 200000000L,
                    MaxReceivedMessageSize = 200000000L,
                    CloseTimeout = TimeSpan.FromMilliseconds(200),
                    OpenTimeout = new TimeSpan(0, 0, 30),
                    ReceiveTimeout = new TimeSpan(5, 0, 0),
                    SendTimeout = new TimeSpan(0, 0, 15),
                    TransactionFlow = false,
                    ReaderQuotas = new XmlDictionaryReaderQuotas
                        {
                            MaxArrayLength = 40000000,
                            MaxBytesPerRead = 40000000,
                            MaxDepth = 1024,
                            MaxNameTableCharCount = 40000000,
                            MaxStringContentLength = 40000000
                        },
                };

            if(httpEp.UseHttps)
            {
                result.Security.Mode = secMode;
                if (useMessageLevelSecurity)
                {
                    result.Security.Message.ClientCredentialType = MessageCredentialType.Certificate;
                    result.Security.Transport.ClientCredentialType = HttpClientCredentialType.Certificate;
                }
                else
                {
                    result.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                }
            }

            return result;
        }

        private static void addWebSocketEndpoint(ServiceHost host, Type contractType, string serviceName, SecureWebSocketEndpoint wsEp,
            bool useReliableSession, Func<Endpoint, string> getBaseAddress)
        {
            var binding = createNetHttpsBinding(wsEp);


            // The certificate is set unconditionally, because this binding always uses HTTPS
            // transport security.
            host.Credentials.ServiceCertificate.SetCertificate(StoreLocation.LocalMachine, StoreName.My, 
                X509FindType.FindByThumbprint, (wsEp.CertificateThumbprint));
            var baseAddress = getBaseAddress.Invoke(wsEp);
            string endpointAddress = getWcfEndpointAddress(wsEp, serviceName, baseAddress, useReliableSession);
            host.AddServiceEndpoint(contractType, binding, endpointAddress);
        }

        internal static NetHttpsBinding createNetHttpsBinding(SecureWebSocketEndpoint httpEp)
        {
            // Transport security with no client credential; the parameter is not read.
            var result = new NetHttpsBinding(BasicHttpsSecurityMode.Transport, false)
                {
                    MaxBufferPoolSize = 200000000L,
                    MaxReceivedMessageSize = 200000000L,
                    CloseTimeout = TimeSpan.FromMilliseconds(200),
                    OpenTimeout = new TimeSpan(0, 0, 30),
                    ReceiveTimeout = new TimeSpan(5, 0, 0),
                    SendTimeout = new TimeSpan(0, 0, 15),
                    ReaderQuotas = new XmlDictionaryReaderQuotas
                        {
                            MaxArrayLength = 40000000,
                            MaxBytesPerRead = 40000000,
                            MaxDepth = 1024,
                            MaxNameTableCharCount = 40000000,
                            MaxStringContentLength = 40000000
                        },
                    Security =
                        {
                            Mode = BasicHttpsSecurityMode.Transport,
                            Transport = { ClientCredentialType = HttpClientCredentialType.None }
                        }
                };
            return result;
        }

        private static string getWcfEndpointAddress(Endpoint endpoint, string serviceName, string baseAddress, bool useReliableSession)
        {
            var reliableSessionStrings = new List<string>();

            var tcpEp = endpoint as TcpEndpoint;
            if(tcpEp != null && tcpEp.UseTLS)
                reliableSessionStrings.Add("tls");

            if (useReliableSession)
                reliableSessionStrings.Add("reliable");
            string str = string.Join("/", reliableSessionStrings);
            // With no segments, str stays empty, so no extra slash appears before the service
            // name.
            if (str != "")
                str = "/" + str;
            // A trailing slash on baseAddress is kept, which gives a double slash before the next
            // segment.
            return string.Format("{0}{1}/{2}", baseAddress, str, serviceName);
        }

        // really stop is just not a possibility with wcf
        public static void StopService(ServiceHost host)
        {
            // Abort drops open sessions and in-flight calls at once instead of closing gracefully.
            // Only a host already in the Closed state is left alone; an Opened or Faulted host is
            // aborted.
            if(host.State != CommunicationState.Closed)
                host.Abort();
        }
    }
}
