/*
 * Links each HTTP request to a preview service manager through a static registry guarded by a
 * single lock and keyed by a fresh Guid. The constructor creates the Guid, stores it in the
 * request's properties and registers the manager. GetPreviewServiceManager reads the Guid back to
 * find the manager. Dispose removes the entry, so lookups only succeed between construction and
 * disposal.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    class PreviewServiceManagerContext : IDisposable
    {
        private static readonly object syncRoot = new object();

        private static readonly string requestIdPropertyKey = "RequestId";
        private static readonly Dictionary<Guid, IPreviewServiceManagerForControllers> previewServiceManagers = new Dictionary<Guid, IPreviewServiceManagerForControllers>();

        private readonly Guid requestId;

        public PreviewServiceManagerContext(HttpRequestMessage request, IPreviewServiceManagerForControllers previewServiceManager)
        {
            lock (syncRoot)
            {
                this.requestId = Guid.NewGuid();
                // Adding fails if the request already has a "RequestId" property, so each request
                // can carry only one context.
                request.Properties.Add(requestIdPropertyKey, requestId);
                previewServiceManagers.Add(requestId, previewServiceManager);
            }
        }

        public static IPreviewServiceManagerForControllers GetPreviewServiceManager(HttpRequestMessage request)
        {
            lock (syncRoot)
            {
                // This throws if the request never got an id or its context was already disposed.
                return previewServiceManagers[(Guid)request.Properties[requestIdPropertyKey]];
            }
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                previewServiceManagers.Remove(requestId);
            }
        }
    }
}
