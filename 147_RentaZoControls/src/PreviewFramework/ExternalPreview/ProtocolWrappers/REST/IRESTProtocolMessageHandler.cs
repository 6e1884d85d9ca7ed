/*
 * Declares two narrow views of one preview service manager for the REST protocol code.
 * Authentication message handlers use the first to find which preview tool a connection key
 * belongs to, or to connect a tool under a key and get its callback address and protocol.
 * Controllers use the second to issue connection keys, register tools and pass each incoming
 * request on by preview tool id.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    internal interface IPreviewServiceManagerForAuthenticationMessageHandler
    {
        bool TryGetConnectedPreviewToolId(Guid connectionKey, out Guid previewToolId);

        bool TryConnectPreviewTool(Guid previewToolId, Guid connectionKey, out string callbackAddress,
            out string protocolToBeUsed);
    }

    internal interface IPreviewServiceManagerForControllers
    {
        Guid GenerateConnectionKey(string protocolToBeUsed);
        bool TryRegisterPreviewTool(RegistrationRequest registrationRequest, Guid connectionKey, out string callbackAddress, out string protocolToBeUsed);
        void OnChangeRuntimeSettingsRequestReceived(Guid previewToolId, ChangeRuntimeSettingsRequest changeRuntimeSettingsRequest);
        void OnContentRequestReceived(Guid previewToolId, ContentUpdateRequestFromPreviewTool contentUpdateRequest);
        void OnChangeHighlightRequestReceived(Guid previewToolId, ChangeHighlightRequestFromPreviewTool changeHighlightRequest);
        void OnPreviewPartIdRequestReceived(Guid previewToolId);
        void OnDisconnectRequestReceived(Guid previewToolId);
    }
}
