namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A preview tool's request to change its content level and required properties while connected. Written from its callers.
    /// </summary>
    public class PreviewToolChangeRuntimeSettingsRequest
    {
        public readonly ContentComplexityLevel ContentComplexity;
        public readonly string[] RequiredProperties;

        public PreviewToolChangeRuntimeSettingsRequest(ContentComplexityLevel contentComplexity, string[] requiredProperties)
        {
            ContentComplexity = contentComplexity;
            RequiredProperties = requiredProperties;
        }
    }
}
