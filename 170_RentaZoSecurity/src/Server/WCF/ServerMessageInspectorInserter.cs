/*
 * Endpoint behavior that attaches a ServerMessageInspector to each endpoint dispatcher it is
 * applied to. The anonymous-method set is computed once from the service type in the constructor
 * and shared by every inspector this instance creates. The other three IEndpointBehavior members
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using RentaZo.Activator.Common;
using RentaZo.Security.Common;

namespace RentaZo.Security.Server.WCF
{
    public class ServerMessageInspectorInserter : IEndpointBehavior
    {
        private readonly HashSet<string> anonymMethods;
        private readonly RentaZoVersion serverVersion;

        public ServerMessageInspectorInserter(Type type, RentaZoVersion serverVersion)
        {
            this.anonymMethods = MethodAuthHelper.GetAnonymMethodsForServer(type);
            this.serverVersion = serverVersion;
        }
        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        /// <summary>
        /// Acts on the service side only; each dispatcher gets a new inspector that shares the same
        /// set and server version.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // Add our custom message inspector
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(new ServerMessageInspector(anonymMethods, serverVersion));
        }
        public void Validate(ServiceEndpoint endpoint) { }
    }
}
