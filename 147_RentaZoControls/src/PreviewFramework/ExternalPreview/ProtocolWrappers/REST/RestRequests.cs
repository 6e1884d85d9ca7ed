namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    // The request bodies that preview tools post to the REST preview service, as its controllers hand them to
    // IPreviewServiceManagerForControllers (IRESTProtocolMessageHandler.cs). The service and its controllers are
    // in no part (see PreviewServiceManager), so nothing reads their fields; in no part of the first commit,
    // written from that interface's members.

    /// <summary>A preview tool's registration request.</summary>
    internal class RegistrationRequest
    {
    }

    /// <summary>A preview tool's request to change the runtime settings.</summary>
    internal class ChangeRuntimeSettingsRequest
    {
    }

    /// <summary>A preview tool's request for updated content.</summary>
    internal class ContentUpdateRequestFromPreviewTool
    {
    }

    /// <summary>A preview tool's request to change the highlighted part.</summary>
    internal class ChangeHighlightRequestFromPreviewTool
    {
    }
}
