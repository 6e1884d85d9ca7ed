using System;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A preview tool's registration, as a protocol wrapper hands it to the preview tool manager. Written from its callers.
    /// </summary>
    public class PreviewToolRegistrationRequest
    {
        public readonly Guid PreviewToolId;
        public readonly string PreviewToolName;
        public readonly string PreviewToolDescription;
        public readonly string AutoStartupCommand;
        public readonly string PreviewPartIdRegex;
        public readonly bool RequiresWebPreviewBaseUrl;
        public readonly ContentComplexityLevel ContentComplexity;
        public readonly string[] RequiredProperties;

        public PreviewToolRegistrationRequest(Guid previewToolId, string previewToolName, string previewToolDescription, string autoStartupCommand,
            string previewPartIdRegex, bool requiresWebPreviewBaseUrl, ContentComplexityLevel contentComplexity, string[] requiredProperties)
        {
            PreviewToolId = previewToolId;
            PreviewToolName = previewToolName;
            PreviewToolDescription = previewToolDescription;
            AutoStartupCommand = autoStartupCommand;
            PreviewPartIdRegex = previewPartIdRegex;
            RequiresWebPreviewBaseUrl = requiresWebPreviewBaseUrl;
            ContentComplexity = contentComplexity;
            RequiredProperties = requiredProperties;
        }
    }
}
