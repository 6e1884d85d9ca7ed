/*
 * Builds client-side WCF bindings and caches one per ConnectionBindingInfo, all through the shared
 * Instance. GetBinding looks the key up under a lock. On a miss it calls createBinding, which maps
 * the BindingProtocol to a TCP, WSHttp, NetHttps or BasicHttp binding, using the timeouts from
 * BindingParameters and the shared readerQuotas. Later calls with an equal key get the same
 * Binding object back, so a change one caller makes to it is seen by every other caller.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;

namespace Bridarix.Utils.WCF.Client
{
    internal class BindingManager
    {
        /// <summary>
        /// The only instance, since the constructor is private, so every caller uses this one
        /// cache.
        /// </summary>
        public static readonly BindingManager Instance = new BindingManager();

        /// <summary>
        /// One quota object is assigned to every binding created below, so a change here changes
        /// the incoming XML limits for all client protocols at once.
        /// </summary>
        internal static readonly XmlDictionaryReaderQuotas readerQuotas = new XmlDictionaryReaderQuotas
            {
                MaxArrayLength = 40000000,
                MaxBytesPerRead = 40000000,
                MaxDepth = 1024,
                MaxNameTableCharCount = 40000000,
                MaxStringContentLength = 100000000
            };

        /// <summary>
        /// Keyed by ConnectionBindingInfo, so a cache hit depends on that type's Equals and
        /// GetHashCode; it is read and written only while syncObject is held.
        /// </summary>
        private readonly Dictionary<ConnectionBindingInfo, Binding> bindings = new Dictionary<ConnectionBindingInfo, Binding>();
        private readonly object syncObject = new object();

        private BindingManager()
        {
        }

        public Binding GetBinding(ConnectionBindingInfo bindingInfo)
        {
            // The lookup and the creation both run under the lock, so two threads asking for the
            // same new key get a single binding. While one binding is being created, lookups for
            // every other key wait.
            lock(syncObject)
            {
                Binding binding;
                if(!bindings.TryGetValue(bindingInfo, out binding))
                {
                    // If createBinding throws, for example NotSupportedException for an unhandled
                    // protocol, nothing is added and the next call for that key tries again.
                    binding = createBinding(bindingInfo);
                    bindings.Add(bindingInfo, binding);
                }
                return binding;
            }
        }

        private Binding createBinding(ConnectionBindingInfo bindingInfo)
        {
            var openTimeout = BindingParameters.Client_OpenTimeout;
            var closeTimeout = BindingParameters.Client_CloseTimeout;
            var receiveTimeout = BindingParameters.Client_ReceiveTimeout_ForBuffered;
            // Only the send timeout depends on the reliable-session flag; the open, close and
            // receive timeouts are the same either way.
            TimeSpan sendTimeout = bindingInfo.UseReliableSession ? BindingParameters.Client_SendTimeout_ForBuffered_ForReliable : BindingParameters.Client_SendTimeout_ForBuffered_ForNonReliable;
            // NetTcp, the security client's TCP kind, runs over TLS as SecureTcp does (its endpoints sit under "/tls").
            if(bindingInfo.BindingProtocol == BindingProtocol.Tcp || bindingInfo.BindingProtocol == BindingProtocol.SecureTcp || bindingInfo.BindingProtocol == BindingProtocol.NetTcp)
            {
                // Starts with no security and the requested reliable-session flag. Tcp keeps it
                // that way, while SecureTcp and NetTcp are switched to transport security below.
                var tcpBinding = new CustomNetTcpBinding(SecurityMode.None, bindingInfo.UseReliableSession)
                    {
                        ListenBacklog = 100,
                        MaxConnections = 1000,
                        MaxBufferPoolSize = 200000000L,
                        MaxBufferSize = 200000000,
                        MaxReceivedMessageSize = 200000000L,
                        CloseTimeout = closeTimeout,
                        OpenTimeout = openTimeout,
                        ReceiveTimeout = receiveTimeout,
                        SendTimeout = sendTimeout,
                        TransactionFlow = false,
                        TransferMode = bindingInfo.TransferMode,
                        ReaderQuotas = readerQuotas,
                    };

                if(bindingInfo.BindingProtocol == BindingProtocol.SecureTcp || bindingInfo.BindingProtocol == BindingProtocol.NetTcp)
                {
                    // Transport security with EncryptAndSign and no client credential: the channel
                    // is encrypted, but the client does not present credentials.
                    tcpBinding.Security.Mode = SecurityMode.Transport;
                    tcpBinding.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
                    tcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                }
                return tcpBinding;
            }

            if(bindingInfo.BindingProtocol == BindingProtocol.Http || bindingInfo.BindingProtocol == BindingProtocol.Https || bindingInfo.BindingProtocol == BindingProtocol.WSHttp)
            {
                // Http and WSHttp stay unsecured and only Https is switched to transport security.
                // Unlike the TCP branch, bindingInfo.TransferMode is not applied here.
                var httpBinding = new WSHttpBinding(SecurityMode.None, bindingInfo.UseReliableSession)
                    {
                        MaxBufferPoolSize = 200000000L,
                        MaxReceivedMessageSize = 200000000L,
                        CloseTimeout = closeTimeout,
                        OpenTimeout = openTimeout,
                        ReceiveTimeout = receiveTimeout,
                        SendTimeout = sendTimeout,
                        TransactionFlow = false,
                        ReaderQuotas = readerQuotas,
                    };

                if(bindingInfo.BindingProtocol == BindingProtocol.Https)
                {
                    httpBinding.Security.Mode = SecurityMode.Transport;
                    httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                }
                return httpBinding;
            }

            if(bindingInfo.BindingProtocol == BindingProtocol.SecureWebSocket)
            {
                // Transport security is set from the start, and the second argument carries the
                // reliable-session flag.
                var binding = new System.ServiceModel.NetHttpsBinding(BasicHttpsSecurityMode.Transport, bindingInfo.UseReliableSession)
                {
                    MaxBufferPoolSize = 200000000L,
                    MaxReceivedMessageSize = 200000000L,
                    CloseTimeout = closeTimeout,
                    OpenTimeout = openTimeout,
                    ReceiveTimeout = receiveTimeout,
                    SendTimeout = sendTimeout,
                    ReaderQuotas = readerQuotas,
                    Security =
                        {
                            Transport = { ClientCredentialType = HttpClientCredentialType.None }
                        }
                };
                
                binding.MaxBufferSize = 200000000;
                // Buffered is forced here, whatever bindingInfo.TransferMode holds.
                binding.TransferMode = TransferMode.Buffered;
                
                return binding;
            }

            if(bindingInfo.BindingProtocol == BindingProtocol.BasicHttp)
            {
                // Plain HTTP without security, as HttpServiceHelper publishes a service over http; it has no reliable session.
                return new BasicHttpBinding(BasicHttpSecurityMode.None)
                    {
                        MaxBufferPoolSize = 200000000L,
                        MaxBufferSize = 200000000,
                        MaxReceivedMessageSize = 200000000L,
                        CloseTimeout = closeTimeout,
                        OpenTimeout = openTimeout,
                        ReceiveTimeout = receiveTimeout,
                        SendTimeout = sendTimeout,
                        TransferMode = bindingInfo.TransferMode,
                        ReaderQuotas = readerQuotas,
                    };
            }

            // Reached for any BindingProtocol not handled above; GetBinding passes the exception
            // on to its caller.
            throw new NotSupportedException("not yet...");
        }
    }
}
