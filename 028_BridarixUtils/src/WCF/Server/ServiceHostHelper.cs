/*
 * Builds WCF ServiceHost instances for the server side and adds endpoints for each enabled
 * transport and contract. CreateServiceHost may first rewrite the endpoint list for the ChatServer
 * service. AddEndPoints then walks the enabled endpoints, filters contracts by their duplex
 * publish condition and calls a per-transport helper, adding a second reliable-session endpoint
 * where the transport allows it. Each helper gets a binding from ServiceHostBindingFactory,
 * installs the certificate for secured transports and builds the address with
 * GetWcfEndpointAddress. SetThreadPoolMinThreads and StopService are standalone process and
 * lifecycle helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;

namespace Bridarix.Utils.WCF.Server.Legacy
{
    public static class ServiceHostHelper
    {

        public static bool SetThreadPoolMinThreads()
        {
            // Clears only the SSL 3.0 flag from the process-wide ServicePointManager setting and
            // leaves the other enabled protocols as they are.
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;

            int minCompletionPortThreads = 250;
            // Raises the minimum to 100 worker threads and 250 I/O completion threads; the result
            // is false when the thread pool rejects these values.
            return ThreadPool.SetMinThreads(100, minCompletionPortThreads);
        }

        /// <summary>
        /// When serviceName is null the server object's type name is used. For the "ChatServer"
        /// service, an enabled HTTPS endpoint leads to the first enabled HTTPS endpoint being replaced by a
        /// secure WebSocket endpoint built from it.
        /// </summary>
        public static ServiceHost CreateServiceHost(object serverObject, ContractWithAddress[] contractsWithAddress, string serviceName, Endpoint[] endpoints, bool enablePortSharing, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity, bool skipWebSocketEndpoints, TransferMode transferMode)
        {
            if (serviceName == null)
                serviceName = serverObject.GetType().Name;

            var host = new ServiceHost(serverObject);

            if (serviceName == "ChatServer")
            {
                // secure web socket
                // if server exposes secure HTTP, we can derive a secure WS from it, otherwise secure WS is not possible
                if (endpoints.Any(e => e is HttpEndpoint && ((HttpEndpoint)e).Enabled && ((HttpEndpoint)e).UseHttps))
                {
                    // This takes the first enabled HTTPS endpoint found by the check above.
                    var httpEndpoint = endpoints.OfType<HttpEndpoint>().First(e => e.Enabled && e.UseHttps);
                    var newEndpoints = new List<Endpoint>();
                    // With skipWebSocketEndpoints the HTTPS endpoint is still removed below, so
                    // the list ends up with neither it nor a WebSocket endpoint.
                    if (!skipWebSocketEndpoints)
                    {
                        var secureWSEp = SecureWebSocketEndpoint.CreateFromHttpsEndpointIfPossible(httpEndpoint);
                        newEndpoints.Add(secureWSEp);
                    }
                    // The WebSocket endpoint goes first, then every other endpoint in its original
                    // order except the chosen HTTPS one.
                    newEndpoints.AddRange(endpoints.Where(ep => ep != httpEndpoint));
                    endpoints = newEndpoints.ToArray();
                }
            }

            AddEndPoints(host, contractsWithAddress, endpoints, enablePortSharing, getBaseAddress, useMessageLevelSecurity, transferMode);


            return host;
        }

        private static void AddEndPoints(ServiceHost host, ContractWithAddress[] contractsWithAddress, Endpoint[] endpoints, bool enablePortSharing, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity, TransferMode transferMode)
        {
            // Disabled endpoints are skipped here, including any carried over by
            // CreateServiceHost.
            foreach(var endpoint in endpoints.Where(e => e.Enabled))
            {
                TcpEndpoint tcpEp;
                HttpEndpoint httpEp;
                SecureWebSocketEndpoint wsEp;
                if((tcpEp = endpoint as TcpEndpoint) != null)
                {
                    foreach(var contr in contractsWithAddress)
                    {
                        if (EvalDuplexConditions(endpoint.Protocol, contr))
                        {
                            AddTcpEndpoint(host, contr.Contract, contr.Address, tcpEp, enablePortSharing, false, getBaseAddress, useMessageLevelSecurity, transferMode);
                            // A reliable twin is added only for buffered transfers. Its address
                            // gains a reliable segment, so the two endpoints do not collide.
                            if(transferMode == TransferMode.Buffered && EndpointSupportsReliableSession(endpoint))
                                AddTcpEndpoint(host, contr.Contract, contr.Address, tcpEp, enablePortSharing, true, getBaseAddress, useMessageLevelSecurity, transferMode); // reliable
                        }
                    }
                }
                else if((httpEp = endpoint as HttpEndpoint) != null)
                {
                    foreach (var contr in contractsWithAddress)
                    {
                        if (EvalDuplexConditions(endpoint.Protocol, contr))
                        {
                            AddHttpEndpoint(host, contr.Contract, contr.Address, httpEp, false, getBaseAddress, useMessageLevelSecurity, transferMode);
                            if (transferMode == TransferMode.Buffered && EndpointSupportsReliableSession(endpoint))
                                AddHttpEndpoint(host, contr.Contract, contr.Address, httpEp, true, getBaseAddress, useMessageLevelSecurity, transferMode); // reliable
                        }
                    }
                }
                else if ((wsEp = endpoint as SecureWebSocketEndpoint) != null)
                {
                    foreach(var contr in contractsWithAddress)
                    {
                        if (EvalDuplexConditions(endpoint.Protocol, contr))
                        {
                            AddWebSocketEndpoint(host, contr.Contract, contr.Address, wsEp, false, getBaseAddress);
                            // Unlike TCP and HTTP, the WebSocket reliable twin is added regardless
                            // of transferMode, and the WebSocket binding is not given a transfer
                            // mode.
                            if (EndpointSupportsReliableSession(endpoint))
                                AddWebSocketEndpoint(host, contr.Contract, contr.Address, wsEp, true, getBaseAddress); // reliable
                        }
                    }
                }
                else
                {
                    // Thrown at the first endpoint of any other type; endpoints added before it
                    // remain on the host.
                    throw new Exception("Currently only tcp and http(s) endpoint types are supported.");
                }
            }
        }

        private static bool EvalDuplexConditions(BindingProtocol protocol, ContractWithAddress ca)
        {
            bool protocolSupportsDuplex = ProtocolTypeInfo.GetProtocolTypeInfo(protocol).SupportsDuplex;

            // && binds tighter than ||, so each publish condition pairs with its own duplex test.
            // Example: DuplexOnly with a protocol that does not support duplex gives false, while
            // Both always gives true.
            return 
                ca.PublishCondition == EndpointPublishCondition.Both ||
                ca.PublishCondition == EndpointPublishCondition.DuplexOnly && protocolSupportsDuplex ||
                ca.PublishCondition == EndpointPublishCondition.NonduplexOnly && !protocolSupportsDuplex;
        }

        private static bool EndpointSupportsReliableSession(Endpoint ep)
        {
            // TCP with or without TLS, plain HTTP and secure WebSocket qualify; HTTPS endpoints do
            // not.
            if ((ep is TcpEndpoint) || ((ep is HttpEndpoint) && !((HttpEndpoint)ep).UseHttps) || (ep is SecureWebSocketEndpoint))
                return true;
            return false;
        }

        /// <summary>
        /// serviceName receives the contract's Address from AddEndPoints and becomes the final
        /// segment of the endpoint address.
        /// </summary>
        private static void AddTcpEndpoint(ServiceHost host, Type contractType, string serviceName, TcpEndpoint tcpEp, bool enablePortSharing, bool useReliableSession, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity, TransferMode transferMode)
        {
            var binding = ServiceHostBindingFactory.CreateNetTcpBinding(tcpEp.UseTLS, enablePortSharing, useReliableSession, useMessageLevelSecurity, transferMode);
            if (tcpEp.UseTLS)
            {
                // The host keeps one service certificate, so each secured endpoint sets it again
                // and the thumbprint set last is the one in effect.
                host.Credentials.ServiceCertificate.SetCertificate(
                    System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                    System.Security.Cryptography.X509Certificates.StoreName.My,
                    System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                    tcpEp.CertificateThumbprint);
            }

            var baseAddress = getBaseAddress(tcpEp);
            string wcfEpAddress = GetWcfEndpointAddress(tcpEp, serviceName, baseAddress, useReliableSession);

            host.AddServiceEndpoint(contractType, binding, wcfEpAddress); // set the address relative to the base address
        }
        private static void AddHttpEndpoint(ServiceHost host, Type contractType, string serviceName, HttpEndpoint httpEp, bool useReliableSession, Func<Endpoint, string> getBaseAddress, bool useMessageLevelSecurity, TransferMode transferMode)
        {
            var binding = ServiceHostBindingFactory.CreateHttpBinding(httpEp.UseHttps, useReliableSession, useMessageLevelSecurity, transferMode);
            if (httpEp.UseHttps)
            {
                // This sets the same host-wide certificate as the TCP case.
                host.Credentials.ServiceCertificate.SetCertificate(
                    System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                    System.Security.Cryptography.X509Certificates.StoreName.My,
                    System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                    httpEp.CertificateThumbprint);
            }

            var baseAddress = getBaseAddress(httpEp);
            string wcfEpAddress = GetWcfEndpointAddress(httpEp, serviceName, baseAddress, useReliableSession);

            host.AddServiceEndpoint(contractType, binding, wcfEpAddress); // set the address relative to the base address
        }
        private static void AddWebSocketEndpoint(ServiceHost host, Type contractType, string serviceName, SecureWebSocketEndpoint wsEp, bool useReliableSession, Func<Endpoint, string> getBaseAddress)
        {
            // Secure WebSocket is always transport-secured, so the certificate is set
            // unconditionally.
            var binding = ServiceHostBindingFactory.CreateNetHttpsBinding(useReliableSession);
            host.Credentials.ServiceCertificate.SetCertificate(
                System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine,
                System.Security.Cryptography.X509Certificates.StoreName.My,
                System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint,
                wsEp.CertificateThumbprint);

            var baseAddress = getBaseAddress(wsEp);
            string wcfEpAddress = GetWcfEndpointAddress(wsEp, serviceName, baseAddress, useReliableSession);

            host.AddServiceEndpoint(contractType, binding, wcfEpAddress); // set the address relative to the base address
        }

        private static string GetWcfEndpointAddress(Endpoint endpoint, string serviceName, string baseAddress, bool useReliableSession)
        {
            var pathParts = new List<string>();
            var tcpEp = endpoint as TcpEndpoint;
            if (tcpEp != null && tcpEp.UseTLS)
            {
                pathParts.Add("tls");
            }
            if (useReliableSession)
            {
                pathParts.Add("reliable");
            }
            string path = string.Join("/", pathParts);
            if (path != "") path = "/" + path;
            return baseAddress + path + "/" + serviceName;
        }

        public static void StopService(ServiceHost host)
        {
            // Any state except Closed, including Faulted or still opening, is aborted rather than
            // closed gracefully, so in-flight calls are dropped.
            if (host.State != CommunicationState.Closed)
                host.Abort();
        }
    }
}
