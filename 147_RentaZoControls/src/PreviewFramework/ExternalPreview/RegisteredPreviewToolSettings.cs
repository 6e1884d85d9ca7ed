using System;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A registered preview tool as the user settings keep it (its registration plus the user's choices). Written from its callers.
    /// </summary>
    public class RegisteredPreviewToolSettings
    {
        public readonly Guid PreviewToolId;
        public readonly string PreviewToolName;
        public readonly string PreviewToolDescription;
        public readonly string AutoStartupCommand;
        public readonly string PreviewPartIdRegex;
        public readonly bool RequiresWebPreviewBaseUrl;
        public readonly ContentComplexityLevel ContentComplexity;
        public readonly string[] RequiredProperties;
        public readonly bool Enabled;
        public readonly bool AutoStartup;
        public readonly bool AcceptFocusChangeEvents;

        public RegisteredPreviewToolSettings(Guid previewToolId, string previewToolName, string previewToolDescription, string autoStartupCommand,
            string previewPartIdRegex, bool requiresWebPreviewBaseUrl, ContentComplexityLevel contentComplexity, string[] requiredProperties,
            bool enabled, bool autoStartup, bool acceptFocusChangeEvents)
        {
            PreviewToolId = previewToolId;
            PreviewToolName = previewToolName;
            PreviewToolDescription = previewToolDescription;
            AutoStartupCommand = autoStartupCommand;
            PreviewPartIdRegex = previewPartIdRegex;
            RequiresWebPreviewBaseUrl = requiresWebPreviewBaseUrl;
            ContentComplexity = contentComplexity;
            RequiredProperties = requiredProperties;
            Enabled = enabled;
            AutoStartup = autoStartup;
            AcceptFocusChangeEvents = acceptFocusChangeEvents;
        }
    }
}
