/*
 * Adds a client message inspector to a WCF endpoint. The behavior holds a creator delegate and a
 * set of anonymous method names. When WCF applies the client behavior, the creator builds one
 * inspector from that set and appends it to the runtime's inspector list. The other three behavior
 * hooks do nothing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace RentaZo.Security.Client.WCF
{
    public class ClientMessageInspectorInserter : IEndpointBehavior
    {
        private readonly Func<HashSet<string>, IClientMessageInspector> inspectorCreator;
        private readonly HashSet<string> anonymMethods;

        public ClientMessageInspectorInserter(Func<HashSet<string>, IClientMessageInspector> inspectorCreator,
            HashSet<string> anonymMethods)
        {
            this.inspectorCreator = inspectorCreator;
            this.anonymMethods = anonymMethods;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // A new inspector is created each time this behavior is applied to a client runtime,
            // but every such inspector gets the same anonymMethods set instance.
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
