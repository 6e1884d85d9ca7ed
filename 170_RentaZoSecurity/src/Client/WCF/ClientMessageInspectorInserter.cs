/*
 * Endpoint behavior plumbing that installs a client message inspector on each client runtime. The
 * singleton factory works out, once per contract type and client kind, which operations may be
 * called without a session. It caches that set and hands it to a new
 * ClientMessageInspectorInserter. When WCF applies the behavior, the inserter calls the supplied
 * creator with that set and adds the resulting inspector.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Bridarix.Utils.WCF;
using RentaZo.Security.Common;
namespace RentaZo.Security.Client.WCF
{
    public class ClientMessageInspectorInserterFactory
    {
        readonly ConcurrentDictionary<TypeAndClientPair, HashSet<string>> anonymMethodsForTypeAndClient;

        public static readonly ClientMessageInspectorInserterFactory Instance = new ClientMessageInspectorInserterFactory();

        ClientMessageInspectorInserterFactory()
        {
            anonymMethodsForTypeAndClient = new ConcurrentDictionary<TypeAndClientPair, HashSet<string>>();
        }

        /// <summary>
        /// Get thread-safe ClientMessageInspector-producing factory for the given operations. This factory has internal cache so that the anonymous methods are only determined once for every unique type and client
        /// </summary>
        public ClientMessageInspectorInserter GetInspectorInserter(Func<HashSet<string>, IClientMessageInspector> inspectorCreator, Type type, AuthorizationClientType client)
        {
            var pair = new TypeAndClientPair(type, client);
            // GetOrAdd may run the lookup more than once when threads race on a new key, but only
            // one set is stored, and every later caller gets that same instance.
            var anonymMethods = anonymMethodsForTypeAndClient.GetOrAdd(pair, typeAndClient =>
            {
                // MQ clients read their anonymous methods through a data access object; every
                // other client kind derives them from the type and the client value.
                return typeAndClient.Client == AuthorizationClientType.MqClient ?
                    MethodAuthHelper.GetAnonymMethodsForMqClient(typeAndClient.Type, new MethodAuthHelperDAL()) :
                    MethodAuthHelper.GetAnonymMethodsForClient(typeAndClient.Type, typeAndClient.Client);
            });
            return new ClientMessageInspectorInserter(inspectorCreator, anonymMethods);
        }
    }

    public class ClientMessageInspectorInserter : IEndpointBehavior
    {
        readonly Func<HashSet<string>, IClientMessageInspector> inspectorCreator;
        private readonly HashSet<string> anonymMethods;

        public ClientMessageInspectorInserter(Func<HashSet<string>, IClientMessageInspector> inspectorCreator, HashSet<string> anonymMethods)
        {
            this.inspectorCreator = inspectorCreator;
            this.anonymMethods = anonymMethods;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, System.ServiceModel.Channels.BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Each client runtime gets a new inspector, and all of them share the cached set.
            clientRuntime.MessageInspectors.Add(inspectorCreator(anonymMethods));
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
    }
}
