/*
 * Holds process-wide WCF client configuration in static properties and builds channels from it.
 * Each Init method serves one kind of client: it installs an IWCFPolicy whose endpoint behavior
 * inserts that kind's message inspector, picks a protocol store, and registers both with
 * ClientProtocolManager. InitForTest is the exception and does not register them. Every Init
 * replaces WCFPolicy and ProtocolStore, so the last call wins for all later channels. The
 * CreateChannel methods pass the stored policy and a matching static proxy wrapper policy to
 * ChannelManager. CreateChannel waits on AsyncInitWaitable, which only InitForRentaZo sets, so
 * that method must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using RentaZo.Common;
using RentaZo.Common.Async;
using RentaZo.Common.Remoting;
using RentaZo.Security.Client.WCF;
using RentaZo.Security.MQBenchmarkClient.WCF;
using RentaZo.Security.ServerConnectionClient;
using RentaZo.Security.ServerConnectionClient.WCF;
using RentaZo.Security.WebClient.WCF;
using Bridarix.Utils.WCF;
using Bridarix.Utils.WCF.Client;
using Bridarix.Utils.WCF.ProtocolDetection;
using RentaZo.Security.WCF;
using RentaZo.Utils;

namespace RentaZo.Security.Client.WCF.Legacy
{
    /// <summary>
    /// Sets the WCF-specific extensions for client applications using WCF to communicate.
    /// Tries to create clients wihtout using app.config (not releasing it to end user).
    /// </summary>
	public static class WcfClientHelper
	{
        /// <summary>
        ///  WCF config info available (if not, null).
        /// </summary>
        public static IWCFPolicy WCFPolicy { get; private set; }

		/// <summary>
		/// InitForRentaZo creates this from a path with CreatePersistent; every other Init uses
		/// CreateSimple.
		/// </summary>
		public static IProtocolStore ProtocolStore { get; private set; }

        /// <summary>
        /// These wrapper policies are shared by all channels of their kind and are also the
        /// instances handed to MqWCFPolicy in the matching Init.
        /// </summary>
        internal static readonly IProxyWrapperPolicy proxyWrapperPolicyForRentaZo = new RentaZoProxyWrapperPolicy();
        internal static readonly IProxyWrapperPolicy proxyWrapperPolicyFormWeb = new WebClientProxyWrapperPolicy();

		internal static readonly IProxyWrapperPolicy proxyWrapperPolicyForCP = new CPWebClientProxyWrapperPolicy();

		internal static readonly IProxyWrapperPolicy proxyWrapperPolicyFormBenchmark = new MQBenchmarkProxyWrapperPolicy();

        /// <summary>
        /// Read once, from the config file, by the static constructor.
        /// </summary>
        private static readonly int portInConfig;

        /// <summary>
        /// Set by InitForServerConnection and read each time getWCFPolicyForServerConnection builds
        /// a policy, so later server-connection channels inherit it.
        /// </summary>
        private static bool useReliableSessionAsDefaultForServerConnection;

        public static DelayedTaskAwaiter AsyncInitWaitable { get; private set; }

        public static int ConfiguredPort { get { return portInConfig; } }

        public static bool NoCertRevocationCheck { get; private set; }

        /// <summary>
        /// One prebuilt single-entry property list per RemotingGuiBehavior value, so CreateChannel
        /// only looks one up instead of allocating a list on every call.
        /// </summary>
        private static readonly Dictionary<RemotingGuiBehavior, IEnumerable<KeyValuePair<string, object>>> remotingGuiBehaviors;

		static WcfClientHelper()
		{
            portInConfig = RemotingClientHelper.Instance.GetWcfPortFromConfigFile();

            remotingGuiBehaviors = new Dictionary<RemotingGuiBehavior, IEnumerable<KeyValuePair<string, object>>>();
            // Filling every defined enum value means the lookup in CreateChannel finds an entry
            // for any defined behavior. A value outside the enum would throw KeyNotFoundException.
            foreach (RemotingGuiBehavior item in Enum.GetValues(typeof(RemotingGuiBehavior)))
            {
                remotingGuiBehaviors[item] = new[] { new KeyValuePair<string, object>("WcfCallContext", item) };
            }
		}

        /// <summary>
        /// Initializes WCF. Needs to be called at startup.
        /// </summary>
        public static void PreInitForRentaZo()
        {
            // The trace log folder is the roaming application-data folder, then
            // AppDefines.ClientAppDirName, then Log\Wcf.
            var wcfDebuggingLogPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData), AppDefines.ClientAppDirName);
		    wcfDebuggingLogPath = Path.Combine (wcfDebuggingLogPath, @"Log\Wcf");
            WcfTraceHelper.Init(wcfDebuggingLogPath);
        }

        public static void InitForRentaZo(bool noCertRevocationCheck, DelayedTaskAwaiter delayedWcfInitTask, 
            bool useReliableSessionAsDefault, int? proxyInactivityTimeoutSecondsOverride, 
            string protocolCacheStorePath)
		{
            // For each contract type, the factory returns an endpoint behavior that inserts a
            // ClientMessageInspector built from that type's set of anonymous methods.
            Func<Type, System.ServiceModel.Description.IEndpointBehavior>[] myInserters = new[] {
                new Func<Type, System.ServiceModel.Description.IEndpointBehavior>(type =>
                    ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(anonymMethods => new ClientMessageInspector(anonymMethods), type, AuthorizationClientType.rentaZo)
                    )
            };

#pragma warning disable 618
            // Warning 618 is the obsolete-member warning; it is suppressed around the MqWCFPolicy
            // and ProtocolStoreFactory calls.
            WCFPolicy = new MqWCFPolicy(myInserters, proxyWrapperPolicyForRentaZo, noCertRevocationCheck, useReliableSessionAsDefault);

            ProtocolStore = ProtocolStoreFactory.CreatePersistent(protocolCacheStorePath);
#pragma warning restore 618

            NoCertRevocationCheck = noCertRevocationCheck;
            // Runs only after both WCFPolicy and ProtocolStore are assigned, because it receives
            // both of them.
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
            // The delayed task is only stored here; the first CreateChannel call starts it and
            // waits for it.
            AsyncInitWaitable = delayedWcfInitTask;

            // Only an explicit override changes the inactivity timeout; for example, 300 becomes a
            // five-minute TimeSpan. With no override, ConnectionManager keeps its own setting.
            if(proxyInactivityTimeoutSecondsOverride.HasValue) {
                ConnectionManager.Instance.SetInactivityForCloseTimeSpan(TimeSpan.FromSeconds(proxyInactivityTimeoutSecondsOverride.Value));
            }
		}

        /// <summary>
        /// Same shape as InitForRentaZo, but it uses the web inspector and a simple protocol store,
        /// and it sets no delayed init task and no timeout override. The policy's reliable-session
        /// default is false.
        /// </summary>
        public static void InitForWeb(bool noCertRevocationCheck)
        {
            Func<Type, System.ServiceModel.Description.IEndpointBehavior>[] myInserters = new[] {
                new Func<Type, System.ServiceModel.Description.IEndpointBehavior>(type =>
                    ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(anonymMethods => new WebClientMessageInspector(anonymMethods), type, AuthorizationClientType.Web)
                    )
            };

#pragma warning disable 618
            WCFPolicy = new MqWCFPolicy(myInserters, proxyWrapperPolicyFormWeb, noCertRevocationCheck, false);
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
#pragma warning restore 618
            
            NoCertRevocationCheck = noCertRevocationCheck;
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
        }

		/// <summary>
		/// Same as InitForWeb, but it uses the CP inspector and the CP wrapper policy.
		/// </summary>
		public static void InitForCP(bool noCertRevocationCheck)
		{
			Func<Type, System.ServiceModel.Description.IEndpointBehavior>[] myInserters = new[] {
				new Func<Type, System.ServiceModel.Description.IEndpointBehavior>(type =>
					ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(anonymMethods => new CPWebClientMessageInspector(anonymMethods), type, AuthorizationClientType.CP)
					)
			};

#pragma warning disable 618
            WCFPolicy = new MqWCFPolicy(myInserters, proxyWrapperPolicyForCP, noCertRevocationCheck, false);
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
#pragma warning restore 618
            
            NoCertRevocationCheck = noCertRevocationCheck;
			ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
		}

        /// <summary>
        /// Certificate revocation checking is turned off here whatever the caller wants, both in
        /// the policy and in NoCertRevocationCheck.
        /// </summary>
        public static void InitForMQBenchmark()
		{
			Func<Type, System.ServiceModel.Description.IEndpointBehavior>[] myInserters = new[] {
                new Func<Type, System.ServiceModel.Description.IEndpointBehavior>(type =>
                    ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(anonymMethods => new MQBenchmarkClientMessageInspector(anonymMethods), type, AuthorizationClientType.MQBenchmark)
                    )
            };

#pragma warning disable 618
            WCFPolicy = new MqWCFPolicy(myInserters, proxyWrapperPolicyFormBenchmark, noCertRevocationCheck: true, useReliableSessionAsDefault: false);
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
#pragma warning restore 618

            NoCertRevocationCheck = true;
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
        }

        /// <summary>
        /// Initialize using the provided policy, with server connection features.
        /// </summary>
        /// <param name="useReliableSessionAsDefault">Use ReliableSession as default for parameter-less getWCFPolicyForServerConnection() calls</param>
        public static void InitForServerConnection(bool noCertRevocationCheck, bool useReliableSessionAsDefault)
        {
            // Both settings must be stored before getWCFPolicyForServerConnection runs, because it
            // reads them to build the policy.
            NoCertRevocationCheck = noCertRevocationCheck;
            useReliableSessionAsDefaultForServerConnection = useReliableSessionAsDefault;
            WCFPolicy = getWCFPolicyForServerConnection();

#pragma warning disable 618
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
#pragma warning restore 618
            ClientProtocolManager.Init(ProtocolStore, WCFPolicy);
        }

        /// <summary>
        /// Parameter-free version is used by the ProtocolManager and other flows that don't use Split features, so they don't require tokens
        /// </summary>
        private static IWCFPolicy getWCFPolicyForServerConnection(Guid? serverProjectGuidOnSlave = null, Guid? serverProjectGuidOnMaster = null, 
            SecureClientConnectionContext secureClientConnectionContext = null)
        {
            // Revocation checking is skipped whenever a secure context is supplied; otherwise the
            // process-wide flag decides. For example, a null context with NoCertRevocationCheck
            // false passes false. The parameterless call produces a policy without any project
            // guids.
            return new ServerConnectionWCFPolicy(serverProjectGuidOnSlave, serverProjectGuidOnMaster, 
                new ServerConnectionClientProxyWrapperPolicy(serverProjectGuidOnSlave, serverProjectGuidOnMaster),
                secureClientConnectionContext != null || NoCertRevocationCheck, useReliableSessionAsDefaultForServerConnection);
        }

        /// <summary>
        /// Initializes WCF for the unit tests. Sets WCF library extensions (inspectors, policies) to communicate with the RentaZo
        /// Client WCF policy.
        /// </summary>
        public static void InitForTest()
        {
            // The test policy skips revocation checks and defaults to reliable sessions. It
            // neither registers with ClientProtocolManager nor sets AsyncInitWaitable, so
            // CreateChannel cannot be used after this alone.
            Func<Type, System.ServiceModel.Description.IEndpointBehavior>[] myInserters = new[] {
                new Func<Type, System.ServiceModel.Description.IEndpointBehavior>(type =>
                    ClientMessageInspectorInserterFactory.Instance.GetInspectorInserter(anonymMethods => new ClientMessageInspector(anonymMethods), type, AuthorizationClientType.rentaZo)
                    )
            };

#pragma warning disable 618
            WCFPolicy = new MqWCFPolicy(myInserters, proxyWrapperPolicyForRentaZo, true, true);
            ProtocolStore = ProtocolStoreFactory.CreateSimple();
#pragma warning restore 618
        }

		public static void Uninitialize()
		{
            // Only connections are cleaned up; WCFPolicy and ProtocolStore keep their last values.
            ConnectionManager.Instance.Cleanup();
		}
        
        public static TContract CreateChannel<TContract>(string serverUrl, string serverObjectName, RemotingGuiBehavior guiBehavior, InstanceContext instanceContextIfDuplex = null, TransferMode transferMode = TransferMode.Buffered)
		{
            // Blocks until the delayed WCF init has finished, and the first caller starts it.
            AsyncInitWaitable.StartIfNotStartedAndWait();

            // Always asks for a reliable session, and it passes the call-context property list
            // that matches the chosen GUI behavior.
            return ChannelManager<TContract>.Instance.GetProxy(serverUrl, serverObjectName, proxyWrapperPolicyForRentaZo, WCFPolicy,
                remotingGuiBehaviors[guiBehavior], instanceContextIfDuplex: instanceContextIfDuplex, useReliableSession: true, transferMode: transferMode);
        }

        /// <summary>
        /// Unlike CreateChannel, this does not wait on AsyncInitWaitable, and it uses whatever
        /// WCFPolicy the last Init installed.
        /// </summary>
        public static TContract CreateChannelForWeb<TContract>(string serverUrl, string serverObjectName, InstanceContext instanceContextIfDuplex = null, TransferMode transferMode = TransferMode.Buffered)
        {
            return ChannelManager<TContract>.Instance.GetProxy(serverUrl, serverObjectName, proxyWrapperPolicyFormWeb, WCFPolicy, instanceContextIfDuplex: instanceContextIfDuplex, 
                useReliableSession: true, transferMode: transferMode);
        }

		public static TContract CreateChannelForCPWeb<TContract>(string serverUrl, string serverObjectName, InstanceContext instanceContextIfDuplex = null, TransferMode transferMode = TransferMode.Buffered)
		{
			return ChannelManager<TContract>.Instance.GetProxy(serverUrl, serverObjectName, proxyWrapperPolicyForCP, WCFPolicy, instanceContextIfDuplex: instanceContextIfDuplex, 
                useReliableSession: true, transferMode: transferMode);
		}

        /// <summary>
        /// Unlike the other factories, this builds a fresh wrapper and policy on every call, so
        /// each proxy carries its own project guids and secure context, and it returns a
        /// ClientProxy rather than the bare contract.
        /// </summary>
        public static ClientProxy<TContract> CreateChannelForServerConnection<TContract>(string serverUrl, string serverObjectName, 
            Guid? serverProjectGuidOnSlave = null, Guid? serverProjectGuidOnMaster = null, InstanceContext instanceContextIfDuplex = null, 
            SecureClientConnectionContext secureClientConnectionContext = null, TransferMode transferMode = TransferMode.Buffered)
        {
            // This wrapper is a separate instance from the one created inside
            // getWCFPolicyForServerConnection, though both get the same guids.
            ServerConnectionClientProxyWrapperPolicy proxyWrapper =
                new ServerConnectionClientProxyWrapperPolicy(serverProjectGuidOnSlave, serverProjectGuidOnMaster);

            IWCFPolicy specificWcfPolicy = getWCFPolicyForServerConnection(serverProjectGuidOnSlave, 
                serverProjectGuidOnMaster, secureClientConnectionContext);

            return ChannelManager<TContract>.Instance.GetClientProxy(serverUrl, serverObjectName, proxyWrapper, specificWcfPolicy, instanceContextIfDuplex: instanceContextIfDuplex,
                secureClientConnectionContext: secureClientConnectionContext, transferMode: transferMode);
        }
	}
}
