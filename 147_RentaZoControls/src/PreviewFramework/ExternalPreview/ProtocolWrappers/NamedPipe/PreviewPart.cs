using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.NamedPipe
{
#pragma warning disable IDE1006 // Naming styles

    /// <summary>
    /// The content level on the pipe: raw text or text with the interpreted formatting as tags (RequestParameters.cs's
    /// PreviewContent sends these; registration and runtime settings requests carry one, which PreviewPipeManager turns
    /// into the editor's level by its value). Held by no part; written from its callers. NamedPipeTypes.cs's older copy
    /// (Minimal, PlainWithInterpretedFormatting) is left out with its IInputParameter, which RequestParameters.cs repeats.
    /// </summary>
    public enum ContentComplexityLevel
    {
        RawText,
        FormattedText
    }

    /// <summary>
    /// A preview part as it is sent on the pipe (base of RequestParameters.cs's PreviewPartWithFocusedRange; the
    /// wrapper copies the manager's parts into it). Held by no part; written from its callers.
    /// </summary>
    [SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Serialized class can not be renamed to follow the naming convention.")]
    [SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
    [SuppressMessage("Security", "CA2235:Mark all non-serializable fields")]
    [Serializable]
    public class PreviewPart
    {
        public string PreviewPartId;
        public SourceDocument SourceDocument;
        public string SourceLangCode;
        public string TargetLangCode;
        public PreviewContent SourceContent;
        public PreviewContent TargetContent;
        public PreviewProperty[] Properties;

        public PreviewPart()
        {
        }

        public PreviewPart(ExternalPreview.PreviewPart previewPart)
        {
            this.PreviewPartId = previewPart.PreviewPartId;
            this.SourceDocument = previewPart.SourceDocument == null ? null : new SourceDocument(previewPart.SourceDocument);
            this.SourceLangCode = previewPart.SourceLangCode;
            this.TargetLangCode = previewPart.TargetLangCode;
            this.SourceContent = previewPart.SourceContent == null ? null : new PreviewContent(previewPart.SourceContent);
            this.TargetContent = previewPart.TargetContent == null ? null : new PreviewContent(previewPart.TargetContent);
            this.Properties = previewPart.Properties.Select(p => new PreviewProperty(p)).ToArray();
        }
    }

#pragma warning restore IDE1006 // Naming styles
}
