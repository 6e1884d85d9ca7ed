/*
 * Holds the process-wide WCF client configuration and creates typed service proxies. Each Init
 * method sets the shared WCFPolicy and ProtocolStore and plugs in its own message inspector and
 * proxy wrapper policy for the rentaZo, web, benchmark or server-connection client. Every Init
 * method except InitForTest then registers these with ClientProtocolManager. The CreateChannel
 * methods first ask the desktop API connector whether it can serve the contract at the URL and
 * return its client if so. Otherwise they fetch a proxy from ChannelManager. CreateChannel and
 * CreateChannelForWeb read the shared WCFPolicy, so an Init method must have run before them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Security;

using Bridarix.Utils;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using Bridarix.Utils.WCF.ProtocolDetection;

using RentaZo.Common;
using RentaZo.Common.WCFCommunication.Compatibility;
using RentaZo.Common.Remoting;
using RentaZo.Security.Client.DesktopApi;
using RentaZo.Security.Common;
using RentaZo.Security.MQBenchmarkClient.WCF;
using RentaZo.Security.ServerConnectionClient;
using RentaZo.Security.ServerConnectionClient.WCF;
using RentaZo.Security.WCF;
using RentaZo.Security.WCF.DataContractSurrogateExt;
using RentaZo.Security.WebClient.WCF;
using RentaZo.Security.WebClient;

using Async = RentaZo.Common.Async;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.Security.Client.WCF
{
    public static class WcfClientHelper
    {
        /// <summary>
        /// Read once by the static constructor and exposed through ConfiguredPort.
        /// </summary>
        private static readonly int portInConfig;
        /// <summary>
        /// Written by InitForServerConnection and read by getWCFPolicyForServerConnection, so
        /// per-call policies built later by CreateChannelForServerConnection inherit the setting.
        /// </summary>
        private static bool useReliableSessionAsDefaultForServerConnection;
        /// <summary>
        /// Maps each RemotingGuiBehavior to a one-entry sequence of "WcfCallContext" and that
        /// value. It is built once so that each proxy request can pass a cached sequence.
        /// </summary>
        private static readonly Dictionary<RemotingGuiBehavior, IEnumerable<KeyValuePair<string, object>>> remotingGuiBehaviors;

        /// <summary>
        /// Resolved from the DI container on first channel creation rather than at type
        /// initialization, so the container must be configured by then.
        /// </summary>
        private static readonly Lazy<IDesktopApiConnector> desktopApiConnector = new Lazy<IDesktopApiConnector>(()
            => MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<IDesktopApiConnector>());

        /// <summary>
        /// Set only by InitForRentaZo; CreateChannel waits on it before taking the WCF path.
        /// </summary>
        public static Async.DelayedTaskAwaiter AsyncInitWaitable { get; private set; }
        public static IWCFPolicy WCFPolicy { get; private set; }
        public static IProtocolStore ProtocolStore { get; private set; }

        /// <summary>
        /// These are single instances shared by every proxy created for the corresponding client
        /// kind.
        /// </summary>
        internal static readonly IProxyWrapperPolicy proxyWrapperPolicyForRentaZo = new RentaZoProxyWrapperPolicy();
        internal static readonly IProxyWrapperPolicy proxyWrapperPolicyFormWeb = new WebClientProxyWrapperPolicy();
        internal static readonly IProxyWrapperPolicy proxyWrapperPolicyFormBenchmark = new MQBenchmarkProxyWrapperPolicy();

        public static int ConfiguredPort
        {
            get { return portInConfig; }
        }

        /// <summary>
        /// Recorded by each Init method except InitForTest; InitForMQBenchmark always sets it to
        /// true.
        /// </summary>
        public static bool NoCertRevocationCheck { get; private set; }

        static WcfClientHelper()
        {
            // Call RemotingClientHelper.Instance to force it into initializing itself, and thus noticing
            // the WCF port in the config file (if any).
            portInConfig = RemotingClientHelper.Instance.GetWcfPortFromConfigFile();

            remotingGuiBehaviors = new Dictionary<RemotingGuiBehavior, IEnumerable<KeyValuePair<string, object>>>();
            // Enumerating every enum value means any behavior passed to CreateChannel has an entry
            // in the lookup.
            foreach (RemotingGuiBehavior guiBehavior in Enum.GetValues(typeof(RemotingGuiBehavior)))
                remotingGuiBehaviors[guiBehavior] =
                    new KeyValuePair<string, object>[] {
                        new KeyValuePair<string,object>("WcfCallContext", guiBehavior)
                    };
        }

        /// <summary>
        /// Only sets up WCF trace logging under the user's application data folder; it can run
        /// before InitForRentaZo.
        /// </summary>
        public static void PreInitForRentaZo()
        {
            string userRootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);

            // For example, the folder becomes the application data folder, then the client app
            // directory, then Log\Wcf.
            string logFolder = Path.Combine(userRootDir, @"Log\Wcf");
            WcfTraceHelper.Init(logFolder);
        }

        /// <summary>
        /// Builds the policy and store first, because ClientProtocolManager.Init takes both. The
        /// store comes from CreatePersistent with the given path, while the other Init methods use
        /// CreateSimple.
        /// </summary>
        public static void InitForRentaZo(bool noCertRevocationCheck, Async.DelayedTaskAwaiter delayedWcfInitTask, bool useReliableSessionAsDefault, int? proxyInactivityTimeoutSecondsOverride,
            string protocolCacheStorePath)
        {
            // Each inserter takes a contract type and returns an endpoint behavior. The factory
            // gets a function that builds the inspector from the anonymous method set it computes
            // for that type and client kind.
            Func<Type, IEndpointBehavior>[] endpointBehaviorInserters = new Func<Type, IEndpointBehavior>[] {
                type => ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(
                    anonymMethods => new ClientMessageInspector(anonymMethods),
                    type, AuthorizationClientType.rentaZo)
            };

            WCFPolicy = new MqWCFPolicy(endpointBehaviorInserters, proxyWrapperPolicyForRentaZo, noCertRevocationCheck,
                useReliableSessionAsDefault);
            ProtocolStore = ProtocolStoreFactory.CreatePersistent(protocolCacheStorePath);

            NoCertRevocationCheck = noCertRevocationCheck;
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
            AsyncInitWaitable = delayedWcfInitTask;

            // A null override keeps ConnectionManager's own setting; for example, 300 sets a
            // five-minute inactivity time before close.
            if (proxyInactivityTimeoutSecondsOverride != null)
                ConnectionManager.Instance.SetInactivityForCloseTimeSpan(TimeSpan.FromSeconds(proxyInactivityTimeoutSecondsOverride.Value));
        }

        public static void InitForWeb(bool noCertRevocationCheck)
        {
            Func<Type, IEndpointBehavior>[] endpointBehaviorInserters = new Func<Type, IEndpointBehavior>[] {
                type => ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(
                    anonymMethods => new WebClientMessageInspector(anonymMethods),
                    type, AuthorizationClientType.Web)
            };

            WCFPolicy = new MqWCFPolicy(endpointBehaviorInserters, proxyWrapperPolicyFormWeb, noCertRevocationCheck,
                false); // reliable session not allowed for Web/HTTPS
            ProtocolStore = ProtocolStoreFactory.CreateSimple();

            NoCertRevocationCheck = noCertRevocationCheck;
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
        }

        public static void InitForMQBenchmark()
        {
            Func<Type, IEndpointBehavior>[] endpointBehaviorInserters = new Func<Type, IEndpointBehavior>[] {
                type => ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(
                    anonymMethods => new MQBenchmarkClientMessageInspector(anonymMethods),
                    type, AuthorizationClientType.MQBenchmark)
            };

            // Certificate revocation checking and reliable sessions are both turned off here
            // whatever the caller wants, since this method takes no arguments.
            WCFPolicy = new MqWCFPolicy(endpointBehaviorInserters, proxyWrapperPolicyFormBenchmark, true, // no cert revocation check for Benchmark
                false);
            ProtocolStore = ProtocolStoreFactory.CreateSimple();

            NoCertRevocationCheck = true;
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
        }

        public static void InitForServerConnection(bool noCertRevocationCheck, bool useReliableSessionAsDefault)
        {
            // Both flags must be stored before getWCFPolicyForServerConnection runs, because it
            // reads them. The shared policy built here carries no project guids.
            NoCertRevocationCheck = noCertRevocationCheck;
            useReliableSessionAsDefaultForServerConnection = useReliableSessionAsDefault;
            WCFPolicy = getWCFPolicyForServerConnection();
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
        }

        private static IWCFPolicy getWCFPolicyForServerConnection(Guid? serverProjectGuidOnSlave = null, Guid? serverProjectGuidOnMaster = null,
            SecureClientConnectionContext secureClientConnectionContext = null)
        {
            return new ServerConnectionWCFPolicy(serverProjectGuidOnSlave, serverProjectGuidOnMaster,
                new ServerConnectionClientProxyWrapperPolicy(serverProjectGuidOnSlave, serverProjectGuidOnMaster),
                secureClientConnectionContext != null || NoCertRevocationCheck,
                useReliableSessionAsDefaultForServerConnection);
        }

        /// <summary>
        /// Unlike the other Init methods, this neither registers with ClientProtocolManager nor
        /// sets NoCertRevocationCheck.
        /// </summary>
        public static void InitForTest()
        {
            Func<Type, IEndpointBehavior>[] endpointBehaviorInserters = new Func<Type, IEndpointBehavior>[] {
                type => ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(
                    anonymMethods => new ClientMessageInspector(anonymMethods),
                    type, AuthorizationClientType.rentaZo)
            };

            WCFPolicy = new MqWCFPolicy(endpointBehaviorInserters, proxyWrapperPolicyForRentaZo, true, // no cert revocation check
                true);
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
        }

        public static void Uninitialize()
        {
            ConnectionManager.Instance.Cleanup();
        }

        public static TContract CreateChannel<TContract>(string serverUrl, string serverObjectName, RemotingGuiBehavior guiBehavior,
            InstanceContext instanceContextIfDuplex = null, TransferMode transferMode = TransferMode.Buffered)
        {
            // This header dictionary is used only on the desktop API path; the WCF path passes the
            // cached remotingGuiBehaviors entry instead.
            var customHeaders = new Dictionary<string, object>
            {
                {ClientCustomMessagePropertyNames.RemotingGuiBehavior, guiBehavior}
            };

            if (desktopApiConnector.Value.CanConnect<TContract>(serverUrl))
            {
                Log.WriteVerbose(string.Format("Creating HTTPS {0} client for {1}", typeof(TContract), serverUrl));
                return desktopApiConnector.Value.CreateClient<TContract>(serverUrl, AuthorizationClientType.rentaZo, customHeaders);
            }

            Log.WriteVerbose(string.Format("Creating {0} channel for WCF communication at {1}", typeof(TContract), serverUrl));
            // The delayed WCF initialization is completed only when the WCF path is taken, so
            // desktop API clients never wait on it.
            AsyncInitWaitable.StartIfNotStartedAndWait();

            return ChannelManager<TContract>.Instance.GetProxy(serverUrl, serverObjectName, proxyWrapperPolicyForRentaZo, WCFPolicy,
                remotingGuiBehaviors[guiBehavior], instanceContextIfDuplex, transferMode: transferMode);
        }

        public static TContract CreateChannelForWeb<TContract>(string serverUrl, string serverObjectName,
            InstanceContext instanceContextIfDuplex = null, TransferMode transferMode = TransferMode.Buffered)
        {
            if (desktopApiConnector.Value.CanConnect<TContract>(serverUrl))
            {
                return desktopApiConnector.Value.CreateClient<TContract>(serverUrl, AuthorizationClientType.Web);
            }

            // No GUI behavior context is passed and no delayed initialization is awaited on the
            // web path.
            return ChannelManager<TContract>.Instance.GetProxy(serverUrl, serverObjectName, proxyWrapperPolicyFormWeb, WCFPolicy,
                null, instanceContextIfDuplex, transferMode: transferMode);
        }

        public static TContract CreateChannelForServerConnection<TContract>(string serverUrl, string serverObjectName,
            Guid? serverProjectGuidOnSlave = null, Guid? serverProjectGuidOnMaster = null,
            InstanceContext instanceContextIfDuplex = null, SecureClientConnectionContext secureClientConnectionContext = null,
            TransferMode transferMode = TransferMode.Buffered)
        {
            if (desktopApiConnector.Value.CanConnect<TContract>(serverUrl))
            {
                // On the desktop API path the project guids travel as custom headers, and each one
                // is added only when it is non-null.
                var customHeaders = new Dictionary<string, object>();

                if (serverProjectGuidOnMaster != null)
                    customHeaders.Add(ServerToServerCustomMessagePropertyNames.ServerProjectGuidOnMaster, serverProjectGuidOnMaster);
                if (serverProjectGuidOnSlave != null)
                    customHeaders.Add(ServerToServerCustomMessagePropertyNames.ServerProjectGuidOnSlave, serverProjectGuidOnSlave);

                return desktopApiConnector.Value.CreateClient<TContract>(serverUrl, AuthorizationClientType.QuaroRexToServer, customHeaders);
            }

            // A new wrapper policy and WCF policy are built for each call so that this proxy
            // carries its own project guids instead of the shared WCFPolicy.
            var proxyWrapperPolicyForStS = new ServerConnectionClientProxyWrapperPolicy(serverProjectGuidOnSlave, serverProjectGuidOnMaster);
            IWCFPolicy wcfPolicy = getWCFPolicyForServerConnection(serverProjectGuidOnSlave, serverProjectGuidOnMaster, secureClientConnectionContext);

            // Server-to-server proxies always use the Nose behavior context. GetClientProxy
            // returns a wrapper whose GetTransparentProxy result is cast to the contract.
            return (TContract)ChannelManager<TContract>.Instance.GetClientProxy(serverUrl, serverObjectName, proxyWrapperPolicyForStS, wcfPolicy,
                remotingGuiBehaviors[RemotingGuiBehavior.Nose],
                instanceContextIfDuplex, secureClientConnectionContext: secureClientConnectionContext, transferMode: transferMode).GetTransparentProxy();
        }
    }
}
