namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A preview tool's request to move the highlight in rentaZo to a preview part. Written from its callers.
    /// </summary>
    public class PreviewToolChangeHighlightRequest
    {
        public readonly string PreviewPartId;
        public readonly string SourceLangCode;
        public readonly string TargetLangCode;
        public readonly string SourceContent;
        public readonly string TargetContent;
        public readonly FocusedRange SourceFocusedRange;
        public readonly FocusedRange TargetFocusedRange;

        public PreviewToolChangeHighlightRequest(string previewPartId, string sourceLangCode, string targetLangCode,
            string sourceContent, string targetContent, FocusedRange sourceFocusedRange, FocusedRange targetFocusedRange)
        {
            PreviewPartId = previewPartId;
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            SourceContent = sourceContent;
            TargetContent = targetContent;
            SourceFocusedRange = sourceFocusedRange;
            TargetFocusedRange = targetFocusedRange;
        }
    }
}
