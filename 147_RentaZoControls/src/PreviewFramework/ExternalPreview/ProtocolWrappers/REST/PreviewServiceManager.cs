using System;
using System.Collections.Generic;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    /// <summary>
    /// The REST channel's service (what RestProtocolWrapper starts on its address and sends through). Held by no part;
    /// written from its caller. The web service that preview tools call (its controllers, the request classes that
    /// IRESTProtocolMessageHandler.cs names, the authentication handler) is in no part either, so this build cannot take
    /// REST connections: Start says so (the preview tool manager logs it and runs without the REST channel, the named
    /// pipe channel works on its own), and the sending members have no connected tool to send to.
    /// </summary>
    internal class PreviewServiceManager
    {
        private readonly string baseAddress;
        private readonly IPreviewToolManagerForWrappers previewToolManager;
        private readonly HashSet<Guid> connectedPreviewToolIds = new HashSet<Guid>();
        private readonly object syncRoot = new object();

        public PreviewServiceManager(string baseAddress, IPreviewToolManagerForWrappers previewToolManager)
        {
            this.baseAddress = baseAddress;
            this.previewToolManager = previewToolManager;
        }

        public void Start()
        {
            throw new NotSupportedException(string.Format("The REST preview service ({0}) is not available in this build.", baseAddress));
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                foreach (Guid previewToolId in new List<Guid>(connectedPreviewToolIds))
                {
                    previewToolManager.Disconnect(previewToolId);
                }
                connectedPreviewToolIds.Clear();
            }
        }

        public void OnConnectionEstablished(Guid previewToolId)
        {
            lock (syncRoot)
            {
                connectedPreviewToolIds.Add(previewToolId);
            }
        }

        public void UpdateContent(Guid previewToolId, Entities.PreviewPart[] previewParts)
        {
            cannotSend(previewToolId);
        }

        public void ChangeHighlight(Guid previewToolId, Entities.PreviewPartWithFocusedRange[] activePreviewParts)
        {
            cannotSend(previewToolId);
        }

        public void UpdatePreviewPartIds(Guid previewToolId, string[] previewPartIds)
        {
            cannotSend(previewToolId);
        }

        public void OnPreviewToolContextDisposed(Guid previewToolId)
        {
            lock (syncRoot)
            {
                connectedPreviewToolIds.Remove(previewToolId);
            }
        }

        /// <summary>No callback address is known for any tool here, so sending fails as for a tool that went away.</summary>
        private void cannotSend(Guid previewToolId)
        {
            throw new System.Net.WebException(string.Format("The preview tool {0} cannot be reached through the REST preview service.", previewToolId));
        }
    }
}
