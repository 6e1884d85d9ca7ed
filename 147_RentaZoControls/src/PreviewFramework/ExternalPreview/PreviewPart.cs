namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
    /// <summary>
    /// A piece of preview content sent to a preview tool, identified by its preview part id, in one target language. Written from its callers.
    /// </summary>
    public class PreviewPart
    {
        public readonly string PreviewPartId;
        public readonly string TargetLangCode;

        public PreviewPart(string previewPartId, string targetLangCode)
        {
            PreviewPartId = previewPartId;
            TargetLangCode = targetLangCode;
        }
    }
}
