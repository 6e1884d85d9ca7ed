using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.Entities
{
#pragma warning disable IDE1006 // Naming styles

	// What preview parts look like on the wire of the REST channel, and the content levels of the channels. Held by no
	// part; written from their callers (RestProtocolWrapper copies the manager's preview parts into these; the named pipe
	// channel's preview content tells raw from formatted text by ContentComplexityLevel). Field-only classes, as the
	// named pipe channel's parameter classes are, so they serialize as they are.

	/// <summary>The content level on the wire: raw text, or text with the interpreted formatting as tags.</summary>
	public enum ContentComplexityLevel
	{
		RawText,
		FormattedText
	}

	[SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
	[Serializable]
	public class SourceDocument
	{
		public Guid DocumentGuid;
		public string DocumentName;
		public string ImportPath;

		public SourceDocument()
		{
		}

		public SourceDocument(ExternalPreview.SourceDocument sourceDocument)
		{
			this.DocumentGuid = sourceDocument.DocumentGuid;
			this.DocumentName = sourceDocument.DocumentName;
			this.ImportPath = sourceDocument.ImportPath;
		}
	}

	[SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
	[Serializable]
	public class PreviewContent
	{
		public ContentComplexityLevel Complexity;
		public string Content;

		public PreviewContent()
		{
		}

		public PreviewContent(ExternalPreview.PreviewContent previewContent)
		{
			this.Complexity = previewContent.Complexity;
			this.Content = previewContent.Content;
		}
	}

	[SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
	[Serializable]
	public class PreviewProperty
	{
		public string Name;
		public object Value;

		public PreviewProperty()
		{
		}

		public PreviewProperty(ExternalPreview.PreviewProperty property)
		{
			this.Name = property.Name;
			this.Value = property.Value;
		}
	}

	[SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
	[Serializable]
	public class FocusedRange
	{
		public int StartIndex;
		public int Length;

		public FocusedRange()
		{
		}

		public FocusedRange(ExternalPreview.FocusedRange focusedRange)
		{
			this.StartIndex = focusedRange.StartIndex;
			this.Length = focusedRange.Length;
		}
	}

	[SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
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

	[SuppressMessage("Member Design", "CA1051:Do not declare visible instance fields")]
	[Serializable]
	public class PreviewPartWithFocusedRange : PreviewPart
	{
		public FocusedRange SourceFocusedRange;
		public FocusedRange TargetFocusedRange;

		public PreviewPartWithFocusedRange()
		{
		}

		public PreviewPartWithFocusedRange(ExternalPreview.PreviewPartWithFocusedRange previewPart)
			: base(previewPart)
		{
			this.SourceFocusedRange = previewPart.SourceFocusedRange == null ? null : new FocusedRange(previewPart.SourceFocusedRange);
			this.TargetFocusedRange = previewPart.TargetFocusedRange == null ? null : new FocusedRange(previewPart.TargetFocusedRange);
		}
	}

#pragma warning restore IDE1006 // Naming styles
}
