/*
 * Renders the segment parts behind one structural label as preview markup. Each part opens a
 * two-level wrapper carrying its segment index, and its text is gathered into escaped runs.
 * Character flags become nested formatting elements, inline tags become HTML from the tag
 * replacement helper, and structural tags close and reopen the wrapper. One of two string sets
 * supplies every tag text: HTML spans by default, SVG tspans when the label sits inside SVG. The
 * output builder, pending-text builder and last emitted formatting byte are passed through the
 * helpers, which flush text before formatting changes.
 */
using System.Text;

using Bridarix.Utils.WebTools;

namespace RentaZo.CoreStructures {
	public class RentaZoLabelReplacementHelper {
		readonly DocumentPreviewDataProvider dataProvider;
		readonly MemoQITagReplacementHelper iTagReplacementProvider;

		readonly PreviewSpanStrings defaultSpanStrings = new PreviewSpanStrings();
		readonly PreviewTspanStrings previewTSpanStrings = new PreviewTspanStrings();
		
		public RentaZoLabelReplacementHelper(DocumentPreviewDataProvider dataProvider) {
			this.dataProvider = dataProvider;
			this.iTagReplacementProvider = new MemoQITagReplacementHelper(dataProvider);
		}

		/// <summary>
		/// Returns null as soon as cancellation is seen, so a caller gets either the whole markup
		/// or nothing.
		/// </summary>
		public string GetReplacementForStructuralLabel(int structuralLabel) {
			IPreviewSpanStrings spanStrings = defaultSpanStrings;
			// The SVG string set is picked per call, so one helper instance can render both HTML
			// and SVG labels.
			if (iTagReplacementProvider.IsStructTagInsideSvg(structuralLabel))
				spanStrings = new PreviewTspanStrings();

			var sb = new StringBuilder();
			var plainTextBuilder = new StringBuilder();
			var segParts = dataProvider.GetSegmentPartsForStructuralLabel(structuralLabel, null);
			foreach (var segpart in segParts) {
				if (dataProvider.IsTokenancellationRequested())
					return null;

				// Each segment part starts with no formatting element open, because
				// finishSegmentPart closed all of them for the previous part.
				byte lastFormatting = (byte)0;
				// With span strings and segment index 5 this yields <span data-sIdx="5"><span>, an
				// outer element with the index and a bare inner one.
				string segPartOpen = spanStrings.SegIndexSpanOpenWithSIndex + segpart.SegmentIndex + "\">" + spanStrings.SegIndexSpanOpen + ">";
				sb.Append(segPartOpen);
				// Leading whitespace joins the pending text so it is escaped and wrapped together
				// with the first run.
				plainTextBuilder.Append(segpart.StartingWhitespaces.ToString());
				for (int i = 0; i < segpart.SegmentPart.FinalText.Length; i++) {
					var fChar = segpart.SegmentPart.FinalText[i];
					// A structural tag emits nothing itself; it closes everything open for this
					// part and starts a fresh wrapper with the same index.
					if (fChar.IsStructuralTag) {
						lastFormatting = finishSegmentPart(sb, plainTextBuilder, lastFormatting, spanStrings);
						sb.Append(segPartOpen);
					} else if (!fChar.IsInlineTag) {
						// The pending run is flushed before formatting changes so its text stays
						// inside the formatting it was typed with.
						if (fChar.Flags != lastFormatting) {
							addCummulatedPlainText(sb, plainTextBuilder, spanStrings);
						}
						addFormattingIfNeeded(sb, fChar.Flags, spanStrings, ref lastFormatting);
						plainTextBuilder.Append(fChar.CharValue);
					} else {
						addCummulatedPlainText(sb, plainTextBuilder, spanStrings);
						// Formatting is closed before the tag HTML so the tag is not nested inside
						// formatting elements; the next text character reopens what it needs.
						addFormattingIfNeeded(sb, (byte)0, spanStrings, ref lastFormatting);
						sb.Append(iTagReplacementProvider.GetHtmlReplacementForTag(segpart.SegmentPart.FinalView.GetInlineTagAtPos(i)));
						addFormattingIfNeeded(sb, (byte)0, spanStrings, ref lastFormatting);
					}
				}
				// Whitespaces are considered plain text.
				plainTextBuilder.Append(segpart.EndingWhitespaces.ToString());
				// The returned formatting byte is dropped because the next part resets it to zero.
				finishSegmentPart(sb, plainTextBuilder, lastFormatting, spanStrings);
			}
			
			//Add 10 placeholder to segpart preview helper tspans
			if (!spanStrings.AllowsDynamicSegpartAddition) {
				for (int i = 0; i < 10; i++) {
					sb.Append(spanStrings.SegpartAdditionPlaceholder);
				}
			}
			
			return sb.ToString();
		}

		/// <summary>
		/// Flushes text and closes formatting, then counts every SegIndexSpanOpen and
		/// SegIndexSpanEnd in the whole output and appends one end per surplus open. For &lt;span
		/// data-sIdx="5"&gt;&lt;span&gt;&lt;span&gt;ab&lt;/span&gt; there are three opens and one
		/// end, so two ends are appended.
		/// </summary>
		byte finishSegmentPart(StringBuilder sb, StringBuilder plainTextBuilder, byte lastFormatting, IPreviewSpanStrings spanStrings) {
			addCummulatedPlainText(sb, plainTextBuilder, spanStrings);
			addFormattingIfNeeded(sb, (byte)0, spanStrings, ref lastFormatting);
			int segpartSpanIsUnclosed = 0;
			string sbc = sb.ToString();
			int lastEmptySpanIndex = -1;
			while ((lastEmptySpanIndex = sbc.IndexOf(spanStrings.SegIndexSpanOpen, ++lastEmptySpanIndex)) > -1) ++segpartSpanIsUnclosed;
			lastEmptySpanIndex = -1;
			while ((lastEmptySpanIndex = sbc.IndexOf(spanStrings.SegIndexSpanEnd, ++lastEmptySpanIndex)) > -1) --segpartSpanIsUnclosed;
			for (int i = 0; i < segpartSpanIsUnclosed; i++) {
				sb.Append(spanStrings.SegIndexSpanEnd);
			}
			return lastFormatting;
		}

		/// <summary>
		/// An empty buffer emits nothing, so no empty wrapper elements appear; clearing the buffer
		/// afterwards starts the next run.
		/// </summary>
		static void addCummulatedPlainText(StringBuilder sb, StringBuilder plainTextBuilder, IPreviewSpanStrings spanStrings) {
			if (plainTextBuilder.Length > 0) {
				sb.Append(spanStrings.TextPieceWrapperOpen + plainTextBuilder.ToString().EscapeHtmlAndPreserveSpaces() + spanStrings.TextPieceWrapperClose);
				plainTextBuilder.Length = 0;
			}
		}

		/// <summary>
		/// Opens or closes one tag per changed flag in a fixed order: bold, italic, underline,
		/// superscript, subscript. Tags still open inside the outermost changed one are closed
		/// first and reopened below when still needed, so tags always close in nesting order.
		/// </summary>
		static void addFormattingIfNeeded(StringBuilder sb, byte newFormat, IPreviewSpanStrings spanStrings, ref byte lastFormat) {
			if (newFormat == lastFormat)
				return;
			byte[] flagOrder = { (byte)FormattedChar.CharFormat.Bold, (byte)FormattedChar.CharFormat.Italics, (byte)FormattedChar.CharFormat.Underlined, (byte)FormattedChar.CharFormat.Superscript, (byte)FormattedChar.CharFormat.Subscript };
			string[] flagClose = { spanStrings.BoldClose, spanStrings.ItalicClose, spanStrings.UnderlineClose, spanStrings.SuperscriptClose, spanStrings.SubscriptClose };
			// outer becomes the index of the first flag in nesting order whose state differs
			// between the two formats.
			int outer = 0;
			while (outer < flagOrder.Length && ((newFormat ^ lastFormat) & flagOrder[outer]) == 0) outer++;
			// Inner elements still open below the outer changed flag are closed first. For last
			// Bold|Underlined and new Bold|Italics, outer is Italics, so </U> is written here and
			// <I> below, giving </U><I>.
			for (int k = flagOrder.Length - 1; k > outer; k--) {
				if ((lastFormat & flagOrder[k]) != 0) {
					sb.Append(flagClose[k]);
					lastFormat &= (byte)~flagOrder[k];
				}
			}
			// From here each flag is compared in nesting order: the outer changed flag is opened
			// or closed, and inner flags closed above are reopened when newFormat still has them.
			if ((newFormat & (byte)FormattedChar.CharFormat.Bold) != (lastFormat & (byte)FormattedChar.CharFormat.Bold)) {
				if ((newFormat & (byte)FormattedChar.CharFormat.Bold) > 0) {
					sb.Append(spanStrings.BoldOpen);
					lastFormat |= (byte)FormattedChar.CharFormat.Bold;
				} else {
					sb.Append(spanStrings.BoldClose);
					lastFormat &= (byte)(~(byte)FormattedChar.CharFormat.Bold);
				}
			}
			if ((newFormat & (byte)FormattedChar.CharFormat.Italics) != (lastFormat & (byte)FormattedChar.CharFormat.Italics)) {
				if ((newFormat & (byte)FormattedChar.CharFormat.Italics) > 0) {
					sb.Append(spanStrings.ItalicOpen);
					lastFormat |= (byte)FormattedChar.CharFormat.Italics;
				} else {
					sb.Append(spanStrings.ItalicClose);
					lastFormat &= (byte)(~(byte)FormattedChar.CharFormat.Italics);
				}
			}
			if ((newFormat & (byte)FormattedChar.CharFormat.Underlined) != (lastFormat & (byte)FormattedChar.CharFormat.Underlined)) {
				if ((newFormat & (byte)FormattedChar.CharFormat.Underlined) > 0) {
					sb.Append(spanStrings.UnderlineOpen);
					lastFormat |= (byte)FormattedChar.CharFormat.Underlined;
				} else {
					sb.Append(spanStrings.UnderlineClose);
					lastFormat &= (byte)(~(byte)FormattedChar.CharFormat.Underlined);
				}
			}
			if ((newFormat & (byte)FormattedChar.CharFormat.Superscript) != (lastFormat & (byte)FormattedChar.CharFormat.Superscript)) {
				if ((newFormat & (byte)FormattedChar.CharFormat.Superscript) > 0) {
					sb.Append(spanStrings.SuperscriptOpen);
					lastFormat |= (byte)FormattedChar.CharFormat.Superscript;
				} else {
					sb.Append(spanStrings.SuperscriptClose);
					lastFormat &= (byte)(~(byte)FormattedChar.CharFormat.Superscript);
				}
			}
			if ((newFormat & (byte)FormattedChar.CharFormat.Subscript) != (lastFormat & (byte)FormattedChar.CharFormat.Subscript)) {
				if ((newFormat & (byte)FormattedChar.CharFormat.Subscript) > 0) {
					sb.Append(spanStrings.SubscriptOpen);
					lastFormat |= (byte)FormattedChar.CharFormat.Subscript;
				} else {
					sb.Append(spanStrings.SubscriptClose);
					lastFormat &= (byte)(~(byte)FormattedChar.CharFormat.Subscript);
				}
			}
		}


	}

    /// <summary>
    /// HTML string set: uppercase B, I, U, SUP and SUB elements for formatting, bare spans for text
    /// runs, and an empty placeholder with dynamic addition allowed, so no placeholders are
    /// appended.
    /// </summary>
    public class PreviewSpanStrings:IPreviewSpanStrings
    {
        public string SegIndexSpanOpen { get => "<span"; }
        public string SegIndexSpanOpenWithSIndex { get => "<span data-sIdx=\""; }
        public string SegIndexSpanOpenWithLabIdx { get => "<span data-labIdx=";  }
        public string SegIndexSpanOpenWithLabIdxAndQuote { get => "<span data-labIdx=\""; }
        public string SegIndexSpanEnd { get => "</span>"; }
        
        public string SpanTagName => "span";
        public string BoldOpen { get => "<B>"; }
        public string BoldClose { get => "</B>"; }
        public string ItalicOpen { get => "<I>"; }
        public string ItalicClose { get => "</I>"; }
        public string UnderlineOpen { get => "<U>"; }
        public string UnderlineClose { get => "</U>"; }
        public string SuperscriptOpen { get => "<SUP>"; }
        public string SuperscriptClose { get => "</SUP>"; }
        public string SubscriptOpen { get => "<SUB>"; }
        public string SubscriptClose { get => "</SUB>"; }
        public bool AllowsDynamicSegpartAddition { get => true; }
        public string SegpartAdditionPlaceholder { get => ""; }
        public string TextPieceWrapperOpen { get => "<span>"; }
        public string TextPieceWrapperClose { get => "</span>"; }
    }

    /// <summary>
    /// SVG string set: every element is a tspan and formatting uses presentation attributes.
    /// Formatting opens also start with &lt;tspan and all closes are &lt;/tspan&gt;, so
    /// finishSegmentPart counts them too; the counts balance because formatting is closed before
    /// counting.
    /// </summary>
    public class PreviewTspanStrings:IPreviewSpanStrings
    {
        const string segIndexSpanOpenConst = "<tspan";
        const string tspanClose = "</tspan>";

        public const string SegIndexSpanOpenWithSIndexConst = "<tspan data-sIdx=\"";
        public const string SegIndexSpanEndConst = "</tspan>";
        /// <summary>
        /// Mimics a real part opening with a literal X as index, two inner levels and an empty
        /// innermost text wrapper, closed at each level.
        /// </summary>
        public const string SegpartAdditionPlaceholderConst = "<tspan data-sIdx=\"X\"><tspan><tspan></tspan></tspan></tspan>";

        public string SegIndexSpanOpen { get => segIndexSpanOpenConst; }
        public string SegIndexSpanOpenWithSIndex { get => SegIndexSpanOpenWithSIndexConst; }
        public string SegIndexSpanOpenWithLabIdx { get =>   "<tspan data-labIdx="; }
        public string SegIndexSpanOpenWithLabIdxAndQuote { get => "<tspan data-labIdx=\""; }
        public string SegIndexSpanEnd { get => "</tspan>"; }
        public string SpanTagName => "tspan";
        
        public string BoldOpen { get => "<tspan font-weight='bold'>"; }       //https://www.w3.org/TR/SVG/text.html#FontWeightProperty
        public string BoldClose { get => tspanClose; }
        public string ItalicOpen { get => "<tspan font-style='italic'>"; }     //https://www.w3.org/TR/SVG/text.html#FontStyleProperty
        public string ItalicClose { get => tspanClose; }
        public string UnderlineOpen { get => "<tspan text-decoration='underline'>"; }        //https://www.w3.org/TR/CSS2/text.html#propdef-text-decoration
        public string UnderlineClose { get => tspanClose; }
        public string SuperscriptOpen { get => "<tspan baseline-shift='super'>"; }      //https://www.w3.org/TR/SVG/text.html#BaselineShiftProperty
        public string SuperscriptClose { get => tspanClose; }
        public string SubscriptOpen { get => "<tspan baseline-shift='sub'>"; }        //https://www.w3.org/TR/SVG/text.html#BaselineShiftProperty
        public string SubscriptClose { get => tspanClose; }
        public bool AllowsDynamicSegpartAddition { get => false; }  // Preview xml must have fixed length
        public string SegpartAdditionPlaceholder { get => SegpartAdditionPlaceholderConst; }
        public string TextPieceWrapperOpen { get => "<tspan>"; }
        public string TextPieceWrapperClose { get => "</tspan>"; }
    }

}
