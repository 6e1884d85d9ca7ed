/*
 * Tracks where a tag-by-tag walk over HTML-like content currently is, using nesting counters for
 * script, removable span, xlsx visible, pptx svg, span and link tags. It also gathers consecutive
 * pptx span texts into blocks so they can be joined. Callers report each opening or closing tag
 * through the matching method and read the Inside… properties. Span text goes in through
 * TryAddPptxLabelPart or the AddPptxSpan methods. EndPptxSpanJoining returns the gathered blocks
 * and resets the buffer for the next run.
 */
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
	internal class HtmlpStack
	{
		/// <summary>
		/// A complete label is the prefix, a run of decimal digits and the postfix, e.g.
		/// #MQprvl#12#; the two label parsers below check text against these constants.
		/// </summary>
		public const string PreviewLabelReplacementPrefix = "#MQprvl#";
		public const string PreviewLabelReplacementPostfix = "#";

		public bool MayJoinPptxSpans { get { return joinedPptxSpans.Blocks.Count > 0; } }
		public RentaZoXmlITag XlsxVisibleInlineTag { get { return xlsxVisibleInlineTag; } }

		public bool InsideScriptTag { get { return insideScriptTagCounter > 0; } }
		public bool InsideRemovableSpanTag { get { return insideRemovableSpanTagCounter > 0; } }
		public bool InsideXlsxVisibleTag { get { return insideXlsxVisibleTagCounter > 0; } }
		public bool InsidePptxSvgTag { get { return insidePptxSvgTagCounter > 0; } }
		public bool InsidePptxSpanOrLinkTag { get { return insidePptxSpanTagCounter > 0 || insidePptxLinkTagCounter > 0; } }

		/// <summary>
		/// Needs at least one block, because LastBlock is null until AddPptxSpanBlock has run.
		/// </summary>
		public void AddPptxSpanContent(string content) => joinedPptxSpans.LastBlock.Add(content);
		public void AddPptxSpanBlock(string content)
		{
			joinedPptxSpans.Blocks.Add(new System.Collections.Generic.List<string>());
			joinedPptxSpans.LastBlock.Add(content);
		}
		/// <summary>
		/// Gathers label text that may arrive split over several spans. A part that looks like a
		/// new label start is refused (false, nothing stored) while the text gathered so far is an
		/// unfinished label. Otherwise the part is appended and stored as its own block. Once the
		/// gathered text forms whole labels, an empty block is opened for the content that follows
		/// and true is returned. Example: "#MQprv" gives false with the label pending, then "l#3#"
		/// completes "#MQprvl#3#" and gives true.
		/// </summary>
		public bool TryAddPptxLabelPart(string labelPart)
		{
			if (startsAsLabel(labelPart) && !joinedTextIsLabelOrEmpty(joinedPptxSpans.LabelText))
				return false;
			joinedPptxSpans.LabelText += labelPart;
			AddPptxSpanBlock(labelPart);
			if (joinedTextIsLabelOrEmpty(joinedPptxSpans.LabelText))
			{
				AddPptxSpanBlock(string.Empty);
				return true;
			}
			return false;
		}
		/// <summary>
		/// True for empty text or for one or more complete labels back to back, checked recursively
		/// on the rest. A partial prefix such as "#MQ" fails at the postfix test. The digit run may
		/// be empty.
		/// </summary>
		private bool joinedTextIsLabelOrEmpty(string label)
		{
			if (label.Length == 0) return true;
			int i = 0;
			for (; i < PreviewLabelReplacementPrefix.Length; i++)
			{
				if (i >= label.Length) 
					break;
				if (label[i] != PreviewLabelReplacementPrefix[i]) 
					return false;
			}
			for (; i < label.Length && char.IsDigit(label[i]); i++) ;
			if (!label.Substring(i).StartsWith(PreviewLabelReplacementPostfix))
				return false;
			i += PreviewLabelReplacementPostfix.Length;
			return i >= label.Length || joinedTextIsLabelOrEmpty(label.Substring(i));
		}
		private bool startsAsLabel(string text)
		{
			// At least two characters are compared, so texts shorter than two never count as a
			// label start. Longer ones must match the prefix over min(length, 8) characters, e.g.
			// "#M" passes and "#x" fails.
			int cnt = System.Math.Max(2, System.Math.Min(text.Length, PreviewLabelReplacementPrefix.Length));
			for (int i = 0; i < cnt; i++)
				if (i > text.Length - 1 || text[i] != PreviewLabelReplacementPrefix[i]) 
					return false;
			return true;
		}
		public JoinedPptxSpans EndPptxSpanJoining()
		{
			if (joinedPptxSpans.Blocks.Count == 0) return null;
			// The copy owns a new outer list, so clearing the buffer below leaves the returned
			// blocks intact.
			var ret = joinedPptxSpans.Copy();
			joinedPptxSpans.LabelText = string.Empty;
			joinedPptxSpans.Blocks.Clear();
			return ret; 
		}
		private JoinedPptxSpans joinedPptxSpans = new JoinedPptxSpans();

		/// <summary>
		/// Each counter holds a nesting depth; a close without a matching open is ignored rather
		/// than taking the count below zero.
		/// </summary>
		public void PptxSpanTag(RentaZoXmlITagType type)
		{
			if (type == RentaZoXmlITagType.Open)
				insidePptxSpanTagCounter++;
			else if (type == RentaZoXmlITagType.Close && insidePptxSpanTagCounter > 0)
				insidePptxSpanTagCounter--;
		}
		public void PptxLinkTag(RentaZoXmlITagType type)
		{
			if (type == RentaZoXmlITagType.Open)
				insidePptxLinkTagCounter++;
			else if (type == RentaZoXmlITagType.Close && insidePptxLinkTagCounter > 0)
				insidePptxLinkTagCounter--;
		}
		public void ScriptTag(RentaZoXmlITagType type)
		{
			if (type == RentaZoXmlITagType.Open)
				insideScriptTagCounter++;
			else if (type == RentaZoXmlITagType.Close && insideScriptTagCounter > 0)
				insideScriptTagCounter--;
		}
		public void RemovableSpanTag(RentaZoXmlITagType type)
		{
			if (type == RentaZoXmlITagType.Open)
				insideRemovableSpanTagCounter++;
			else if (type == RentaZoXmlITagType.Close && insideRemovableSpanTagCounter > 0)
				insideRemovableSpanTagCounter--;
		}
		public void XlsxVisibleTag(RentaZoXmlITag tag)
		{
			if (tag.Type == RentaZoXmlITagType.Open)
			{
				insideXlsxVisibleTagCounter++;
				// Keeps the most recent opening tag; a close does not clear it.
				xlsxVisibleInlineTag = tag;
			}
			else if (tag.Type == RentaZoXmlITagType.Close && insideXlsxVisibleTagCounter > 0)
				insideXlsxVisibleTagCounter--;
		}
		private RentaZoXmlITag xlsxVisibleInlineTag;
		private int insideScriptTagCounter = 0;
		private int insideRemovableSpanTagCounter = 0;
		private int insideXlsxVisibleTagCounter = 0;
        private int insidePptxSvgTagCounter = 0;
		private int insidePptxSpanTagCounter = 0;
		private int insidePptxLinkTagCounter = 0;

		public void PptxSvgTag(RentaZoXmlITagType type)
		{
			if (type == RentaZoXmlITagType.Open)
				insidePptxSvgTagCounter++;
			else if (type == RentaZoXmlITagType.Close && insidePptxSvgTagCounter > 0)
				insidePptxSvgTagCounter--;
		}
	}
	public class JoinedPptxSpans
	{
		public string LabelText = string.Empty;
		public System.Collections.Generic.List<System.Collections.Generic.List<string>> Blocks = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
		public System.Collections.Generic.List<string> LastBlock { get { return Blocks.LastOrDefault(); } }
		public JoinedPptxSpans Copy() { var ret = new JoinedPptxSpans(); ret.LabelText = LabelText; ret.Blocks = Blocks.ToList(); return ret; }
	}
}
