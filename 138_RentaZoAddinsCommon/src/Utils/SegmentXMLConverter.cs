/*
 * Converts between a Segment and an XML-like string, in both directions. Writing walks the segment
 * one character at a time and keeps a stack of open formatting elements (b, i, u, sup, sub) so
 * that they nest properly. Inline tags become inline_tag elements carrying their index in the tag
 * array, structural tags become empty elements, and the characters <, > and & are escaped. Reading
 * scans the string for '<', flushes pending text with the current formatting flags, identifies
 * each tag and rebuilds the segment through SegmentBuilder, looking inline tags up by id in the
 * given list. Closing inline_tag elements carry no id, so reading matches them through
 * DoInlineTagPairing and the static tagStack, which each read clears first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.Addins.Common.DataStructures;
using Bridarix.Utils;

namespace RentaZo.Addins.Common.Utils
{
	public static class SegmentXMLConverter
	{	

		#region Enforced XML Tag names.
		/// <summary>
		/// Formatting element names. The writer emits them as &lt;b&gt;, &lt;/b&gt; and so on, and
		/// the reader compares parsed tag names against them.
		/// </summary>
		private const string BoldTagName = "b";
		private const string ItalicTagName = "i";
		private const string UnderlineTagName = "u";
		private const string SupTagName = "sup";
		private const string SubTagName = "sub";
		private const string InlineTagName = "inline_tag";
		/// <summary>
		/// Keeps the trailing slash because the reader takes the tag name from the text between the
		/// brackets, so "&lt;structural_tag/&gt;" parses to the name "structural_tag/". The writer
		/// only ever emits this self-closing form.
		/// </summary>
		private const string StructuralTagName = "structural_tag/";
		private const string SpecCharTagName = "spec_char";
		#endregion

		/// <summary>
		/// Accepts tag text of at least one character with no double quote, so "&lt;&gt;" is never
		/// treated as a tag.
		/// </summary>
		private static Regex tagWithoutAttribute = new Regex(@"^([^""]+)$");
		/// <summary>
		/// Accepts tag text with name="value" pairs whose quotes are both present. Together with
		/// the pattern above, this lets the reader skip a '&gt;' that sits inside a quoted value.
		/// </summary>
		private static Regex tagWithAttribute = new Regex(@"(([^""]*)=(\s)*""([^""]*)""([^""]*))+(\s)*/?");
		/// <summary>
		/// Tested against the attribute text after the tag name, such as id="3"/ for a self-closing
		/// inline tag.
		/// </summary>
		private static Regex mqitagAttribute = new Regex(@"^(id=(\s)*"")");
		private static Regex specCharTagAttribute = new Regex(@"^(val=(\s)*"")");

		/// <summary>
		/// Keyed by the literal character. Each entry gives the form written out and all forms
		/// (entity, literal, hex and decimal reference) that are turned back into the character
		/// when reading.
		/// </summary>
		private static readonly Dictionary<char, SpecCharMap> SpecCharMapping = new Dictionary<char, SpecCharMap>{
			{ '<', new SpecCharMap("&lt;", new List<string>{"&lt;", "<", "&#x3C;", "&#60;"})}, // 3C => 60
			{ '>', new SpecCharMap("&gt;", new List<string>{"&gt;", ">", "&#x3E;", "&#62;"})}, // 3E => 62
			{ '&', new SpecCharMap("&amp;", new List<string>{"&amp;", "&", "&#x26;", "&#38;"})} // 26 => 38
		};

		/// <summary>
		/// Shared across calls and rebuilt by GetClosingTag. It holds the inline tags whose opening
		/// element has been read but not yet matched by a closing one.
		/// </summary>
		private static Stack<NumberedInlineTag> tagStack = new Stack<NumberedInlineTag>();

		/// <summary>
		/// If the given tag is like "&lt;XXX&gt;" or "&lt;XXX attribute="value"&lt;/XXX"&gt; it returns true.
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		private static bool isAValidTag(string tag)
		{
			// Receives the text between '<' and '>', without the brackets.
			return tagWithAttribute.IsMatch(tag) || tagWithoutAttribute.IsMatch(tag);
		}

		/// <summary>
		/// Serializes the given segment into an XML code.
		/// </summary>
		/// <param name="segment">Segment to serialize.</param>
		/// <param name="includeTags">If TRUE the tags will be included into the XML otherwise they will be replaced by spaces.</param>
		/// <param name="includeFormatting">If TRUE the segment's format infomration will be included into the XML</param>
		/// <returns>The serialized XML segment.</returns>
		/// <param name="closeWhitespaceElements">003 passes true; this converter writes no whitespace elements and closes every element it opens, so the value changes nothing here.</param>
		public static string ConvertSegment2Xml(Segment segment, bool includeTags, bool includeFormatting = false, bool closeWhitespaceElements = true)
        {
			// Passes false for pairless conversion, so unmatched open or close inline tags are
			// written as they are.
			return ConvertSegment2XmlAndPairlessTagsConverter(segment, includeTags, includeFormatting, false);
        }

		/// <summary>
		/// Converts a segment into an XML code with an possibility to convert pairless inline tags to open,close.
		/// </summary>
		/// <param name="segment"></param>
		/// <param name="includeTags"></param>
		/// <param name="includeFormatting"></param>
		/// <param name="convertPairlessTagsAsOpenClose"></param>
		/// <returns></returns>
		public static string ConvertSegment2XmlAndPairlessTagsConverter(Segment segment, bool includeTags, bool includeFormatting, bool convertPairlessTagsAsOpenClose)
        {
			StringBuilder sb = new StringBuilder();
			// Counts the inline-tag characters met so far. The n-th such character is taken to be
			// inlineTags[n], and n is also the id written out.
			int currentInlineTagIndex = 0;

			Stack<string> activeFormattings = new Stack<string>(5);
			List<string> formattingsToBeRestored = new List<string>(4);
			// With conversion on, open or close tags that have no partner are written as
			// self-closing elements.
			var inlineTags = convertPairlessTagsAsOpenClose ? ConvertPairlessTasToOpenclose(segment.ITags) : segment.ITags;
			// After this step, formatting is written when either flag is true.
			if (!includeFormatting)
			{
				// We have to include the items into the XML in order to include the formatting, so we info here.
				includeFormatting = includeTags;
			}

			for (int index = 0; index < segment.Length; index++)
			{
				var currentChar = segment[index];
				formattingsToBeRestored.Clear();

				// A character that is an inline tag counts as unformatted. All formatting is
				// therefore closed before each inline tag and reopened at the next formatted
				// character.
				handleFormattingClosing(includeFormatting, sb, BoldTagName, !currentChar.IsInlineTag && currentChar.IsFmtBold, activeFormattings, formattingsToBeRestored);
				handleFormattingClosing(includeFormatting, sb, ItalicTagName, !currentChar.IsInlineTag && currentChar.IsFmtItalic, activeFormattings, formattingsToBeRestored);
				handleFormattingClosing(includeFormatting, sb, UnderlineTagName, !currentChar.IsInlineTag && currentChar.IsFmtUnderline, activeFormattings, formattingsToBeRestored);
				handleFormattingClosing(includeFormatting, sb, SupTagName, !currentChar.IsInlineTag && currentChar.IsFmtSuper, activeFormattings, formattingsToBeRestored);
				handleFormattingClosing(includeFormatting, sb, SubTagName, !currentChar.IsInlineTag && currentChar.IsFmtSub, activeFormattings, formattingsToBeRestored);

				// Reopens, in their old order, the elements that were closed only to reach an
				// inner one. With b, i and u open and a character that is italic and underlined
				// but not bold, the output is </u></i></b><i><u>.
				for (int formatIndex = formattingsToBeRestored.Count - 1; formatIndex>=0; formatIndex--)
				{
					var format = formattingsToBeRestored[formatIndex];
					activeFormattings.Push(format);
					sb.Append("<" + format + ">");
				}

				// Opens each format only if it is not already active, so a run of bold characters
				// shares one <b>. The call order fixes the nesting when several formats start
				// together.
				handleFormattingOpening(includeFormatting, sb, BoldTagName, !currentChar.IsInlineTag && currentChar.IsFmtBold, activeFormattings);
				handleFormattingOpening(includeFormatting, sb, ItalicTagName, !currentChar.IsInlineTag && currentChar.IsFmtItalic, activeFormattings);
				handleFormattingOpening(includeFormatting, sb, UnderlineTagName, !currentChar.IsInlineTag && currentChar.IsFmtUnderline, activeFormattings);
				handleFormattingOpening(includeFormatting, sb, SupTagName, !currentChar.IsInlineTag && currentChar.IsFmtSuper, activeFormattings);
				handleFormattingOpening(includeFormatting, sb, SubTagName, !currentChar.IsInlineTag && currentChar.IsFmtSub, activeFormattings);

				if (currentChar.IsInlineTag)
				{
					// The segment must not hold more inline-tag characters than the tag array has
					// entries, or this indexing throws.
					switch (inlineTags[currentInlineTagIndex].TagType)
					{
						case InlineTagTypes.Open:
							// With includeTags false, every tag becomes a single space, so the
							// text keeps one character per segment position.
							sb.Append(includeTags ? string.Format("<{0} id=\"{1}\">", InlineTagName, currentInlineTagIndex) : " ");
							break;

						case InlineTagTypes.Close:
							// No id is written here. Reading finds the matching tag by pairing
							// instead.
							sb.Append(includeTags ? "</inline_tag>" : " ");
							break;

						case InlineTagTypes.Empty:
							sb.Append(includeTags ? string.Format("<{0} id=\"{1}\"/>", InlineTagName, currentInlineTagIndex) : " ");
							break;
						default:
							throw new Exception("Unknown inlinetag type has been found.");
					}
					currentInlineTagIndex++;
				}
				else if (currentChar.IsStructuralTag)
				{
					sb.Append(includeTags ? "<structural_tag/>" : " ");
				}
				else if (SpecCharMapping.ContainsKey(currentChar.CharValue))
				{
					// For example, '<' becomes <spec_char val="&lt;"/> with tags, or plain &lt;
					// without them.
					if (includeTags)
					{
						sb.Append("<spec_char val=\"" + SpecCharMapping[currentChar.CharValue].PrimaryRepresentation + "\"/>");
					}
					else
					{
						sb.Append(SpecCharMapping[currentChar.CharValue].PrimaryRepresentation);
					}
				}
				else
				{
					sb.Append(currentChar.CharValue.ToString());
				}
			}

			// All opened formatting must be closed.
			handleFormattingClosing(includeFormatting, sb, BoldTagName, false, activeFormattings, formattingsToBeRestored);
			// Passing false closes every element still open. The restore list is filled along the
			// way but is not used again.
			handleFormattingClosing(includeFormatting, sb, ItalicTagName, false, activeFormattings, formattingsToBeRestored);
			handleFormattingClosing(includeFormatting, sb, UnderlineTagName, false, activeFormattings, formattingsToBeRestored);
			handleFormattingClosing(includeFormatting, sb, SupTagName, false, activeFormattings, formattingsToBeRestored);
			handleFormattingClosing(includeFormatting, sb, SubTagName, false, activeFormattings, formattingsToBeRestored);
			return sb.ToString();
		}

		/// <summary>
		/// Returns a new array of the same length. Self-closing and paired tags are kept, and open
		/// or close tags without a partner become self-closing tags with the same name and
		/// attributes, so [Open a, Close b] turns into two self-closing tags.
		/// </summary>
		private static InlineTag[] ConvertPairlessTasToOpenclose(InlineTag[] ITags)
		{
			var processedTags = new InlineTag[ITags.Length];
			var tags = DoInlineTagPairing(ITags);
			for (var index = 0; index < ITags.Length; index++)
            {
				var tag = tags[index];
				if (tag.Status == NumberedInlineTag.PairStatus.Empty || tag.Status == NumberedInlineTag.PairStatus.HasPair)
                {
					processedTags[index] = tag.InlineTag;
				} else
                {
					processedTags[index] = new InlineTag(InlineTagTypes.Empty, tag.InlineTag.Name, tag.InlineTag.Attributes.ToArray());
				}
            }
			return processedTags;
		}

		/// <summary>
		/// Wraps each tag with its index, marks self-closing ones as Empty and pairs each close tag
		/// with an open one as it is met. Unmatched tags keep HasNoPair. Keys are indexes into the
		/// input array.
		/// </summary>
		private static Dictionary<int, NumberedInlineTag> DoInlineTagPairing(InlineTag[] ITags)
		{
			var numberedOpenTagStack = new List<NumberedInlineTag>();
			var tagsKeyedByOrderNumber = new Dictionary<int, NumberedInlineTag>();

			for (var i = 0; i < ITags.Length; i++)
			{
				var numberedInlineTag = new NumberedInlineTag(i, ITags[i], NumberedInlineTag.PairStatus.HasNoPair);
				switch (numberedInlineTag.InlineTag.TagType)
				{
					case InlineTagTypes.Open:
						tagsKeyedByOrderNumber.Add(i, numberedInlineTag);
						// The list works as a stack of open tags not yet paired. Paired entries
						// are removed in FindPairForCloseTag.
						numberedOpenTagStack.Add(numberedInlineTag);
						break;
					case InlineTagTypes.Close:
						tagsKeyedByOrderNumber.Add(i, numberedInlineTag);
						FindPairForCloseTag(numberedInlineTag, tagsKeyedByOrderNumber, numberedOpenTagStack);
						break;
					case InlineTagTypes.Empty:
						numberedInlineTag.Status = NumberedInlineTag.PairStatus.Empty;
						tagsKeyedByOrderNumber.Add(i, numberedInlineTag);
						break;
					default:
						throw new Exception("Unknown inlinetag type has been found.");
				}
			}
			return tagsKeyedByOrderNumber;
		}

		/// <summary>
		/// Searches the open-tag list backwards from the newest entry for the first one with the
		/// same Name, so opens in between stay open. For Open a(0), Open b(1), Close a(2), tags 0
		/// and 2 are paired and b remains. With no match, or an empty list, nothing changes.
		/// </summary>
		private static void FindPairForCloseTag(NumberedInlineTag closeTag, Dictionary<int, NumberedInlineTag> tagsKeyedByOrderNumber, List<NumberedInlineTag> numberedOpenTagStack)
		{
			if (!numberedOpenTagStack.Any())
			{
				return;
			}

			int stackItemIndex = numberedOpenTagStack.Count - 1;
			NumberedInlineTag openTag = numberedOpenTagStack[stackItemIndex];

			// The loop stops on reaching index 0 without comparing it, so the check below covers
			// that last entry.
			for (  ; 
				stackItemIndex > 0 && openTag.InlineTag.Name != closeTag.InlineTag.Name; 
				stackItemIndex--, openTag = numberedOpenTagStack[stackItemIndex])
			{ };

			if (openTag.InlineTag.Name == closeTag.InlineTag.Name)
			{
				numberedOpenTagStack.Remove(openTag);
				// Both sides get HasPair and a reference to each other, which
				// ConvertPairlessTasToOpenclose and GetClosingTag rely on.
				tagsKeyedByOrderNumber[openTag.OrderNumber].Status = NumberedInlineTag.PairStatus.HasPair;
				tagsKeyedByOrderNumber[openTag.OrderNumber].TagPair = closeTag;
				tagsKeyedByOrderNumber[closeTag.OrderNumber].Status = NumberedInlineTag.PairStatus.HasPair;
				tagsKeyedByOrderNumber[closeTag.OrderNumber].TagPair = openTag;
			}
		}

		/// <summary>
		/// The ids in inline_tag elements are read as indexes into tags, so the list must be in the
		/// order the writer used.
		/// </summary>
		public static Segment ConvertXML2Segment(string xml, IList<InlineTag> tags)
        {
			var tagsKeyedByOrderNumber = DoInlineTagPairing(tags.ToArray());
			// Drops whatever a previous call left on the shared stack.
			tagStack.Clear();
			SegmentBuilder builder = new SegmentBuilder();
			StringBuilder currentText = new StringBuilder();
			// Formatting is tracked as plain flags, so one </b> ends bold however many <b> came
			// before it.
			bool formatted = false, itformatted = false, undformatted = false, suptagformatted = false, subtagformatted = false;

			for (int i = 0; i < xml.Length; i++)
			{
				char aktchar = xml[i];
				switch (aktchar)
				{
					// The tag in the xml can contain '<' pairless.
					case '<':
						{
							// Flushes the text gathered since the last tag, with the formatting
							// that was in force before this tag.
							builder.AppendString(DecodeEscapedCharacters(currentText.ToString()), formatted, itformatted, undformatted, suptagformatted, subtagformatted);
							currentText.Clear();

							// As the '>' can be used in attributes, we try to find it after each occurance, we are trying to find a tag
							int stepper = i + 1;
							int nexttag = xml.IndexOf('>', stepper);
							// Widens the candidate to the next '>' until the text between the
							// brackets is a valid tag. For <spec_char val=">"/>, the first '>'
							// gives spec_char val=" with an unmatched quote, so the search moves
							// on to the '>' after the slash.
							while (nexttag != -1 && !isAValidTag(xml.Substring(i + 1, nexttag - stepper)))
							{
								nexttag = xml.IndexOf('>', nexttag + 1);
							}

							// When no '>' closes a valid tag, the '<' is kept as text and scanning
							// resumes with the next character.
							if (nexttag == -1)
							{
								// everything is text.
								currentText.Append(aktchar);
							}
							else
							{
								string parsetag = xml.Substring(i + 1, nexttag - stepper);
								// A valid tag is never empty, so index 0 exists.
								bool opentag = parsetag[0] != '/';
								if (!opentag)
								{
									parsetag = parsetag.Substring(1);
								}

								// For example, inline_tag id="3"/ splits into the name inline_tag
								// and the attribute text id="3"/.
								string[] dividedTag = parsetag.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
								string tagname = dividedTag[0];
								List<string> lst = new List<string>(dividedTag);
								lst.Remove(tagname);
								string attributes = string.Join(" ", lst);
								// 2 marks a self-closing tag and 1 any other.
								int tagtype = parsetag[parsetag.Length - 1] == '/' ? 2 : 1;

								switch (tagname)
								{
									case BoldTagName:
										formatted = opentag;
										break;

									case ItalicTagName:
										itformatted = opentag;
										break;

									case UnderlineTagName:
										undformatted = opentag;
										break;

									case SupTagName:
										suptagformatted = opentag;
										break;

									case SubTagName:
										subtagformatted = opentag;
										break;

									case InlineTagName:
										if (opentag)
										{
											if (mqitagAttribute.IsMatch(attributes))
											{
												// Takes the text between the first two quotes and
												// keeps only its digits, so id="3"/ gives 3.
												int index = int.Parse(new string(attributes.Split(new char[] { '"' })[1].Where(c => char.IsNumber(c)).ToArray()));
												builder.AppendInlineTag(tags[index]);
												tagsKeyedByOrderNumber[index].AlreadyInserted = true;
												if (tagtype == 1)
												{
													// If its not ( "<tag/>" ) then push into stack.
													tagStack.Push(tagsKeyedByOrderNumber[index]);
												}
											}
										}
										else
										{
											// The tag to insert is worked out from the pairing and
											// from the open tags read so far.
											var closingTag = GetClosingTag(tagsKeyedByOrderNumber);
											if (closingTag != null)
											{
												builder.AppendInlineTag(closingTag.InlineTag);
												tagsKeyedByOrderNumber[closingTag.OrderNumber].AlreadyInserted = true;
											}
										}
										break;

									case StructuralTagName:
										builder.AppendStructuralTag();
										break;

									case SpecCharTagName:
										if (opentag)
										{
											if (specCharTagAttribute.IsMatch(attributes))
											{
												string specCharTagAttributeValue = attributes.Split(new char[] { '"' })[1].Trim();
												// Searches all accepted forms, so &lt;, &#60; or a
												// literal < all give '<'.
												var representationMap = SpecCharMapping.SingleOrDefault(m => m.Value.AddintionalRepresentations.Contains(specCharTagAttributeValue));

												if (representationMap.Value != null)
												{
													builder.AppendChar(representationMap.Key);
													// Leaves the switch. Reaching the throw means the
													// value matched no mapping.
													break;
												}

												throw new Exception("Unexpected special character.");
											}
										}
										break;

									default:
										// Unknown tags are logged and dropped, so their text does
										// not reach the segment.
										Log.WriteWarning("Invalid html tag found during XML -> Segment conversion: " + parsetag);
										break;
								}

								// Skip tag 
								i = nexttag;
							}
							break;
						}
					default:
						currentText.Append(aktchar);
						break;
				}
			}
			// Flushes the text after the last tag.
			builder.AppendString(DecodeEscapedCharacters(currentText.ToString()), formatted, itformatted, undformatted, suptagformatted, subtagformatted);
			return builder.ToSegment();
		}

		/// <summary>
		/// Decodes the &lt; and &gt; forms before &amp; so that an escaped ampersand cannot form a
		/// new entity. With this order, &amp;amp;lt; becomes &amp;lt; and stays that way, whereas
		/// decoding &amp; first would turn it into &lt;.
		/// </summary>
		private static string DecodeEscapedCharacters(string text)
		{
			// convert text's special character representations into original characters
			foreach (var map in SpecCharMapping.Where(scm => scm.Key != '&'))
			{
				text = ReplaceAllPossibleReprezentation(text, map.Key, map.Value.AddintionalRepresentations);
			}

			text = ReplaceAllPossibleReprezentation(text, '&', SpecCharMapping['&'].AddintionalRepresentations);

			return text;
		}

		private static string ReplaceAllPossibleReprezentation(string text, char originalSymbol, List<string> possibleReprezentations)
		{
			foreach(string representation in possibleReprezentations)
			{
				text = text.Replace(representation, originalSymbol.ToString());
			}
			return text;
		}

		/// <summary>
		/// Among the stacked open tags that have a partner, picks the one whose close tag comes
		/// first, removes it and returns that partner. If the stack is empty or the chosen tag has
		/// no partner, returns the first close tag not yet inserted, or null.
		/// </summary>
		private static NumberedInlineTag GetClosingTag(Dictionary<int, NumberedInlineTag> tagsKeyedByOrderNumber)
		{
			if (tagStack.Any())
			{
				// Pairs may overlap, so the open tag whose close tag comes first in the segment is taken.
				var numberedInlineTag = tagStack.Where(t => t.Status == NumberedInlineTag.PairStatus.HasPair).OrderBy(t => t.TagPair.OrderNumber).FirstOrDefault() ?? tagStack.Peek();
				// Stack enumeration runs from the top, so Reverse keeps the same top in the
				// rebuilt stack.
				tagStack = new Stack<NumberedInlineTag>(tagStack.Where(t => t != numberedInlineTag).Reverse());
				if (numberedInlineTag.Status == NumberedInlineTag.PairStatus.HasPair)
				{
					return numberedInlineTag.TagPair;
				}
			};

			return (from t in tagsKeyedByOrderNumber where !t.Value.AlreadyInserted && t.Value.InlineTag.TagType == InlineTagTypes.Close select t).FirstOrDefault().Value;
		}

		private static void handleFormattingClosing(bool includeFormatting, StringBuilder sb, string formatTag, bool currentlyFormatted, Stack<string> activeFormattings, List<string> formattingsToBeRestored)
		{
			
			// The Remove matters when this format was closed earlier for the same character to
			// reach an inner one. With b and i open and a plain character, closing b also closes i
			// and lists it for reopening, and this call then removes it from that list.
			if (includeFormatting && !currentlyFormatted)
			{
				formattingsToBeRestored.Remove(formatTag);
				// Pops down to and including this format, closing each element on the way and
				// recording the inner ones for reopening.
				if (activeFormattings.Contains(formatTag))
				{
					string aktTag;
					do
					{
						aktTag = activeFormattings.Pop();
						sb.Append("</" + aktTag + ">");

						if (aktTag != formatTag)
						{
							formattingsToBeRestored.Add(aktTag);
						}
					} while (aktTag != formatTag);
				}
			}
		}

		private static void handleFormattingOpening(bool includeFormatting, StringBuilder sb, string formatTag, bool currentlyFormatted, Stack<string> activeFormattings)
		{
			if (includeFormatting)
			{
				if (currentlyFormatted)
				{
					if (!activeFormattings.Contains(formatTag))
					{
						activeFormattings.Push(formatTag);
						sb.Append("<" + formatTag + ">");
					}
				}
			}
		}

	}
}
