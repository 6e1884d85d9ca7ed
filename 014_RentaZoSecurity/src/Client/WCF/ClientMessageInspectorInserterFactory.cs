/*
 * Hands out ClientMessageInspectorInserter behaviors through one shared Instance. For each pair of
 * contract type and client kind, it caches the set of anonymous method names so that the set is
 * computed once. Every call still returns a new inserter, and all inserters for the same pair
 * share one HashSet.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ServiceModel.Dispatcher;
using Bridarix.Utils.WCF;
using RentaZo.Security.Common;

namespace RentaZo.Security.Client.WCF
{
    public class ClientMessageInspectorInserterFactory
    {
        private readonly ConcurrentDictionary<TypeAndClientPair, HashSet<string>>
            anonymMethodsForTypeAndClient;

        private ClientMessageInspectorInserterFactory()
        {
            anonymMethodsForTypeAndClient =
                new ConcurrentDictionary<TypeAndClientPair, HashSet<string>>();
        }

        public ClientMessageInspectorInserter GetInspectorInserter(
            Func<HashSet<string>, IClientMessageInspector> inspectorCreator, Type type, AuthorizationClientType client)
        {
            var key = new TypeAndClientPair(type, client);

            // Under concurrent calls for the same key, GetOrAdd may run this lambda more than
            // once. Only one result is stored, and every caller gets that stored set.
            var methods = anonymMethodsForTypeAndClient.GetOrAdd(key,
                typeAndClient =>
                {
                    // This one client kind reads its list through a new MethodAuthHelperDAL
                    // instance. Every other kind is resolved from the type and the client value
                    // alone.
                    if (typeAndClient.Client == AuthorizationClientType.RentaZoClient)
                        return MethodAuthHelper.GetAnonymMethodsForMqClient(typeAndClient.Type, new MethodAuthHelperDAL());
                    return MethodAuthHelper.GetAnonymMethodsForClient(typeAndClient.Type, typeAndClient.Client);
                });

            return new ClientMessageInspectorInserter(inspectorCreator, methods);
        }

        public static readonly ClientMessageInspectorInserterFactory Instance =
            new ClientMessageInspectorInserterFactory();
    }
}
