/*
 * Builds and caches the client-side WCF bindings used to reach a server. GetBinding looks up a
 * ConnectionBindingInfo in a dictionary under a lock and, on a miss, calls CreateBinding.
 * CreateBinding picks receive and send timeouts from the transfer mode and reliable-session flag,
 * then hands off to one factory method per binding type based on BindingProtocol. Each factory
 * applies the shared size limits, timeouts and reader quotas from BindingParameters and turns on
 * transport security for the secure protocol variants. All callers go through the one Instance, so
 * they share one cache.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Bridarix.Utils.WCF.Client.Legacy
{
    class BindingManager
    {
        /// <summary>
        /// Only instance; the private constructor keeps callers from creating a second cache.
        /// </summary>
        public static readonly BindingManager Instance = new BindingManager();

        /// <summary>
        /// Keyed by ConnectionBindingInfo, so callers whose keys compare equal get the same Binding
        /// object.
        /// </summary>
        private readonly Dictionary<ConnectionBindingInfo, Binding> bindings = new Dictionary<ConnectionBindingInfo, Binding>();

        private readonly object syncObject = new object();

        private BindingManager()
        {
        }

        public Binding GetBinding(ConnectionBindingInfo bindingInfo)
        {
            // Creation happens inside the lock, so two threads asking for the same new key get one
            // binding and the Add never meets an existing key. If CreateBinding throws, nothing is
            // stored and the next call tries again.
            lock (syncObject)
            {
                Binding binding;
                if (!bindings.TryGetValue(bindingInfo, out binding))
                {
                    binding = CreateBinding(bindingInfo);
                    bindings.Add(bindingInfo, binding);
                }
                return binding;
            }
        }

        private Binding CreateBinding(ConnectionBindingInfo bindingInfo)
        {
            // Buffered connections use the buffered receive timeout; every other transfer mode,
            // streamed ones included, uses the streamed value.
            TimeSpan receiveTimeout = bindingInfo.TransferMode == TransferMode.Buffered ? 
                BindingParameters.Client_ReceiveTimeout_ForBuffered : 
                BindingParameters.Client_ReceiveTimeout_ForStreamed;

            TimeSpan sendTimeout;
            // For buffered transfers the send timeout also depends on whether a reliable session
            // is used; non-buffered transfers use one value regardless of that flag.
            if (bindingInfo.TransferMode == TransferMode.Buffered)
            {
                sendTimeout = bindingInfo.UseReliableSession ? 
                    BindingParameters.Client_SendTimeout_ForBuffered_ForReliable : 
                    BindingParameters.Client_SendTimeout_ForBuffered_ForNonReliable;
            }
            else
            {
                sendTimeout = BindingParameters.SendTimeout_ForStreamed;
            }

            // Both TCP variants go to the same factory, which adds transport security only for
            // SecureTcp.
            if (bindingInfo.BindingProtocol == BindingProtocol.Tcp || bindingInfo.BindingProtocol == BindingProtocol.SecureTcp)
            {
                return CreateTcpBinding(bindingInfo, receiveTimeout, sendTimeout);
            }
            if (bindingInfo.BindingProtocol == BindingProtocol.Http ||
                bindingInfo.BindingProtocol == BindingProtocol.Https)
            {
                if (bindingInfo.TransferMode != TransferMode.Buffered) // Client Streamed with WsHttpBinding.Transport SecurityMode => NotSupportedException (A Transport based security mode cannot be used with a direction-agnostic stream.).
                {
                    return CreateBasicHttpBindingForStreaming(bindingInfo, receiveTimeout, sendTimeout);
                }

                return CreateWSHttpBindingForBuffered(bindingInfo, receiveTimeout, sendTimeout);
            }
            if (bindingInfo.BindingProtocol == BindingProtocol.SecureWebSocket)
            {
                return CreateNetHttpsBindingForWebSocket(bindingInfo, receiveTimeout, sendTimeout);
            }
            // Any other protocol value ends here; because this happens before the dictionary Add
            // in GetBinding, the unsupported key is not cached.
            throw new NotSupportedException("not yet...");
        }

        private static Binding CreateTcpBinding(ConnectionBindingInfo bindingInfo, TimeSpan receiveTimeout, TimeSpan sendTimeout)
        {
            // Security starts as None and is raised below for SecureTcp. Buffered messages may be
            // up to 200,000,000 bytes, while streamed ones may reach 50,000,000,000 bytes, since a
            // streamed message is not held in one buffer.
            var ret = new CustomNetTcpBinding(SecurityMode.None, bindingInfo.UseReliableSession)
            {
                ListenBacklog = 100,
                MaxConnections = 1000,
                MaxBufferPoolSize = 200000000,
                MaxBufferSize = 200000000,
                MaxReceivedMessageSize = bindingInfo.TransferMode == TransferMode.Buffered ?
                    200000000L :
                    50000000000L,
                CloseTimeout = BindingParameters.Client_CloseTimeout,
                OpenTimeout = BindingParameters.Client_OpenTimeout,
                ReceiveTimeout = receiveTimeout,
                SendTimeout = sendTimeout,
                TransactionFlow = false,
                TransferMode = bindingInfo.TransferMode,
                ReaderQuotas = BindingParameters.ReaderQuotas
            };
            // SecureTcp keeps the same limits but requires transport protection that both encrypts
            // and signs, with no client credential.
            if (bindingInfo.BindingProtocol == BindingProtocol.SecureTcp)
            {
                ret.Security.Mode = SecurityMode.Transport; // encrypted+signed
                ret.Security.Transport.ProtectionLevel = System.Net.Security.ProtectionLevel.EncryptAndSign;
                ret.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
            }
            return ret;
        }

        private static Binding CreateBasicHttpBindingForStreaming(ConnectionBindingInfo bindingInfo, TimeSpan receiveTimeout, TimeSpan sendTimeout)
        {
            // Reached only for non-buffered HTTP(S), so MaxReceivedMessageSize gets the streamed
            // limit; MaxBufferSize is left at its default.
            var ret = new BasicHttpBinding(BasicHttpSecurityMode.None)
            {
                MaxBufferPoolSize = 200000000,
                MaxReceivedMessageSize = 50000000000L,
                TransferMode = bindingInfo.TransferMode,
                CloseTimeout = BindingParameters.Client_CloseTimeout,
                OpenTimeout = BindingParameters.Client_OpenTimeout,
                ReceiveTimeout = receiveTimeout,
                SendTimeout = sendTimeout,
                ReaderQuotas = BindingParameters.ReaderQuotas
            };
            // Https switches to transport security with no client credential; plain Http stays
            // unsecured.
            if (bindingInfo.BindingProtocol == BindingProtocol.Https)
            {
                ret.Security.Mode = BasicHttpSecurityMode.Transport;
                ret.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }
            return ret;
        }

        private static Binding CreateWSHttpBindingForBuffered(ConnectionBindingInfo bindingInfo, TimeSpan receiveTimeout, TimeSpan sendTimeout)
        {
            // Reached only for buffered HTTP(S), so the size limit is the 200,000,000-byte
            // buffered one. The second constructor argument turns on a reliable session when the
            // connection info asks for one.
            var ret = new WSHttpBinding(SecurityMode.None, bindingInfo.UseReliableSession)
            {
                MaxBufferPoolSize = 200000000,
                MaxReceivedMessageSize = 200000000,
                CloseTimeout = BindingParameters.Client_CloseTimeout,
                OpenTimeout = BindingParameters.Client_OpenTimeout,
                ReceiveTimeout = receiveTimeout,
                SendTimeout = sendTimeout,
                TransactionFlow = false,
                ReaderQuotas = BindingParameters.ReaderQuotas
            };
            if (bindingInfo.BindingProtocol == BindingProtocol.Https)
            {
                ret.Security.Mode = SecurityMode.Transport;
                ret.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            }
            return ret;
        }
        private static Binding CreateNetHttpsBindingForWebSocket(ConnectionBindingInfo bindingInfo, TimeSpan receiveTimeout, TimeSpan sendTimeout)
        {
            // Transport security is fixed for this protocol. TransferMode is always Buffered here,
            // even though the timeouts were chosen from bindingInfo.TransferMode. The nested
            // Security initializer only sets the client credential type on the existing transport
            // settings.
            var ret = new NetHttpsBinding(BasicHttpsSecurityMode.Transport, bindingInfo.UseReliableSession)
            {
                MaxBufferPoolSize = 200000000,
                MaxReceivedMessageSize = 200000000,
                CloseTimeout = BindingParameters.Client_CloseTimeout,
                OpenTimeout = BindingParameters.Client_OpenTimeout,
                ReceiveTimeout = receiveTimeout,
                SendTimeout = sendTimeout,
                ReaderQuotas = BindingParameters.ReaderQuotas,
                MaxBufferSize = 200000000,
                TransferMode = TransferMode.Buffered,
                Security =
                {
                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                }
            };
            return ret;
        }
    }
}
