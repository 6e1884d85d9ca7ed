namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A piece of preview content sent to a preview tool, identified by its preview part id, in one target language. Written from its callers
    /// (the protocol wrappers read the source document, languages, contents and properties; the preview tool manager's operations fill them in).
    /// </summary>
    public class PreviewPart
    {
        public readonly string PreviewPartId;
        public readonly string TargetLangCode;
        public readonly SourceDocument SourceDocument;
        public readonly string SourceLangCode;
        public readonly PreviewContent SourceContent;
        public readonly PreviewContent TargetContent;
        public readonly PreviewProperty[] Properties;

        public PreviewPart(string previewPartId, string targetLangCode)
            : this(previewPartId, null, null, targetLangCode, null, null, null)
        {
        }

        public PreviewPart(string previewPartId, SourceDocument sourceDocument, string sourceLangCode, string targetLangCode,
            PreviewContent sourceContent, PreviewContent targetContent, PreviewProperty[] properties)
        {
            PreviewPartId = previewPartId;
            TargetLangCode = targetLangCode;
            SourceDocument = sourceDocument;
            SourceLangCode = sourceLangCode;
            SourceContent = sourceContent;
            TargetContent = targetContent;
            Properties = properties ?? new PreviewProperty[0];
        }
    }
}
