using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
	// The preview tool manager's own view of preview parts. Held by no part; written from its callers (PreviewToolManager
	// and the operations it queues).

	/// <summary>A preview part id in one target language: the key the manager keeps preview parts under.</summary>
	internal sealed class GlobalPreviewPartId : IEquatable<GlobalPreviewPartId>
	{
		public readonly string PreviewPartId;
		public readonly string TargetLangCode;

		public GlobalPreviewPartId(string previewPartId, string targetLangCode)
		{
			PreviewPartId = previewPartId;
			TargetLangCode = targetLangCode;
		}

		public bool Equals(GlobalPreviewPartId other)
		{
			return other != null && string.Equals(PreviewPartId, other.PreviewPartId, StringComparison.Ordinal)
				&& string.Equals(TargetLangCode, other.TargetLangCode, StringComparison.Ordinal);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as GlobalPreviewPartId);
		}

		public override int GetHashCode()
		{
			return ((PreviewPartId ?? string.Empty).GetHashCode() * 397) ^ (TargetLangCode ?? string.Empty).GetHashCode();
		}

		public override string ToString()
		{
			return PreviewPartId + " (" + TargetLangCode + ")";
		}
	}

	/// <summary>The source document (of a project document or view) that preview parts come from.</summary>
	public class SourceDocument
	{
		public readonly Guid DocumentGuid;
		public readonly string DocumentName;
		public readonly string ImportPath;

		public SourceDocument(Guid documentGuid, string documentName, string importPath)
		{
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			ImportPath = importPath;
		}
	}

	/// <summary>
	/// Where a preview part lives: the opened document, its source document and the structural labels (segment parts)
	/// that make up the part. A part belongs to one opened document; the second constructor adds a structural label.
	/// </summary>
	internal class PreviewPartRelationships
	{
		public readonly Guid DocumentGuid;
		public readonly SourceDocument SourceDocument;
		public readonly int[] SegPartIds;

		public PreviewPartRelationships(Guid documentGuid, SourceDocument sourceDocument, int structuralLabel)
		{
			DocumentGuid = documentGuid;
			SourceDocument = sourceDocument;
			SegPartIds = new[] { structuralLabel };
		}

		public PreviewPartRelationships(PreviewPartRelationships previewPartRelationships, int structuralLabel)
		{
			DocumentGuid = previewPartRelationships.DocumentGuid;
			SourceDocument = previewPartRelationships.SourceDocument;
			SegPartIds = previewPartRelationships.SegPartIds.Contains(structuralLabel)
				? previewPartRelationships.SegPartIds
				: previewPartRelationships.SegPartIds.Concat(new[] { structuralLabel }).ToArray();
		}
	}

	/// <summary>
	/// Everything the manager knows of one preview part in one target language; turned into what a tool gets (in the
	/// content level and with the properties the tool asks for) when an operation is sent.
	/// </summary>
	internal class PreviewPartDescriptor
	{
		public readonly string PreviewPartId;
		public readonly PreviewProperty[] Properties;
		public readonly SourceDocument SourceDocument;
		public readonly string SourceLangCode;
		public readonly string TargetLangCode;
		public readonly PreviewContentDescriptor SourceContent;
		public readonly PreviewContentDescriptor TargetContent;

		public PreviewPartDescriptor(string previewPartId, PreviewProperty[] properties, SourceDocument sourceDocument, string sourceLangCode,
			string targetLangCode, PreviewContentDescriptor sourceContent, PreviewContentDescriptor targetContent)
		{
			PreviewPartId = previewPartId;
			Properties = properties ?? new PreviewProperty[0];
			SourceDocument = sourceDocument;
			SourceLangCode = sourceLangCode;
			TargetLangCode = targetLangCode;
			SourceContent = sourceContent;
			TargetContent = targetContent;
		}

		public PreviewPart ToPreviewPart(ContentComplexityLevel complexity, string[] requiredProperties)
		{
			return new PreviewPart(PreviewPartId, SourceDocument, SourceLangCode, TargetLangCode,
				SourceContent.GetContent(complexity), TargetContent.GetContent(complexity), selectProperties(requiredProperties));
		}

		public PreviewPartWithFocusedRange ToPreviewPartWithFocusedRange(ContentComplexityLevel complexity, string[] requiredProperties)
		{
			return new PreviewPartWithFocusedRange(PreviewPartId, SourceDocument, SourceLangCode, TargetLangCode,
				SourceContent.GetContent(complexity), TargetContent.GetContent(complexity), selectProperties(requiredProperties),
				SourceContent.GetFocusedRange(complexity), TargetContent.GetFocusedRange(complexity));
		}

		private PreviewProperty[] selectProperties(string[] requiredProperties)
		{
			if (requiredProperties == null || requiredProperties.Length == 0)
			{
				return new PreviewProperty[0];
			}
			return Properties.Where(p => requiredProperties.Contains(p.Name)).ToArray();
		}
	}

	/// <summary>
	/// A part's text as a tool gets it: raw text (the minimal level) or text with the interpreted formatting as tags.
	/// </summary>
	public class PreviewContent
	{
		public readonly Entities.ContentComplexityLevel Complexity;
		public readonly string Content;

		public PreviewContent(Entities.ContentComplexityLevel complexity, string content)
		{
			Complexity = complexity;
			Content = content;
		}

		internal PreviewContent(ContentComplexityLevel complexity, string content)
			: this(complexity == ContentComplexityLevel.PlainWithInterpretedFormatting ? Entities.ContentComplexityLevel.FormattedText : Entities.ContentComplexityLevel.RawText, content)
		{
		}
	}

	/// <summary>
	/// A part's source or target text with the range of the active row and the formatting (bold, italic, underline,
	/// superscript, subscript) that was interpreted from the segments. Minimal content is the plain text; formatted content
	/// has the formatting as HTML-like tags (b, i, u, sup, sub), which the manager strips again when it compares.
	/// </summary>
	internal class PreviewContentDescriptor
	{
		private readonly string content;
		private readonly FocusedRange focusedRange;
		private readonly InterpretedPreviewFormattingContainer formattings;

		public PreviewContentDescriptor(string content, FocusedRange focusedRange, InterpretedPreviewFormattingContainer formattings)
		{
			this.content = content ?? string.Empty;
			this.focusedRange = focusedRange;
			this.formattings = formattings ?? new InterpretedPreviewFormattingContainer();
		}

		public PreviewContent GetContent(ContentComplexityLevel complexity)
		{
			if (complexity == ContentComplexityLevel.PlainWithInterpretedFormatting)
			{
				int[] positions;
				return new PreviewContent(complexity, formattings.Apply(content, out positions));
			}
			return new PreviewContent(complexity, content);
		}

		/// <summary>The active row's range in the content of this level (null when there is no range).</summary>
		public FocusedRange GetFocusedRange(ContentComplexityLevel complexity)
		{
			if (focusedRange == null || complexity != ContentComplexityLevel.PlainWithInterpretedFormatting)
			{
				return focusedRange;
			}

			int[] positions;
			formattings.Apply(content, out positions);
			int start = Math.Min(Math.Max(focusedRange.StartIndex, 0), content.Length);
			int end = Math.Min(Math.Max(focusedRange.StartIndex + focusedRange.Length, start), content.Length);
			int newStart = positions[start];
			int newEnd = end == start ? newStart : positions[end - 1] + 1;
			return new FocusedRange(newStart, newEnd - newStart);
		}
	}

	/// <summary>
	/// Where interpreted formatting starts and ends in a content (character positions, several kinds at once as flags).
	/// </summary>
	internal class InterpretedPreviewFormattingContainer
	{
		private static readonly KeyValuePair<InterpretedPreviewFormattings, string>[] tags = new[]
		{
			new KeyValuePair<InterpretedPreviewFormattings, string>(InterpretedPreviewFormattings.Bold, "b"),
			new KeyValuePair<InterpretedPreviewFormattings, string>(InterpretedPreviewFormattings.Italic, "i"),
			new KeyValuePair<InterpretedPreviewFormattings, string>(InterpretedPreviewFormattings.Underline, "u"),
			new KeyValuePair<InterpretedPreviewFormattings, string>(InterpretedPreviewFormattings.Superscript, "sup"),
			new KeyValuePair<InterpretedPreviewFormattings, string>(InterpretedPreviewFormattings.Subscript, "sub"),
		};

		private readonly SortedDictionary<int, InterpretedPreviewFormattings> starts = new SortedDictionary<int, InterpretedPreviewFormattings>();
		private readonly SortedDictionary<int, InterpretedPreviewFormattings> ends = new SortedDictionary<int, InterpretedPreviewFormattings>();

		public void StartFormatting(int position, InterpretedPreviewFormattings formatting)
		{
			InterpretedPreviewFormattings current;
			starts.TryGetValue(position, out current);
			starts[position] = current | formatting;
		}

		public void EndFormatting(int position, InterpretedPreviewFormattings formatting)
		{
			InterpretedPreviewFormattings current;
			ends.TryGetValue(position, out current);
			ends[position] = current | formatting;
		}

		/// <summary>
		/// The content with the formatting tags put in (at one position, closing tags before opening ones).
		/// positions[i] is where character i of the content ends up.
		/// </summary>
		public string Apply(string content, out int[] positions)
		{
			positions = new int[content.Length + 1];
			StringBuilder result = new StringBuilder();
			for (int i = 0; i <= content.Length; i++)
			{
				InterpretedPreviewFormattings formatting;
				if (ends.TryGetValue(i, out formatting))
				{
					for (int t = tags.Length - 1; t >= 0; t--)
					{
						if ((formatting & tags[t].Key) != 0)
						{
							result.Append("</").Append(tags[t].Value).Append('>');
						}
					}
				}
				if (starts.TryGetValue(i, out formatting))
				{
					foreach (KeyValuePair<InterpretedPreviewFormattings, string> tag in tags)
					{
						if ((formatting & tag.Key) != 0)
						{
							result.Append('<').Append(tag.Value).Append('>');
						}
					}
				}
				positions[i] = result.Length;
				if (i < content.Length)
				{
					result.Append(content[i]);
				}
			}
			return result.ToString();
		}
	}
}
