/*
 * Serializes segment text, tag definitions and header data into an XLIFF-style XML stream through
 * an XmlTextWriter. Segment text is walked one character at a time: formatting changes become
 * bpt/ept pairs, inline tags become ph/bpt/ept elements holding escaped tag source, structural
 * tags become x elements, and range and change-tracking spans become mrk elements. One
 * XliffWriterState is created per segment and is carried through every writeToXliff call for that
 * segment, so formatting, ids, the character count and the next inline-tag index continue from
 * chunk to chunk; writeClosingsToXliff must run last. Control characters and unpaired surrogates
 * are turned into mq:ch inline tags before writing, and those tags are inserted into the caller's
 * inline-tag list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Bridarix.Utils;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Utils.Zip;

namespace RentaZo.CoreStructures
{
	public class XliffExportPolicyBase
	{
		/// <summary>
		/// Zips the directory into a temporary file, then streams that file into the writer's
		/// current element as base64 in successive chunks, so the archive is never held in memory
		/// as a whole; the read happens inside the temp-file scope so the file still exists while
		/// it is read.
		/// </summary>
		public void WriteDirectoryAsBase64(XmlTextWriter xml, string directoryPath)
		{
			string tempFileName;
			using (TempPathHelper.GetTempFileForScope(out tempFileName))
			{
				ZipIOHelper.CompressDirectory(directoryPath, tempFileName);
				var bytes = new byte[32769];
				using (var binaryReader = new BinaryReader(File.OpenRead(tempFileName)))
				{
					// Read returns 0 only at end of stream, which ends the loop; a short read
					// writes just the bytes actually read.
					int read = binaryReader.Read(bytes, 0, bytes.Length);
					while (read > 0)
					{
						xml.WriteBase64(bytes, 0, read);
						read = binaryReader.Read(bytes, 0, bytes.Length);
					}
				}
			}
		}

		/// <summary>
		/// Writes one mq:tagdefinition element with the flag attributes, adds oeid/oename only when
		/// OutputEncodingId is positive, then appends one mq:tagdefelement child per TagList entry;
		/// WriteFullEndElement keeps an explicit end tag even when TagList is empty.
		/// </summary>
		public void WriteToXliff(TagDefinition tagDefinition, XmlTextWriter xml)
		{
			xml.WriteStartElement("mq:tagdefinition");
			xml.WriteStartAttribute("alignhighlight");
			xml.WriteValue(tagDefinition.AlignHighLightToTheTop);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("caseinsensitive");
			xml.WriteValue(tagDefinition.HandleAttributeNamesCaseInsensitive);
			xml.WriteEndAttribute();
			if (tagDefinition.OutputEncodingId > 0)
			{
				xml.WriteStartAttribute("oeid");
				xml.WriteValue(tagDefinition.OutputEncodingId);
				xml.WriteEndAttribute();
				xml.WriteStartAttribute("oename");
				xml.WriteValue(tagDefinition.OutputEncodingName);
				xml.WriteEndAttribute();
			}

			xml.WriteStartAttribute("rawhtml");
			xml.WriteValue(tagDefinition.RawHTMLMode);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("showitags");
			xml.WriteValue(tagDefinition.ShowITagsInPreview);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("basicformat");
			xml.WriteValue(tagDefinition.SupportsBasicFormatting);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("supersubscript");
			xml.WriteValue(tagDefinition.SupportsSuperSubScript);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("xmlcommands");
			xml.WriteValue(tagDefinition.SupportsXmlCommands);
			xml.WriteEndAttribute();
			foreach (var tde in tagDefinition.TagList) WriteToXliff(tde, xml);
			xml.WriteFullEndElement();
		}

		/// <summary>
		/// Writes one mq:tagdefelement with its attribute children; "placeholder" is true only when
		/// TagRequired equals Required, while "tagrequired" carries the enum name itself.
		/// </summary>
		private static void WriteToXliff(TagDefinitionElement element, XmlTextWriter xml)
		{
			xml.WriteStartElement("mq:tagdefelement");
			xml.WriteStartAttribute("name");
			xml.WriteValue(element.Name);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("placeholder");
			xml.WriteValue(element.TagRequired == TagDefinitionElement.RequiredType.Required);
			xml.WriteEndAttribute();
			xml.WriteStartAttribute("tagrequired");
			xml.WriteValue(element.TagRequired.ToString());
			xml.WriteEndAttribute();
			foreach (var tda in element.Attributes)
			{
				xml.WriteStartElement("mq:tagdefattribute");
				xml.WriteStartAttribute("name");
				xml.WriteValue(tda.Name);
				xml.WriteEndAttribute();
				xml.WriteStartAttribute("filtered");
				xml.WriteValue(tda.Filtered);
				xml.WriteEndAttribute();
				xml.WriteStartAttribute("required");
				xml.WriteValue(tda.Required);
				xml.WriteEndAttribute();
				xml.WriteStartAttribute("translatable");
				xml.WriteValue(tda.Translatable);
				xml.WriteEndAttribute();
				xml.WriteEndElement();
			}

			xml.WriteFullEndElement();
		}

		/// <summary>
		/// Mutable state shared across all writeToXliff calls for one segment: the Is* flags say
		/// which formats have an open bpt, the matching *Id holds that bpt's id for the later ept,
		/// CharCount counts enumerated characters for range matching, StructuralTagCount numbers x
		/// elements, and ITagStartId is the index in the inline-tag list of the next tag to
		/// consume.
		/// </summary>
		private class XliffWriterState
		{
			public bool IsBold, IsItalic, IsUnderline, IsSub, IsSup;
			public int BoldId, ItalicId, UnderlineId, SubId, SupId;
			public int CharCount, StructuralTagCount, ITagStartId;
			public XliffExportIdHolder IdHolder;
			public SegmentRange[] Ranges;

			public XliffWriterState(XliffExportIdHolder idHolder, SegmentRange[] ranges)
			{
				IdHolder = idHolder;
				Ranges = ranges;
			}
		}

		/// <summary>
		/// Writes an empty mrk that marks where the given range starts or ends, keyed by its owner
		/// guid.
		/// </summary>
		private static void WriteRangeMarker(XmlTextWriter xliff, SegmentRange segment, bool start)
		{
			xliff.WriteStartElement("mrk");
			xliff.WriteAttributeString("mtype", "x-mq-range");
			xliff.WriteAttributeString("mq:type", start ? "start" : "end");
			xliff.WriteAttributeString("mq:ownerid", segment.OwnerGuid.ToString());
			xliff.WriteEndElement();
		}
		/// <summary>
		/// Writes text without change tracking: one pass over the whole text with fresh state, then
		/// closes any formatting still open and emits end markers for ranges that end at the last
		/// position.
		/// </summary>
		public static void WriteToXliff(SegmentText segmentText, XmlTextWriter xliff, XliffExportIdHolder idHolder, List<InlineTag> itags = null, SegmentRange[] ranges = null)
		{
			var state = new XliffWriterState(idHolder, ranges);
			writeToXliff(segmentText, state, xliff, itags);
			writeClosingsToXliff(xliff, state);
		}
		/// <summary>
		/// Splits the segment into unchanged, inserted and deleted runs and writes each through the
		/// shared state. Each enumerator is paired with a sentinel range starting at
		/// segment.Length, so once a list runs out the Min below picks the other list or the
		/// segment end. Example with length 10 and one insertion at 2 of length 3: text 0..2 is
		/// written plain, 2..5 inside an ins marker, and then, with both ranges at the sentinel,
		/// 5..10 plain.
		/// </summary>
		public static void WriteToXliff(Segment segment, XmlTextWriter xliff, XliffExportIdHolder idHolder, List<InlineTag> itags = null, SegmentRange[] ranges = null)
		{
			var emptyRange = new ChangeTrackRange(new CharIndex(segment.Length), 1, "", new TimeStamp(0));
			var insen = segment.Insertions.GetEnumerator();
			var den = segment.Deletions.GetEnumerator();
			var insrange = insen.MoveNext() ? (ChangeTrackRange)insen.Current : emptyRange;
			var delrange = den.MoveNext() ? (ChangeTrackRange)den.Current : emptyRange;
			var st = CharIndex.Zero;
			var state = new XliffWriterState(idHolder, ranges);
			while (st.Value < segment.Length)
			{
				// The flag is true when the insertion does not start at nstart; then the deletion
				// range is the one at nstart and is written as a deletion. On a tie the insertion
				// is taken first.
				var nstart = (CharIndex)Math.Min(insrange.Start.Value, delrange.Start.Value);
				var nextIsInsertion = insrange.Start != nstart;

				var nextrange = nextIsInsertion ? delrange : insrange;

				// copy unchanged text before it
				if (st < nstart)
				{
					// The text before the next change is written plainly and st moves to its
					// start, so the next iteration takes the else branch.
					writeToXliff(segment.Text.Substring(st, (nstart - st).Value), state, xliff, itags);
					st = nstart;
				}
				else
				{
					// we know that nextrange is at 'st'
					// test if insertion and deletion are overlapping
					var multipleMarkers = !nextIsInsertion && nextrange.Start + nextrange.Length > delrange.Start;
					// Example of a deletion inside an insertion: insertion 2..7 and deletion 4..6
					// give nend 7; 2..4 is written, then 4..6 as a nested del marker, st becomes
					// 6, and the remaining 6..7 is written before the ins marker closes.
					var nend = st + nextrange.Length;
					if (multipleMarkers)
					{
						// The ins marker stays open while the loop below writes plain runs and
						// nested del markers, and it is closed after the loop.
						writeChangeTrackedMarkerOpen(xliff, insrange, false);
						while (st < nend)
						{
							// there is deletion before 'nend'
							if (delrange.Start < nend)
							{
								// start writing until the delrange is reached
								var toWrite = (delrange.Start - st).Value;
								writeToXliff(segment.Text.Substring(st, toWrite), state, xliff, itags);
								writeChangeTrackedToXliff(segment.Text.Substring(delrange.Start, delrange.Length), state, delrange, true, xliff, itags);

								// st moves past both the plain run and the deletion, and the next
								// deletion is fetched so later deletions inside the insertion are
								// also nested.
								st += toWrite + delrange.Length;
								delrange = den.MoveNext() ? (ChangeTrackRange)den.Current : emptyRange;
							}
							else
							{
								var toWrite = (nend - st).Value;
								// simply write until 'end'
								writeToXliff(segment.Text.Substring(st, toWrite), state, xliff, itags);
								st += toWrite;
							}
						}
						xliff.WriteFullEndElement();
					}
					else
					{
						// We use the actual length here to encompass the entire range the deletion spanned.
						writeChangeTrackedToXliff(segment.Text.Substring(nstart, nextrange.Length), state, nextrange, nextIsInsertion, xliff, itags);
						// st always advances by the full range length, so the outer loop moves
						// forward on every pass.
						st += nextrange.Length;
					}
					// in any case advance the insertion/deletion range we just wrote
					if (nextIsInsertion) delrange = den.MoveNext() ? (ChangeTrackRange)den.Current : emptyRange;
					else insrange = insen.MoveNext() ? (ChangeTrackRange)insen.Current : emptyRange;
				}
			}
			writeClosingsToXliff(xliff, state);
		}

		// replace all characters that would cause an issue during serialization with mqCh inline tags
		public static SegmentText ChangeInvalidCharacters2MqCh(SegmentText orig, ref List<InlineTag> itags)
		{
			// Starts at inline-tag index 0, so the text must be the first text that owns tags from
			// the list.
			return ChangeInvalidCharacters2MqCh(orig, ref itags, 0);
		}

		/// <summary>
		/// Returns orig unchanged, and leaves itags alone, when nothing needs replacing. Otherwise
		/// it rebuilds the text: existing inline tags are re-appended from itags starting at
		/// tagStart, structural tags and valid characters are copied, and each bad character
		/// becomes an empty mq:ch tag inserted into itags at the running index, so the list stays
		/// in text order for the writer.
		/// </summary>
		private static SegmentText ChangeInvalidCharacters2MqCh(SegmentText orig, ref List<InlineTag> itags, int tagStart)
		{
			if (!containsInvalidXMLCharacter(orig))
				return orig;

			SegmentBuilder sb = new SegmentBuilder();
			int tagcount = tagStart;

			for (int c = 0; c < orig.Length; c++)
			{
				var ch = orig[new CharIndex(c)];
				// Neighbours past either end are '\0', which is not a surrogate, so a lone
				// surrogate at the start or end is still reported as invalid.
				var nextChar = c + 1 >= orig.Length ? '\0' : orig[new CharIndex(c + 1)].CharValue;
				var prevChar = c - 1 < 0 ? '\0' : orig[new CharIndex(c - 1)].CharValue;

				if (ch.IsInlineTag)
				{
					sb.AppendInlineTag(itags[tagcount], ch.Flags, null);
					tagcount++;
				}
				else if (ch.IsStructuralTag || !isInvalidXMLCharacter(ch.CharValue) && !isInvalidHighSurrogateCharacter(ch.CharValue, nextChar) && !isInvalidLowSurrogateCharacter(prevChar, ch.CharValue))
				{
					sb.AppendFormattedChar(ch);
				}
				else
				{
					if (itags == null)
						itags = new List<InlineTag>();

					// The character code is stored in decimal after '#', so U+0001 becomes val
					// "#1" and the character itself is never written.
					InlineTag tag = new InlineTag(InlineTagTypes.Empty, "mq:ch", new AttrValPair("val", "#" + (int)ch.CharValue), new AttrValPair("invalidxmlchar", "true"));
					sb.AppendInlineTag(tag);
					// A list is created through the ref parameter when the caller passed null, so
					// the caller receives it back.
					itags.Insert(tagcount, tag);
					tagcount++;
				}
			}

			return sb.ToSegment().FinalText;
		}

		/// <summary>
		/// Uses the same tests as the replacement loop so that both agree on which text needs
		/// rewriting; markers are skipped because they are tags, not characters.
		/// </summary>
		private static bool containsInvalidXMLCharacter(SegmentText segmentText)
		{
			for (int i = 0; i < segmentText.Length; i++)
			{
				var fc = segmentText[new CharIndex(i)];
				var nextChar = i + 1 == segmentText.Length ? '\0' : segmentText[new CharIndex(i + 1)].CharValue;
				var prevChar = i == 0 ? '\0' : segmentText[new CharIndex(i - 1)].CharValue;

				if (fc.IsMarker) continue;

				// As in the replacement loop, the low-surrogate check gets the previous and current
				// character.
				if (isInvalidXMLCharacter(fc.CharValue) || isInvalidHighSurrogateCharacter(fc.CharValue, nextChar) || isInvalidLowSurrogateCharacter(prevChar, fc.CharValue))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true for a high surrogate not followed by a low surrogate; any other first
		/// character gives false.
		/// </summary>
		private static bool isInvalidHighSurrogateCharacter(char firstChar, char secondChar)
		{
			if (char.IsHighSurrogate(firstChar))
			{
				if (!char.IsLowSurrogate(secondChar))
					return true;

				if (!char.IsSurrogatePair(firstChar, secondChar))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Mirror of the high-surrogate test: a low surrogate is invalid unless a high surrogate
		/// comes just before it.
		/// </summary>
		private static bool isInvalidLowSurrogateCharacter(char firstChar, char secondChar)
		{
			if (char.IsLowSurrogate(secondChar))
			{
				if (!char.IsHighSurrogate(firstChar))
					return true;

				if (!char.IsSurrogatePair(firstChar, secondChar))
					return true;
			}

			return false;
		}

		private static bool isInvalidXMLCharacter(char ch)
		{
			// Flags C0 control characters other than tab, line feed and carriage return; for
			// example 0x0B returns true and 0x0A returns false.
			return (ch < 0x20) && (ch != 9) && (ch != 10) && (ch != 13);
		}

		/// <summary>
		/// Builds the source text of an inline tag already entity-escaped, because the caller
		/// writes it with WriteRaw. Attribute values are escaped and then have '&amp;' escaped once
		/// more: "a&amp;b" becomes "a&amp;amp;amp;b" in the raw output, which a reader sees as
		/// "a&amp;amp;b", the escaped value inside the tag text. Values of separately translatable
		/// attributes are written as '@' plus the row guid, followed by the value only when
		/// self-contained.
		/// </summary>
		protected static void writeTagText(StringBuilder sb, InlineTag it)
		{
			var sbhelper = new StringBuilder();
			sb.Append("&lt;");
			if (it.TagType == InlineTagTypes.Close) sb.Append("/");
			sb.Append(it.Name);
			var avenum = it.Attributes.GetEnumerator();
			while (avenum.MoveNext())
			{
				var ave = avenum.Current;
				sb.Append(" ");
				sb.Append(ave.Name);
				sb.Append("=&quot;");
				// The helper builder is cleared for each attribute so values do not carry over
				// from one to the next.
				sbhelper.Length = 0;
				if (!ave.IsSeparateRowTranslatable)
				{
					sbhelper.Insert(0, ave.ValueString);
				}
				else
				{
					sbhelper.Insert(0, ("@" + ave.ValueRowGuid + (ave.IsSelfContainedTranslatable ? ave.ValueString : "")));
				}

				sbhelper.Replace("&", "&amp;");
				sbhelper.Replace("<", "&lt;");
				sbhelper.Replace(">", "&gt;");
				sbhelper.Replace("\"", "&quot;");
				sbhelper.Replace("'", "&apos;");
				sbhelper.Replace("&", "&amp;"); // for some reason we need two of these...
				sb.Append(sbhelper);
				sb.Append("&quot;");
			}
			if (it.TagType == InlineTagTypes.Empty) sb.Append(" /");
			sb.Append("&gt;");
		}

		/// <summary>
		/// Opens a format only when of is set: gets an id for the format name with an "o" suffix,
		/// writes a bpt carrying the name as ctype, and stores the id in fid so the matching ept
		/// can reuse it.
		/// </summary>
		private static void OpenFormatting(ref bool f, bool of, string fname, ref int fid, XmlTextWriter xliff, XliffExportIdHolder idHolder)
		{
			if (of)
			{
				xliff.WriteStartElement("bpt");
				fid = idHolder.GetIdForFormatting(fname + "o");
				xliff.WriteAttributeString("id", fid.ToString());
				xliff.WriteAttributeString("ctype", fname);
				xliff.WriteString("{}");
				xliff.WriteFullEndElement();
				f = true;
			}
		}

		/// <summary>
		/// Closes a format only when cf is set; the id stored by OpenFormatting must be positive,
		/// otherwise it throws, and afterwards the flag and id are reset so the next open gets a
		/// fresh id.
		/// </summary>
		private static void CloseFormatting(ref bool f, bool cf, ref int fid, XmlTextWriter xliff)
		{
			if (cf)
			{
				if (fid <= 0) throw new Exception("There should be an id for the forma taht is closed");
				CloseFormattingWithId(fid, xliff);
				f = false;
				fid = 0;
			}
		}

		private static void CloseFormattingWithId(int id, XmlTextWriter xliff)
		{
			xliff.WriteStartElement("ept");
			xliff.WriteAttributeString("id", id.ToString());
			xliff.WriteString("{}");
			xliff.WriteFullEndElement();
		}

		/// <summary>
		/// Compares the five current format flags with those of the next character and reports, per
		/// format, whether it must be closed and whether it must be opened.
		/// </summary>
		private static void ExamineFormatChange(bool b, bool i, bool u, bool sub, bool sup, FormattedChar fc,
												out bool cb, out bool ob, out bool ci, out bool oi, out bool cu, out bool ou,
												out bool csub, out bool osub,
												out bool csup, out bool osup)
		{
			ExamineFormatChange(b, fc.IsFmtBold, out cb, out ob);
			ExamineFormatChange(i, fc.IsFmtItalic, out ci, out oi);
			ExamineFormatChange(u, fc.IsFmtUnderline, out cu, out ou);
			ExamineFormatChange(sub, fc.IsFmtSub, out csub, out osub);
			ExamineFormatChange(sup, fc.IsFmtSuper, out csup, out osup);
		}

		private static void ExamineFormatChange(bool f, bool nf, out bool cf, out bool of)
		{
			// On for the previous character and off now means close; off before and on now means
			// open; an unchanged flag gives neither.
			cf = f && !nf;
			of = !f & nf;
		}

		/// <summary>
		/// Writes one run of text, carrying state across runs of the same segment.
		/// </summary>
		private static void writeToXliff(SegmentText segmentText, XliffWriterState state, XmlTextWriter xliff, List<InlineTag> itags = null)
		{
			// Invalid characters are replaced first, inserting mq:ch tags into itags from
			// ITagStartId on, so the tag list read next already includes them.
			segmentText = ChangeInvalidCharacters2MqCh(segmentText, ref itags, state.ITagStartId);
			// Take only the sublist of remaining tags that apply for us.
			var currentSegmentTags = itags == null ? null : itags.Skip(state.ITagStartId).ToList();
			// Reference ids start one past the last one used, and the holder is then raised to the
			// highest id given out, so later runs and segments do not reuse a rid.
			var tagPairInfo = new TagPairingInformationProvider(itags, state.IdHolder.lastUsedReferenceId + 1);
			state.IdHolder.lastUsedReferenceId = Math.Max(state.IdHolder.lastUsedReferenceId, tagPairInfo.MaxRId);

			var segenum = segmentText.GetEnumerator();

			bool isInRange = state.Ranges != null && state.Ranges.Length > 0;

			while (segenum.MoveNext())
			{
				if (isInRange)
				{
					// End markers are written before start markers at the same position, so a
					// range that ends where the next one starts is closed before the next opens.
					var openRanges = state.Ranges.Where(p => p.Range.Start == state.CharCount).ToList();
					foreach (var range in state.Ranges.Where(p => p.Range.End == state.CharCount).ToList())
					{
						WriteRangeMarker(xliff, range, false);
					}
					foreach (var range in openRanges)
					{
						WriteRangeMarker(xliff, range, true);
					}
				}

				++state.CharCount;

				bool cb, ob, ci, oi, cu, ou, csub, osub, csup, osup;
				// All closes are written before any opens so each ept follows its own bpt and
				// precedes the new bpt.
				ExamineFormatChange(state.IsBold, state.IsItalic, state.IsUnderline, state.IsSub, state.IsSup, segenum.Current, out cb, out ob, out ci, out oi, out cu, out ou, out csub, out osub, out csup, out osup);

				CloseFormatting(ref state.IsBold, cb, ref state.BoldId, xliff);
				CloseFormatting(ref state.IsItalic, ci, ref state.ItalicId, xliff);
				CloseFormatting(ref state.IsUnderline, cu, ref state.UnderlineId, xliff);
				CloseFormatting(ref state.IsSub, csub, ref state.SubId, xliff);
				CloseFormatting(ref state.IsSup, csup, ref state.SupId, xliff);

				OpenFormatting(ref state.IsBold, ob, "bold", ref state.BoldId, xliff, state.IdHolder);
				OpenFormatting(ref state.IsItalic, oi, "italic", ref state.ItalicId, xliff, state.IdHolder);
				OpenFormatting(ref state.IsUnderline, ou, "underlined", ref state.UnderlineId, xliff, state.IdHolder);
				OpenFormatting(ref state.IsSub, osub, "x-sub", ref state.SubId, xliff, state.IdHolder);
				OpenFormatting(ref state.IsSup, osup, "x-sup", ref state.SupId, xliff, state.IdHolder);

				if (!segenum.Current.IsMarker || ((!segenum.Current.IsInlineTag) && (!segenum.Current.IsStructuralTag)))
				{
					// A high surrogate and the following character are written together as one
					// string; the replacement step has already turned lone high surrogates into
					// mq:ch tags, and a bad pair here throws.
					if (Char.IsHighSurrogate(segenum.Current.CharValue))
					{
						var fc1 = segenum.Current.CharValue;
						segenum.MoveNext();
						var s = fc1.ToString() + segenum.Current.CharValue.ToString();
						if (!Char.IsSurrogatePair(fc1, s[1]))
							throw new Exception("Something is wrong with surrogate characters");

						xliff.WriteString(s);
					}
					else
						xliff.WriteString(segenum.Current.CharValue.ToString());
				}
				else if (segenum.Current.IsInlineTag)
				{
					var inlineTag = currentSegmentTags[0];
					currentSegmentTags.RemoveAt(0);
					state.ITagStartId++;
					int? rId = null;
					var id = state.IdHolder.GetIdForITag(inlineTag);
					string tagType = "";
					// Empty tags and tags without a partner become ph; paired open and close tags
					// become bpt and ept with the shared rid.
					if (inlineTag.TagType == InlineTagTypes.Empty)
					{
						tagType = "ph";
					}
					else if (tagPairInfo.TagIsPaired(inlineTag))
					{
						tagType = inlineTag.TagType == InlineTagTypes.Open ? "bpt" : "ept";
						rId = tagPairInfo.GetRidForTag(inlineTag);
					}
					else
					{
						tagType = "ph";
					}

					xliff.WriteStartElement(tagType);
					xliff.WriteAttributeString("id", id.ToString());
					if (rId != null)
					{
						xliff.WriteAttributeString("rid", rId.Value.ToString());
					}
					var sb = new StringBuilder();
					writeTagText(sb, inlineTag);
					xliff.WriteRaw(sb.ToString());

					xliff.WriteFullEndElement();
				}
				else if (segenum.Current.IsStructuralTag)
				{
					// The count is raised before use, so the first structural tag in the segment
					// asks the holder for the id of number 1.
					state.StructuralTagCount++;
					xliff.WriteStartElement("x");
					xliff.WriteStartAttribute("id");
					xliff.WriteValue(state.IdHolder.GetIdForSTag(state.StructuralTagCount));
					xliff.WriteEndAttribute();
					xliff.WriteEndElement();
				}
				else
					throw new Exception();
			}
		}

		/// <summary>
		/// Closes every format still open, then writes end markers for ranges ending at the final
		/// CharCount; the main loop checks only before each character, so for a 5-character text a
		/// range ending at 5 is closed only here.
		/// </summary>
		private static void writeClosingsToXliff(XmlTextWriter xliff, XliffWriterState state)
		{
			bool isInRange = state.Ranges != null && state.Ranges.Length > 0;
			CloseFormatting(ref state.IsBold, state.IsBold, ref state.BoldId, xliff);
			CloseFormatting(ref state.IsItalic, state.IsItalic, ref state.ItalicId, xliff);
			CloseFormatting(ref state.IsUnderline, state.IsUnderline, ref state.UnderlineId, xliff);
			CloseFormatting(ref state.IsSub, state.IsSub, ref state.SubId, xliff);
			CloseFormatting(ref state.IsSup, state.IsSup, ref state.SupId, xliff);
			if (isInRange)
			{
				foreach (var range in state.Ranges.Where(p => p.Range.End == state.CharCount).ToList())
				{
					WriteRangeMarker(xliff, range, false);
				}
			}
		}

		/// <summary>
		/// Opens an mrk for a tracked change but leaves it open; the caller writes the content and
		/// the end element.
		/// </summary>
		private static void writeChangeTrackedMarkerOpen(XmlTextWriter xliff, ChangeTrackRange changeTrackedRange, bool isDeletion)
		{
			xliff.WriteStartElement("mrk");
			xliff.WriteAttributeString("mtype", "x-mq-tc");// tc = track changes
			xliff.WriteAttributeString("mq:tctype", isDeletion ? "del" : "ins");
			xliff.WriteAttributeString("mq:tcuser", changeTrackedRange.Author);
			xliff.WriteStartAttribute("mq:tctime");
			xliff.WriteValue(changeTrackedRange.TimeStamp.AsUtcDateTime());
			xliff.WriteEndAttribute();
		}

		private static void writeChangeTrackedToXliff(SegmentText segmentText, XliffWriterState state, ChangeTrackRange changeTrackedRange, bool isDeletion, XmlTextWriter xliff, List<InlineTag> itags)
		{
			writeChangeTrackedMarkerOpen(xliff, changeTrackedRange, isDeletion);
			writeToXliff(segmentText, state, xliff, itags);
			xliff.WriteFullEndElement();
		}

		protected void WriteReferenceDocumentHeader(XmlTextWriter xliff, TagDefinition tagdef, ExternalPreviewInfo externalPreviewInfo, List<string> keyWords, bool includeSkeleton, string version, bool isStructural = false, string description = null)
		{
			xliff.WriteStartElement("header");

			// Newline whitespace is added between elements so the header is written one element
			// per line.
			xliff.WriteWhitespace(Environment.NewLine);
			// When requested, the header refers to an external skeleton.xml file inside an skl
			// element.
			if (includeSkeleton)
			{
				xliff.WriteStartElement("skl");

				xliff.WriteWhitespace(Environment.NewLine);
				xliff.WriteStartElement("external-file");
				xliff.WriteAttributeString("href", "skeleton.xml");
				xliff.WriteEndElement();

				xliff.WriteWhitespace(Environment.NewLine);
				xliff.WriteFullEndElement();

				xliff.WriteWhitespace(Environment.NewLine);
			}

			xliff.WriteStartElement("tool");
			xliff.WriteAttributeString("tool-id", "MQ");
			xliff.WriteAttributeString("tool-name", "RentaZo");
			xliff.WriteAttributeString("tool-version", version);
			xliff.WriteAttributeString("tool-company", "Bridarix");
			xliff.WriteEndElement();
			xliff.WriteWhitespace(Environment.NewLine);

			xliff.WriteStartElement("mq:keywords");
			foreach (string s in keyWords)
			{
				xliff.WriteWhitespace(Environment.NewLine);
				xliff.WriteStartElement("mq:keyword");
				xliff.WriteAttributeString("xml:space", "preserve");
				xliff.WriteString(s);
				xliff.WriteFullEndElement();
			}

			xliff.WriteFullEndElement();
			xliff.WriteWhitespace(Environment.NewLine);

			// The description element is written even when the description is null, then as an
			// empty element.
			xliff.WriteStartElement("mq:description");
			if (description != null)
				xliff.WriteString(description);
			xliff.WriteEndElement();
			xliff.WriteWhitespace(Environment.NewLine);

			if (tagdef != null)
			{
				WriteToXliff(tagdef, xliff);
				xliff.WriteWhitespace(Environment.NewLine);
			}

			// Writes nothing when there is no preview information to save.
			SaveExternalPreviewInfo(xliff, externalPreviewInfo);

			// The structural flag is written only when true, so a missing element means false.
			if (isStructural)
			{
				xliff.WriteStartElement("mq:isstructural");
				xliff.WriteStartAttribute("mq:isstructural");
				xliff.WriteValue(isStructural);
				xliff.WriteEndAttribute();
				xliff.WriteEndElement();
				xliff.WriteWhitespace(Environment.NewLine);
			}

			xliff.WriteFullEndElement();
		}

		protected void SaveExternalPreviewInfo(XmlTextWriter xliff, ExternalPreviewInfo externalPreviewInfo)
		{
			// Skips output when the info is null, or when it has no document data and also reports
			// itself empty.
			if (externalPreviewInfo == null || !externalPreviewInfo.HasAnyDocumentData && externalPreviewInfo.IsEmpty)
				return;
			xliff.WriteStartElement("mq:externalpreviewinfo");
			savePreviewDocumentData(xliff, externalPreviewInfo.DocumentData);
			savePreviewIds(xliff, externalPreviewInfo.PreviewIdsByStructuralLabels);
			xliff.WriteFullEndElement();
			xliff.WriteWhitespace(Environment.NewLine);
		}

		/// <summary>
		/// Writes one mq:previewdocumentdataitem per dictionary entry, with the key and value as
		/// attributes; a null or empty dictionary writes nothing.
		/// </summary>
		private static void savePreviewDocumentData(XmlTextWriter xliff, IDictionary<string, string> previewDocumentData)
		{
			if (previewDocumentData == null || !previewDocumentData.Any())
				return;
			xliff.WriteWhitespace(Environment.NewLine);
			xliff.WriteStartElement("mq:previewdocumentdata");
			xliff.WriteWhitespace(Environment.NewLine);
			foreach (var kvp in previewDocumentData)
			{
				xliff.WriteStartElement("mq:previewdocumentdataitem");
				xliff.WriteAttributeString("mq:previewdocumentdataitemkey", kvp.Key);
				xliff.WriteAttributeString("mq:previewdocumentdataitemvalue", kvp.Value);
				xliff.WriteEndElement();
				xliff.WriteWhitespace(Environment.NewLine);
			}
			xliff.WriteFullEndElement();
		}

		/// <summary>
		/// Writes one mq:previewidbylabel per entry, with the integer label converted to text; a
		/// null or empty dictionary writes nothing.
		/// </summary>
		private static void savePreviewIds(XmlTextWriter xliff, IDictionary<int, string> previewIdsByLabels)
		{
			if (previewIdsByLabels == null || !previewIdsByLabels.Any())
				return;
			xliff.WriteWhitespace(Environment.NewLine);
			xliff.WriteStartElement("mq:previewidsbylabels");
			xliff.WriteWhitespace(Environment.NewLine);
			foreach (var kvp in previewIdsByLabels)
			{
				xliff.WriteStartElement("mq:previewidbylabel");
				xliff.WriteAttributeString("mq:label", kvp.Key.ToString());
				xliff.WriteAttributeString("mq:previewid", kvp.Value);
				xliff.WriteEndElement();
				xliff.WriteWhitespace(Environment.NewLine);
			}
			xliff.WriteFullEndElement();
			xliff.WriteWhitespace(Environment.NewLine);
		}
	}
}
