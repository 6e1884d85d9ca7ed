/*
 * Renders a translation document's segments into an HTML preview control and keeps the preview
 * highlight and the grid's active row in step with each other. InitHtmlPreview points the preview
 * at a ".preview" file beside the document, decides whether tag text is ignored and whether an
 * inline-tag provider is used, then fills every preview slot. FillPreviewSegments and
 * FillPreviewSegmentRange walk the target segments, falling back to the source segment where the
 * target text is empty, and turn each segment part into HTML with segmentPart2HTML and
 * postProcess. Each result is written into the preview slot given by the part's label index, and
 * any skipped slots are blanked. The provider field is set only by InitHtmlPreview, so the fill
 * methods render inline tags with the provider only after that call has set it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationEnvironment;
using RentaZo.DocConverterFramework;
using RentaZo.TranslationMemory;
using RentaZo.Controls;


namespace RentaZo.Translation
{
	/// <summary>
	/// A helper class managing the HTML-style preview window. It communicates with the TranslationPreviewControl and TranslationGridEx classes.
	/// </summary>
	public class TranslationPreviewHelper
	{
		/// <summary>
		/// Keeps the update warning in FillPreviewSegments to a single display for the life of this
		/// helper, however many refills fail.
		/// </summary>
		private bool errorMessageAlreadyShownForThisDocument = false;
		private TranslationPreviewControl tprev;
		private TranslationDocument doc;
		private TranslationGridEx tgrid;

		/// <summary>
		/// When null, addITagsAtPosition falls back to its built-in rendering of mq:ch, mq:nt and
		/// generic tags.
		/// </summary>
		private IITagPreviewInformationProvider iTagPreviewInfoProvider = null;

		public TranslationPreviewHelper(TranslationPreviewControl tprev, TranslationDocument doc, TranslationGridEx tgrid)
		{
			this.tprev = tprev;
			this.doc = doc;
			this.tgrid = tgrid;
		}
		/// <summary>
		/// Initialize the HTML preview.
		/// </summary>
		public void InitHtmlPreview()
		{
			// Only the extension changes, so a document "a.xyz" previews from "a.preview" in the
			// same folder.
			string	previewFilename = Path.ChangeExtension(doc.FullPath, ".preview");
			using (CursorChanger waitCursor = new CursorChanger(Cursors.WaitCursor))
			{
				// Tag text is ignored unless the import filter's runtime type name is exactly
				// XmlFilterConfiguration_v2, because the match is on the name string, not on
				// inheritance.
				bool ignoreTagTextInHTMLRendering = true;
				if (doc.FilterConfigUsedDuringImport != null)
				{
					switch (doc.FilterConfigUsedDuringImport.GetType().Name)
					{
						case "XmlFilterConfiguration_v2":
							ignoreTagTextInHTMLRendering = false;
							break;
						default:
							break;
					}
				}
				// Each RTL flag is true when that side's language short name appears in the RTL
				// language list.
				tprev.SetPreviewSource(previewFilename, LangInfo.Instance.RTLLanguages.Contains(doc.TranslationEnv.LanguagePair.Source.ShortName), LangInfo.Instance.RTLLanguages.Contains(doc.TranslationEnv.LanguagePair.Target.ShortName), ignoreTagTextInHTMLRendering);
				// A provider is obtained only when the filter names a provider filter and the
				// resulting converter derives from DocumentConverterBase; every other case leaves
				// the field null.
				if (doc.FilterConfigUsedDuringImport != null && doc.FilterConfigUsedDuringImport.GetInlineTagPreviewInformationProviderFilter() != null)
				{
					DocumentConverterFactory f = new DocumentConverterFactory();
                    IDocumentConverter conv = f.GetConverterByFilterName(doc.FilterConfigUsedDuringImport.GetInlineTagPreviewInformationProviderFilter());
                    if (conv is DocumentConverterBase)
                        iTagPreviewInfoProvider = (conv as DocumentConverterBase).GetITagPreviewInfoProvider(previewFilename);
                    else
                        iTagPreviewInfoProvider = null;
				}
				else
				{
                    iTagPreviewInfoProvider = null;
				}

				// Filling is skipped when the preview file did not load valid content; the fill
				// methods also check this themselves.
				if (tprev.hasValidContent)
					FillPreviewSegments();
			}
		}

		/// <summary>
		/// The accessor maps the grid row to the preview slot indexes to highlight.
		/// </summary>
		public void UpdatePreviewHighlight(int activeRowNumOrig)
		{
			//Find & highlight the segment parts that belong to the segment in question
			tprev.HighlightSegpartList(doc.Accessor.GetSegmentPartIndexesForPreview(activeRowNumOrig));
		}

		/// <summary>
		/// Every row is scanned, and each row holding the clicked part becomes active in turn, so
		/// with several matches the last one stays selected. Scrolling is switched off while
		/// highlighting so the preview does not jump away from the element the user just clicked,
		/// and it is switched back on before focus returns to the grid.
		/// </summary>
		public void SegmentPartClicked(int segpartID)
		{
			if (!tprev.hasValidContent)
				return;
			for (int i = 0; i < doc.Accessor.RowCount; i++)
				if (doc.Accessor.HasSegmentPart(i, segpartID))
				{
					tprev.ScrollToElementEnabled = false;
					tgrid.ActiveRowNum = i;
					tgrid.ClearSelection();
					tgrid.ActiveColumn = SourceOrTarget.Target;
					tprev.HighlightSegpartList(doc.Accessor.GetSegmentPartIdxList(i));
					tprev.ScrollToElementEnabled = true;
					tgrid.FocusActiveRow();
				}
		}

		/// <summary>
		/// Refreshes only the preview slots belonging to rows fromIdx to fromIdx+len-1; in dynamic
		/// view it falls back to a full refill.
		/// </summary>
		public void FillPreviewSegmentRange(int fromIdx, int len)
		{
			if (!tprev.hasValidContent)
				return;
			bool showItags;
			bool rawHTMLmode = doc.FilterConfigUsedDuringImport != null && (doc.FilterConfigUsedDuringImport.Name == "html" || doc.FilterConfigUsedDuringImport.Name == "html-40");
			if (doc.IsDinamicView)
			{
				FillPreviewSegments();
				return;
			}
			SegmentCollection source = doc._data._source, target = doc._data._target;
			// A PartID containing '|' after its first character widens the range to start 10 rows
			// earlier, clamped to 0, with len reset to 10 and capped by the rows left; for
			// example, fromIdx 4 with 8 rows gives fromIdx 0 and len 8.
			if (source[fromIdx].SegmentParts[0].PartID.IndexOf('|') > 0)	// CR2DEV-3476
			{
				fromIdx -= 10;
				if (fromIdx < 0)
					fromIdx = 0;
				len = 10;
				int temp = source.Count - fromIdx;
				if (len > temp)
					len = temp;
			}
			int idx = fromIdx;
			SegmentPart[] segmentParts = source[fromIdx].SegmentParts;
			// start is the preview slot of the range's first part, so slots below it are not
			// touched.
			int start = segmentParts[0].GetLabelIndex();	// GetLabelIndex is true number of the tag inside the whole original document
			// When the first part's PartID contains "B" and the range is not at row 0, idx walks
			// back to the nearest earlier row whose first part has a different label index.
			// Rendering then starts there, so text that shares the slot is accumulated before the
			// slot is written.
			if (fromIdx > 0 && segmentParts[0].PartID.IndexOf("B") > -1)	// 2014.01.08 CR2DEV-3476	// CR2DEV-3889 BitBucket Issue #73: pre-fills are empty after the first one in the XLIFF Inline mode
			{
				while (idx != 0 && source[idx].SegmentParts[0].GetLabelIndex() == start)
					idx--;	// find the first preview segment having tags that range before "fromIdx"
			}
			// end starts at the range's last row and is decremented while searching for a usable
			// last slot.
			int end = fromIdx + len - 1;
			int ending = -1;
			// The scan goes backwards from the last row and skips rows whose last part has label
			// index -1 or 0, so ending becomes the highest slot the range may write.
			while (ending < 1)
			{
				segmentParts = source[end--].SegmentParts;
				ending = segmentParts[segmentParts.Length - 1].GetLabelIndex();				
			}
			// i tracks the last slot handled; starting at start-1 makes the first labelled part
			// open a fresh html string.
			int i = start - 1;
			string html = null;
			for (int segIndx = idx; segIndx < target.Count; segIndx++)
			{
				Segment seg = target[segIndx];
				if (seg.IsTextEmpty())
					seg = source[segIndx];
				bool showWSAtStart = true;
				SegmentPart lastSP = seg.SegmentParts[seg.SegmentParts.Length - 1];
				foreach (SegmentPart sp in seg.SegmentParts)
				{
					bool showWSAtEnd = sp == lastSP;
					int labelIndex = sp.GetLabelIndex();
					// A part with no slot (-1) or one past ending stops the whole pass: slots up
					// to the one before it are blanked, and segIndx is pushed to Count to leave
					// the outer loop.
					if (labelIndex == -1 || labelIndex > ending)
					{
						while (labelIndex - 1 > i)
							tprev.SetSegpartText(++i, "");
						segIndx = target.Count;
						break;
					}
					else if (labelIndex >= 0)
					{
						// A new slot resets html and blanks any slots skipped since the previous
						// one; parts with the same label as the previous part append to html
						// instead, so one slot can show several parts.
						if (i != labelIndex)
						{
							html = "";
							while (labelIndex - 1 > i)
								tprev.SetSegpartText(++i, "");
						}
							
						// The source segment's leading whitespace is added once, before its first
						// labelled part, and its trailing whitespace only after its last part.
						if (showWSAtStart)
						{
							showWSAtStart = false;
							html += postProcess(source[segIndx].StartingWSWithoutFormating, segIndx);
						}

						showItags = true;
						if (doc.FilterConfigUsedDuringImport != null)
							showItags = doc.FilterConfigUsedDuringImport.ShowITagsInPreview;

						html += postProcess(segmentPart2HTML(
							seg,
							sp,
							rawHTMLmode,
							showItags,
							segIndx,
							source,
							target,
							iTagPreviewInfoProvider
						), segIndx);

						if (showWSAtEnd)
							html += postProcess(source[segIndx].EndingWSWithoutFormating, segIndx);

						// Rows before fromIdx, reached by the backward walk, only seed html and
						// are not written themselves.
						if (segIndx >= fromIdx)
							tprev.SetSegpartText(labelIndex, html);
						i = labelIndex;
					}
				}
			}
		}

		/// <summary>
		/// Fill the preview segments.
		/// </summary>
		public void FillPreviewSegments()
		{
			// Same per-part rendering as FillPreviewSegmentRange, but over all rows with no range
			// limits, and each SetSegpartText result is combined into result.
			if (!tprev.hasValidContent)
				return;
			SegmentCollection source = doc._data._source, target = doc._data._target;
			bool result = true;
			bool rawHTMLmode = false;
			if (doc.FilterConfigUsedDuringImport != null)
			{
				rawHTMLmode = doc.FilterConfigUsedDuringImport.Name == "html" || doc.FilterConfigUsedDuringImport.Name == "html-40";
			}
			bool showItags = true;
			if (doc.FilterConfigUsedDuringImport != null)
				showItags = doc.FilterConfigUsedDuringImport.ShowITagsInPreview;

			int i = 0;
			string html = null;
			for (int j = 0; j < target.Count; j++)
			{
				Segment seg = target[j];
				if (seg.IsTextEmpty())
					seg = source[j];
				bool showWSAtStart = true;
				SegmentPart lastSP = seg.SegmentParts[seg.SegmentParts.Length - 1];
				foreach (SegmentPart sp in seg.SegmentParts)
				{
					bool showWSAtEnd = sp == lastSP;
					int labelIndex = sp.GetLabelIndex();
					if (labelIndex >= 0)
					{
						if (i != labelIndex)
						{
							html = "";
							while (labelIndex - 1 > i)
								result &= tprev.SetSegpartText(++i, "");
						}
						if (showWSAtStart)
						{
							showWSAtStart = false;
							html += postProcess(source[j].StartingWSWithoutFormating, j);
						}
						html += postProcess(segmentPart2HTML(
							seg,
							sp,
							rawHTMLmode,
							showItags,
							j,
							source,
							target,
							iTagPreviewInfoProvider
						), j);

						if (showWSAtEnd)
							html += postProcess(source[j].EndingWSWithoutFormating, j);
						result &= tprev.SetSegpartText(labelIndex, html);
						i = labelIndex;
					}
				}
			}

			// A failed slot update shows the warning only if it has not been shown before.
			if (!errorMessageAlreadyShownForThisDocument && !result)
			{
				MessageBox.Show(AppModel.Instance.MainWindow, RentaZoResourceManager.Instance.GetString("TranslationControl.HTMLUpdateError"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				errorMessageAlreadyShownForThisDocument = true;
			}
		}

		private string postProcess(string input, int segnum)
		{
			SegmentCollection target = doc._data._target;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < input.Length; )
			{
				char c = input[i];
				i++;
				switch (c)
				{
					case '\uEFFF':
						int last = input.IndexOf('\uEFFF', i);
						if (last > -1)
						{
							String num = input.Substring(i, last - i);
							bool isNum = true;
							foreach (char cc in num)
								if (!Char.IsDigit(cc))
									isNum = false;
							if (num.Length == 0)
								isNum = false;
							if (isNum)
							{
								i = last + 1;
								int sn2num = segnum + Convert.ToInt32(num);
								if (sn2num >= 0 && sn2num < target.Count)
									sb.Append(segmentText2HTML(target[sn2num]));
								break;
							}
						}
						sb.Append(c);
						break;
					case ' ':
						// A leading space, or a space followed by another space, becomes &nbsp; so
						// the browser does not collapse it.
						if (i == 1 || (i < input.Length && input[i] == ' '))
							sb.Append("&nbsp;");
						else
							sb.Append(c);
						break;
					// Carriage return, line feed and the \x0007 character become the visible
					// markers "-", "+" and "TAB".
					case '\r':
						sb.Append('-');
						break;
					case '\n':
						sb.Append('+');
						break;
					case '\x0007':
						sb.Append("TAB");
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Converts a segment part into its HTML representation.
		/// </summary>
		/// <param name="s">The segment holding the segment part.</param>
		/// <param name="spToShow">The segment part to include.</param>
		/// <param name="rawHTMLmode">If true, generates method output for an offline renderer where segment IDs or other comments are not allowed.</param>
		/// <returns>An HTML string describing the wanted segment part.</returns>
		private static string segmentPart2HTML(Segment s, SegmentPart spToShow, bool rawHTMLmode, bool showITags, int currentSegmentIndex, SegmentCollection source, SegmentCollection target, IITagPreviewInformationProvider iTagPreviewInfoProvider)
		{
			// i holds the end of the previous part, so the part being rendered covers text
			// positions i up to sp.pos.
			int i = 0;
			foreach (SegmentPart sp in s.SegmentParts)		// CR2DEV-3476: one segment can contain more than one segment part
				if (sp == spToShow)							// only the preview text related to the tags stored in the segment part "spToShow" is generated, 
				{											//to avoid appearing all tags belonging to the segment's each segment part at the end of all segment part previews
					// One byte per character of the part, holding bit 1 for bold, 2 for italic, 4
					// for underline and 8 for RTL. For example, a part spanning 10 to 15 and a
					// bold format with Start 8 and Length 4 set bit 1 in b[0] and b[1].
					byte[] b = new byte[sp.pos - i];
					foreach (CharFormat cf in s.CharFormats)
					{
						// This coarse overlap test picks candidate formats; the inner check then
						// keeps only positions inside the part.
						if (cf.Start < sp.pos && cf.Start + cf.Length >= i)
						{
							for (int j = cf.Start; j < cf.Start + cf.Length; j++)
							{
								if (j >= i && j < sp.pos)
								{
									switch (cf.FormatType)
									{
										case CharFormatType.Bold:
											b[j - i] |= 1;
											break;
										case CharFormatType.Italic:
											b[j - i] |= 2;
											break;
										case CharFormatType.Underline:
											b[j - i] |= 4;
											break;
										default:
											break;
									}
								}
							}
						}
					}
					// RTL runs are applied only when the segment reports RTL markup; otherwise bit
					// 8 stays clear.
					if (s.RTLIndication == Segment.RTLIndicationOptions.RTLMarkupFound)
						foreach (RightToLeftRun rtlr in s.RightToLeftRuns)
						{
							if (rtlr.Start < sp.pos && rtlr.Start + rtlr.Length >= i)
							{
								for (int j = rtlr.Start; j < rtlr.Start + rtlr.Length; j++)
								{
									if (j >= i && j < sp.pos)
									{
										b[j - i] |= 8;
									}
								}
							}
						}
					StringBuilder sb = new StringBuilder();
					// Each variable holds 0 or its bit value and records whether that HTML element
					// is open; a tag is emitted only when a character's bit differs from the
					// recorded state.
					byte b10 = 0, b2 = 0, b4 = 0, b15 = 0;
					for (int j = i; j < sp.pos; j++)
					{
						int k = j - i;
						if ((b[k] & 1) != b10)
						{
							if (b10 == 0)
							{
								sb.Append("<B>");
								b10 = 1;
							}
							else
							{
								sb.Append("</B>");
								b10 = 0;
							}
						}
						if ((b[k] & (char)2) != b2)
						{
							if (b2 == 0)
							{
								sb.Append("<I>");
								b2 = 2;
							}
							else
							{
								sb.Append("</I>");
								b2 = 0;
							}
						}
						if ((b[k] & (char)4) != b4)
						{
							if (b4 == 0)
							{
								sb.Append("<U>");
								b4 = 4;
							}
							else
							{
								sb.Append("</U>");
								b4 = 0;
							}
						}
						if ((b[k] & (char)8) != b15)
						{
							if (b15 == 0)
							{
								sb.Append("&#8202;<span dir=\"rtl\">");
								b15 = 8;
							}
							else
							{
								sb.Append("</span>&#8202;");
								b15 = 0;
							}
						}
						// Inline tags at position j are written before character j, with open
						// formatting closed around them and reopened afterwards.
						if (showITags && s.HasItagsAtPosition(j))
						{
							// close tags that are closed by in-tags - otherwise they enclose the in-tags too
							if (b10 > 0)
								sb.Append("</B>");
							if (b2 > 0)
								sb.Append("</I>");
							if (b4 > 0)
								sb.Append("</U>");
							if (b15 > 0)
								sb.Append("</span>&#8202;");

							addITagsAtPosition(s, sp, sb, j, rawHTMLmode, currentSegmentIndex, source, target, iTagPreviewInfoProvider);

							// re-open previously closed tags
							if (b10 > 0)
								sb.Append("<B>");
							if (b2 > 0)
								sb.Append("<I>");
							if (b4 > 0)
								sb.Append("<U>");
							if (b15 > 0)
								sb.Append("&#8202;<span dir=\"rtl\">");
						}
						// The text length is checked because a part's end position can lie past
						// the end of the text.
						if (s.Text.Length > j)
							sb.Append(escapeHtmlEntities(s.Text[j]));
					}
					// Tags sitting exactly at the part's end position are written after its text
					// and before the still-open elements are closed.
					if (showITags)
						addITagsAtPosition(s, sp, sb, sp.pos, rawHTMLmode, currentSegmentIndex, source, target, iTagPreviewInfoProvider);
					if (b10 > 0)
						sb.Append("</B>");
					if (b2 > 0)
						sb.Append("</I>");
					if (b4 > 0)
						sb.Append("</U>");
					if (b15 > 0)
						sb.Append("</span>&#8202;");
					return sb.ToString();
				}
				else
					i = sp.pos;
			// null is returned when spToShow is not one of s's segment parts.
			return null;
		}

		/// <summary>
		/// Get the string preview for a preview segment.
		/// </summary>
		/// <param name="s">The segment.</param>
		/// <returns>A string describing the preview for this segment.</returns>
		private static string segmentText2HTML(Segment s)
		{
			// Only the plain text is escaped, with no formatting or inline tags, for use in the
			// marker substitution in postProcess.
			StringBuilder sb = new StringBuilder();
			String text = s.Text;
			for (int i = 0; i < text.Length; i++)
			{
				Char c = text[i];
				sb.Append(escapeHtmlEntities(c));
			}
		   return sb.ToString();
		}

		/// <summary>
		/// Escape HTML entities in a string.
		/// </summary>
		/// <param name="inp">Input single character</param>
		/// <returns>The string containing this character or its escaped version.</returns>
		private static string escapeHtmlEntities(Char inp)
		{
			// Only the four characters below are escaped; every other character, including the
			// apostrophe, passes through unchanged.
			switch (inp)
			{
				case '<':
					return "&lt;";
				case '>':
					return "&gt;";
				case '&':
					return "&amp;";
				case '"':
					return "&quot;";
				default:
					return inp.ToString();
			}
		}

		/// <summary>
		/// Add in-tags at specified position for HTML preview.
		/// </summary>
		/// <param name="seg">The segment containing the relevant tags and attributes</param>
		/// <param name="sb">StringBuilder to add in-tags to.</param>
		/// <param name="j">Position to look for tags in segment.</param>
		/// <param name="rawHTMLmode">Whether to generates an output
		/// for an offline renderer where segment IDs or other comments 
		/// are not allowed.</param>
		private static void addITagsAtPosition(Segment seg, SegmentPart sp, StringBuilder sb, int j, bool rawHTMLmode, 
                                               int currentSegmentIndex, SegmentCollection source, SegmentCollection target, IITagPreviewInformationProvider iTagPreviewInfoProvider)
		{
			// Tags are matched by exact position and written in the segment's tag order.
			foreach (ITag t in seg.ITags)
			{
				if (t.pos == j)
				{
                    // With a provider, the tag is cloned so that rewriting its attributes leaves
                    // the segment's own tag unchanged. Each attribute with a positive text-holder
                    // offset that stays within the source list takes that segment's target text,
                    // or its source text when the target is empty, and its offset is cleared to
                    // -1. For example, index 3 with offset 2 reads segment 5.
                    if (iTagPreviewInfoProvider != null)
                    {
                        ITag modITag = t.Clone();
                        foreach (Attr att in modITag.Attributes)
                        {
                            if ((att.TextHolderSegment > 0) && (currentSegmentIndex + att.TextHolderSegment < source.Count))
                            {
                                int textHolderSegmentIndex = currentSegmentIndex + att.TextHolderSegment;
                                if (String.IsNullOrEmpty(target[textHolderSegmentIndex].Text))
                                    att.Value = source[textHolderSegmentIndex].Text;
                                else
                                    att.Value = target[textHolderSegmentIndex].Text;
                                att.TextHolderSegment = -1;
                            }
                        }
                        string replHTML = iTagPreviewInfoProvider.GetHtmlReplacementForTag(modITag, seg);
                        sb.Append(replHTML);
                    }
                    else
                    {
                        // The entity name in the first attribute is written as "&name;", so "nbsp"
                        // gives "&nbsp;". Outside raw mode it is wrapped in an entityReference
                        // span carrying the part ID.
                        if (t.Name == "mq:ch")
                        {
                            string entity_ref = t.Attributes[0].Value;
                            if (rawHTMLmode)
                                sb.Append('&');
                            else
                                sb.Append("<span class=\"entityReference\" segpartID=\"" + sp.PartID + "\">&");
                            if (entity_ref != null)
                                foreach (Char c in entity_ref)
                                    sb.Append(escapeHtmlEntities(c));
                            sb.Append(';');
                        }
                        else if (t.Name == "mq:nt")
                        {
                            // For a non-translatable tag only the escaped value of its first
                            // attribute is shown, inside a nontrans span when not in raw mode.
                            if (!rawHTMLmode)
                                sb.Append("<span class=\"nontrans\" segpartID=\"" + sp.PartID + "\">");
                            string vvv = t.Attributes[0].Value;
                            if (vvv != null)
                                foreach (Char c in vvv)
                                    sb.Append(escapeHtmlEntities(c));
                        }
                        else
                        {
                            // Raw mode writes real markup that the renderer interprets; otherwise
                            // the tag is escaped with &lt; and &gt; inside an inline span, so it
                            // is shown as visible text.
                            if (rawHTMLmode)
                                sb.Append("<");
                            else
                                sb.Append("<span class=\"inline\" segpartID=\"" + sp.PartID + "\">&lt;");
                            if (t.Type == ITagType.Close)
                                sb.Append("/");
                            sb.Append(t.Name);
                            foreach (Attr att in t.Attributes)
                            {
                                // In raw mode, onmouseover and onmouseout attributes are dropped,
                                // matched case-insensitively; other modes keep them.
                                if (!rawHTMLmode || ((att.Name.ToLower(CultureInfo.InvariantCulture) != "onmouseover") && (att.Name.ToLower(CultureInfo.InvariantCulture) != "onmouseout")))
                                {
                                    sb.Append(' ');
                                    sb.Append(att.Name);
                                    // The =" and closing quote are written only when there is a
                                    // value or a text-holder reference, so a valueless attribute
                                    // appears as its bare name.
                                    if (att.Value != null || att.TextHolderSegment > 0)
                                        sb.Append("=\"");
                                    string s = String.Empty;
                                    // A text-holder attribute takes its value from the segment at
                                    // the current index plus the offset, using the target text or
                                    // the source text when the target is empty.
                                    if (att.TextHolderSegment > 0)
                                    {
                                        int textHolderSegmentIndex = currentSegmentIndex + att.TextHolderSegment;
                                        if (target[textHolderSegmentIndex].Text.Length == 0)
                                            s = source[textHolderSegmentIndex].Text;
                                        else
                                            s = target[textHolderSegmentIndex].Text;
                                    }
                                    else
                                        s = att.Value;

                                    // In raw mode, the resource attribute of a resource-bearing
                                    // tag is rewritten with ConvertResourceLink before escaping.
                                    if (rawHTMLmode && AdditionalPreviewResources.ResourceContainingHtmlTags.Contains(t.Name)
                                        && (att.Name.ToLower(CultureInfo.InvariantCulture) == AdditionalPreviewResources.GetResourceAttributeForHtmlTag(t.Name)))
                                        s = AdditionalPreviewResources.ResourcePath.ConvertResourceLink(s, Encoding.UTF8);

                                    if (s != null)
                                        foreach (Char c in s)
                                            sb.Append(escapeHtmlEntities(c));
                                    if (att.Value != null || att.TextHolderSegment > 0)
                                        sb.Append('"');
                                }
                            }
                            // Empty tags get the self-closing " /" before the closing bracket.
                            if (t.Type == ITagType.Empty)
                                sb.Append(" /");
                            if (rawHTMLmode)
                                sb.Append(">");
                            else
                                sb.Append("&gt;");
                        }
                        // Closes the span opened by whichever of the three built-in renderings
                        // ran.
                        if (!rawHTMLmode)
                            sb.Append("</span>");
                    }
				}
			}
		}
	}
}
