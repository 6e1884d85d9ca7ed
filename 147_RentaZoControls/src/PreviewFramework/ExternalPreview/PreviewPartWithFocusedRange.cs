namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A preview part with the ranges focused in its source and target. Written from its callers.
    /// </summary>
    public class PreviewPartWithFocusedRange : PreviewPart
    {
        public readonly FocusedRange SourceFocusedRange;
        public readonly FocusedRange TargetFocusedRange;

        public PreviewPartWithFocusedRange(string previewPartId, string targetLangCode, FocusedRange sourceFocusedRange, FocusedRange targetFocusedRange)
            : base(previewPartId, targetLangCode)
        {
            SourceFocusedRange = sourceFocusedRange;
            TargetFocusedRange = targetFocusedRange;
        }

        public PreviewPartWithFocusedRange(string previewPartId, SourceDocument sourceDocument, string sourceLangCode, string targetLangCode,
            PreviewContent sourceContent, PreviewContent targetContent, PreviewProperty[] properties,
            FocusedRange sourceFocusedRange, FocusedRange targetFocusedRange)
            : base(previewPartId, sourceDocument, sourceLangCode, targetLangCode, sourceContent, targetContent, properties)
        {
            SourceFocusedRange = sourceFocusedRange;
            TargetFocusedRange = targetFocusedRange;
        }
    }
}
