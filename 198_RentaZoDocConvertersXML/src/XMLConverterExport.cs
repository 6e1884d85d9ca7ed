using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using RentaZo.Common.Model;

namespace RentaZo.DocConverters.XML
{
	public partial class XMLConverter : CharacterBasedConverterBase, IDocumentExaminer
	{
		// Conversion for XMLout
		private void Write(char c, CodePageDetector detector, StreamWriter output)
		{
			// This is a bit annoying, but rentaZo needs the idml files to be messed up this way
			// Even though checking for page breaks adds some complexity here
			if (filetype == XmlType.idml && c == 12)
			{
				// Form feed (12) is dropped entirely for idml output. It is not escaped.
				return;
			}

			if (detector.isThisCharPartOfTheEncoding((int)c))
			{
				// Control characters below 32, other than tab, LF and CR, are written as numeric
				// references even when the code page supports them. For example, char 7 is written
				// as "&#7;".
				if (c >= 32 || c == 9 || c == 10 || c == 13)
					// tab, line feed and carriage return are allowed in xml as they are
					output.Write(c);
				else
					// a character that gets by the codepage detector but is not allowed in xml
					output.Write("&#" + (int)c + ";");
				return;
			}

			// Export characters as entities or numbers if not in codepage
			XmlEntity_v2 en = filterconfig.GetEntity((int)c);
			// Characters outside the code page become a named entity if the filter configuration
			// defines one, and otherwise a decimal reference.
			if (en != null)
			{
				output.Write("&" + en.Name + ";");
			}
			else
			{
				output.Write("&#" + (int)c + ";");
			}
		}

		/// <summary>
		/// Write special tags from segmented text into rentaZo's format on 
		/// this level as tags to inline tags
		/// </summary>
		/// <param name="tag"></param>
		private void PreprocessDOCXInlineTagForExport(ExITag tag)
		{
			// Makes room for one additional "tagtype" attribute. The opening, closing or
			// standalone kind is recorded in that attribute, and the tag itself is then always
			// written as standalone.
			ExAttr[] tagattrs = new ExAttr[tag.Attributes.Length + 1];
			// copy
			for (int i = 0; i < tag.Attributes.Length; i++)
				tagattrs[i] = tag.Attributes[i];

			// TextHolderSegment -1 marks the attribute as not translatable, so TagToString passes
			// its value through unchanged.
			ExAttr tagtype = new ExAttr { Name = "tagtype", TextHolderSegment = -1 };
			switch (tag.Type)
			{
				case ExITagType.Close:
					tagtype.Value = "c";
					break;

				case ExITagType.Open:
					tagtype.Value = "o";
					break;

				case ExITagType.OpenClose:
					tagtype.Value = "oc";
					break;
			}
			tagattrs[tag.Attributes.Length] = tagtype;
			tag.Type = ExITagType.OpenClose;
			tag.Attributes = tagattrs;
			// The colon in these names is replaced with a hyphen. As a result, the generic "mq:ch"
			// and "mq:nt" handling in TagToString does not apply to docx and xlsx tags.
			if (tag.Name == "mq:ch")
				tag.Name = "mq-ch"; // quick fix for this problem: http://www.aspose.com/Community/Forums/ThreadView.aspx?FID=13&TID=94343

			if (tag.Name == "mq:nt")
				tag.Name = "mq-nt"; // quick fix for this problem: http://www.aspose.com/Community/Forums/ThreadView.aspx?FID=13&TID=100964
		}

		/// <summary>
		/// Write special tags from segmented text into rentaZo's format on 
		/// this level as tags to inline tags
		/// </summary>
		/// <param name="tag"></param>
		private void PreprocessPPTXInlineTagForExport(ExITag tag)
		{
			ExAttr[] tagattrs = new ExAttr[tag.Attributes.Length + 1];
			// copy
			for (int i = 0; i < tag.Attributes.Length; i++)
			{
				tagattrs[i] = tag.Attributes[i];

				if (tagattrs[i].Name == "val")
				{
					// Attribute that contains xml content. Its quoted parts have to be escaped
					StringBuilder sb = new StringBuilder();
					int pos = 0;
					// Only text between matched pairs of double quotes is escaped. Text outside
					// the quotes and the quotes themselves are copied unchanged. An unmatched
					// opening quote leaves the value untouched.
					int pos2 = tagattrs[i].Value.IndexOf('"');

					// if " exists and is not the last character in val
					if (pos2 != -1 && pos2 != tagattrs[i].Value.Length - 1) // at least two chars
					{
						int pos3 = tagattrs[i].Value.IndexOf('"', pos2 + 1);
						if (pos3 == -1) // there is no pair for it, no need to process further
							continue;
						// process the attribute value (find all quoted content and escape)
						while (pos3 != -1)
						{
							// copy everything from pos to pos2
							sb.Append(tagattrs[i].Value.Substring(pos, pos2 + 1 - pos));
							StringBuilder tmpsb = new StringBuilder(tagattrs[i].Value.Substring(pos2 + 1, pos3 - pos2 - 1));

							// escape everything between the quotes
							tmpsb.Replace("&", "&amp;");
							tmpsb.Replace("'", "&apos;");
							tmpsb.Replace(">", "&gt;");
							tmpsb.Replace("<", "&lt;");

							sb.Append(tmpsb);
							// pos points at the closing quote, so that quote is copied at the
							// start of the next chunk.
							pos = pos3;

							// find next quote string
							pos2 = tagattrs[i].Value.IndexOf('"', pos3 + 1);
							if (pos2 == -1) // no more quotes
								break;
							pos3 = tagattrs[i].Value.IndexOf('"', pos2 + 1);
						}
						// Copies the tail after the last quote that was processed, including that
						// quote.
						sb.Append(tagattrs[i].Value.Substring(pos));
						tagattrs[i].Value = sb.ToString();
					}
				}
			}
			// tagtype
			ExAttr tagtype = new ExAttr { Name = "tagtype", TextHolderSegment = -1 };
			switch (tag.Type)
			{
				case ExITagType.Close:
					tagtype.Value = "c";
					break;

				case ExITagType.Open:
					tagtype.Value = "o";
					break;

				case ExITagType.OpenClose:
					tagtype.Value = "oc";
					break;
			}
			tagattrs[tag.Attributes.Length] = tagtype;
			tag.Type = ExITagType.OpenClose;
			tag.Attributes = tagattrs;
		}

		/// <summary>
		/// Write inline tags back to rentaZo format that are special inline tags

		/// Reconstruct file inline tags from segmented text format. The rentaZo specific
		/// tags like entity or linebreaks are restored from the special inline tag structure into
		/// character or other format and placed back into the stream. Otherwise normal tags are
		/// printed back into the .iml file.
		/// </summary>
		/// <param name="tag"></param>
		/// <returns></returns>
		private string TagToString(ExITag tag, ExSegmentCollection segmentedText, int segmentedTextIdx)
		{
			string outp;
			XmlTag_v2 filtertag;

			// Preprocess tags (some tags should be written back with different type and attributes)
			if (filetype == XmlType.idml)
			{
				// mq:uf's are always standalone tags when exported to rentaZo format
				if (tag.Name == "uf")
					tag.Type = ExITagType.OpenClose;

				// and mq:cs's (character styles.. they have to be empty? probably because thought they are "empty" tags)
				// see ticket #1208
				// and XSLT generator expect this tag to be standalone (for export)
				if (tag.Name == "cs")
					tag.Type = ExITagType.OpenClose;

				// Hyperlinks are both "uf" and "cs"
				if (tag.Name == "hlink")
					tag.Type = ExITagType.OpenClose;

                // In idml, a non-breaking-space entity tag is written as the character itself
                // rather than as a tag or entity.
                if (tag.Name == "mq:ch" && 
                    tag.Attributes[0].Value == "nbsp")
                {
                    return "\u00A0";
                }
			}
			else if (filetype == XmlType.odt)
			{
				if (tag.Name == "uf")
					tag.Type = ExITagType.OpenClose;
				if (tag.Name == "index")
				{
					// create tag type attribute for export
					ExAttr[] tagattrs = new ExAttr[tag.Attributes.Length + 1];
					// copy
					for (int i = 0; i < tag.Attributes.Length; i++)
						tagattrs[i] = tag.Attributes[i];

					// Any type other than opentag is recorded as "c".
					ExAttr tagtype = new ExAttr { Name = "tagtype", TextHolderSegment = -1, Value = tag.Type == ExITagType.Open ? "o" : "c" };
					tagattrs[tag.Attributes.Length] = tagtype;
					tag.Type = ExITagType.OpenClose;
					tag.Attributes = tagattrs;
				}
			}
			else if (filetype == XmlType.inx)
			{
				switch (tag.Name)
				{
					case ("uf"):
						tag.Type = ExITagType.OpenClose;
						break;
					case ("fs"):
						tag.Type = ExITagType.OpenClose;
						break;
				}
			}
			else if (filetype == XmlType.mif)
			{
				switch (tag.Name)
				{
					case ("Font"):
						{
							ExAttr[] tagattrs = new ExAttr[tag.Attributes.Length + 1];
							// copy
							for (int i = 0; i < tag.Attributes.Length; i++)
								tagattrs[i] = tag.Attributes[i];

							// create tag type attribute for export
							ExAttr tagtype = new ExAttr { Name = "tagtype", TextHolderSegment = -1 };
							switch (tag.Type)
							{
								case ExITagType.Close:
									tagtype.Value = "c";
									break;

								case ExITagType.Open:
									tagtype.Value = "o";
									break;

								case ExITagType.OpenClose:
									tagtype.Value = "oc";
									break;
							}
							tagattrs[tag.Attributes.Length] = tagtype;
							tag.Type = ExITagType.OpenClose;
							tag.Attributes = tagattrs;
							break;
						}
				}
			}
			else if (filetype == XmlType.pptx)
				PreprocessPPTXInlineTagForExport(tag);
			else if (filetype == XmlType.docx || filetype == XmlType.xlsx)
				PreprocessDOCXInlineTagForExport(tag);

			// These checks run after the format-specific preprocessing, so a tag renamed or given
			// an extra attribute above no longer matches here.
			if (tag.Name == "mq:ch" && tag.Attributes.Length == 1 && tag.Attributes[0].Name == "val")
			{
				return "&" + tag.Attributes[0].Value + ";";
			}
			else if (tag.Name == "mq:nt" && tag.Attributes.Length == 1 && tag.Attributes[0].Name == "val")
				return tag.Attributes[0].Value;
			else if (tag.Name == "mq:pi")
			{
				if (tag.Attributes.Length == 1 && tag.Attributes[0].Name == "instruction")
					return "<" + tag.Attributes[0].Value + ">";
				else if (tag.Attributes.Length == 3)
				{
					// FirstOrDefault returns null when no attribute has the name, and reading
					// Value on that null throws before the null checks below can run.
					string name = tag.Attributes.FirstOrDefault(p => p.Name == "name").Value;
					string value = tag.Attributes.FirstOrDefault(p => p.Name == "value").Value;
					if (value != null && name != null)
						return "<?" + name + (value.Length > 0 ? " " + value : "") + "?>";
				}
			}
			else if (tag.Name == "mq:cmt")
			{
				if (tag.Attributes[0].Name == "val")
				{
					// inline (comment tag in pptx)
					string stringFromSegment = GetTranslatableAttributeValue(tag, segmentedText, segmentedTextIdx, 0);
					return "<!--" + stringFromSegment + "-->";

				}
				else
				{
					// full (comment node)
					foreach (ExAttr p in tag.Attributes)
						if (p.Name == "id")
						{ // given comment id must exist in our dictionary
							int commentID;
							// If the id does not parse or is unknown, a warning is logged and the
							// comment is left out of the output instead of stopping the export.
							if (!int.TryParse(p.Value, out commentID) || !commentDictionary.ContainsKey(commentID))
							{
								((IBasicProgressContext)progressListener).LogWarning(
									String.Format(
									RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.CorruptCommentID"),
									segmentedTextIdx + 1
									, p.Value
									)
									);
								return ""; // if no comment ID was given, or the given one is corrupt, no comment node will appear in the output.
							}

							return "<!--" + commentDictionary[commentID] + "-->";
						}

					// Reached only when a comment tag has neither a "val" first attribute nor an
					// "id" attribute.
					throw new System.Exception("This should not be reachable. Catalog id is missing.");
				}
			}

			outp = "";
			switch (tag.Type)
			{
				case ExITagType.Close:
					outp += "</";
					break;
				default:
					outp += "<";
					break;
			}
			outp += tag.Name;

			for (int i = 0; i < tag.Attributes.Length; i++)
			{
				outp += " " + tag.Attributes[i].Name;
				string attvalue;
				// HTML lang attributes are held as 2-letter codes. A value that matches the source
				// language is replaced with the target's 2-letter code, and any other value is
				// kept.
				if (filetype == XmlType.html && tag.Attributes[i].Name == GetFileSpecificLangAttName())
				{
					// ugly part: html codes lang attribute as var2, one as 3 letter- and 1 2-letter code is enabled; rentaZo is using 2-letter
					// in file description, but 3-letter is used when exporting translations. This makes sure the output has always 2-letter codes in html
					// lang attributes. BTW, if we plan to enhance this in the future, it has to stay 2-letter code in the file descriptions.
					RentaZo.Languages.Language attLocal = new RentaZo.Languages.Language(LanguageData.GetIsoCode3LetterFromIsoCode2Letter(tag.Attributes[i].Value));
					if (attLocal.LangCode == languagePair.Source.LangCode)
						attvalue = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(languagePair.Target.LangCode);
					else
						attvalue = tag.Attributes[i].Value;
				}
				else if (tag.Attributes[i].TextHolderSegment == -1 || tag.Attributes[i].TextHolderSegment == -2)
				{
					attvalue = tag.Attributes[i].Value; // just pass on the attribute
				}
				else
				{
					attvalue = GetTranslatableAttributeValue(tag, segmentedText, segmentedTextIdx, i);
				}
				// attvalue is only changed if this attribute holds a processing instruction, else it remains unchanged.
				attvalue = TransformPIAttributeAtExport(attvalue, out bool hasTheFirstQuoteAlready);
				if (attvalue != null && !hasTheFirstQuoteAlready)
				{
					// Runs from the end to the start so that the text inserted at j + 1 never gets
					// scanned again. The original character is removed only after its replacement
					// has been inserted, so indexes below j stay valid. Scanning forward would
					// escape the '&' of entities this loop has just produced.
					for (int j = attvalue.Length - 1; j >= 0; j--)
					{
						// When a custom entity is found for a character, it takes priority over
						// the standard escapes, and the loop goes on to the next character.
						if (iecImportedEntities != null && filterconfig.RestoreCustomEntities)
						{
							string name = iecImportedEntities.GetNameOfChar(attvalue[j]);
							if (name != null)
							{
								attvalue = attvalue.Insert(j + 1, "&" + name + ";");
								attvalue = attvalue.Remove(j, 1);
								continue;
							}
						}

						switch (attvalue[j])
						{
							case '&':
								attvalue = attvalue.Insert(j + 1, "&amp;");
								attvalue = attvalue.Remove(j, 1);
								continue;
							case '<':
								attvalue = attvalue.Insert(j + 1, "&lt;");
								attvalue = attvalue.Remove(j, 1);
								continue;
							case '>':
								attvalue = attvalue.Insert(j + 1, "&gt;");
								attvalue = attvalue.Remove(j, 1);
								continue;
							case '\x22':
								attvalue = attvalue.Insert(j + 1, "&quot;");
								attvalue = attvalue.Remove(j, 1);
								continue;
						}
					}
				}

				char attsepchar = '\x22';

				// A null value produces an attribute name with no value.
				if (attvalue != null)
				{
					attvalue = "=" + attsepchar + attvalue + attsepchar;
				}

				outp += attvalue;
			}

			filtertag = filterconfig.GetTag(tag.Name);
			// Adds the target language as xml:lang on opening and standalone tags, but only when
			// the filter configuration declares that attribute for the tag.
			if (documentExportInfo != null && filtertag != null && tag.Type != ExITagType.Close && filtertag.GetAttribute("xml:lang") != null)
				outp += " xml:lang=\"" + LanguageData.GetIsoCode2LetterFromIsoCode3Letter(documentExportInfo.LanguagePair.Target.LangCode) + "\"";

			switch (tag.Type)
			{
				case ExITagType.OpenClose:
					outp += "/>";
					break;
				default:
					outp += ">";
					break;
			}
			return outp;
		}
		/// <summary>
		/// Reads the string from the segmented text of the given tag at the given id index.
		/// </summary>
		/// <param name="tag">The tag on which this attribute is.</param>
		/// <param name="segmentedText"> the segmentedText arg. of StartExportDocumentWithFilterConfiguration</param>
		/// <param name="segmentedTextIdx">The additional index to offset tag segment index w/ (used during iteration of stream).</param>
		/// <param name="idOfProperty">The attribute index.</param>
		/// <returns></returns>
		private string GetTranslatableAttributeValue(ExITag tag,
			ExSegmentCollection segmentedText, int segmentedTextIdx, int idOfProperty)
		{
			string stringFromSegment;
			// TextHolderSegment is relative to the tag's own segment, so the absolute index is
			// that value plus segmentedTextIdx.
			ExSegment segment = segmentedText[tag.Attributes[idOfProperty].TextHolderSegment + segmentedTextIdx];
			stringFromSegment = segment.Text;
			if (!inXSLTPreviewCreationExport)
			{
				for (int s = segment.SegmentParts.Length - 2; s >= 0; s--)
					stringFromSegment = stringFromSegment.Insert(((ExTag)segment.SegmentParts[s]).pos, segment.SegmentParts[s].PartID);

				// The last segment part is not an inline tag: its PartID holds a prefix and cached
				// content separated by the first '|' character. A PartID without '|' makes IndexOf
				// return -1, and the Remove further down then throws.
				string xmlStr = segment.SegmentParts[segment.SegmentParts.Length - 1].PartID;

				// this last part was cached intentionally, see AsposeConverter for examples.
				// the second part should be translated xml content that could not be stored in lines buffer.
				stringFromSegment += xmlStr.Substring(xmlStr.IndexOf('|') + 1);

				// the first part is for reading the exact attribute this code started with 
				xmlStr = xmlStr.Remove(xmlStr.IndexOf('|'));

				// this prefix (teh first part) is used for restoring the attribute value in stringFromSegment variable.
				stringFromSegment = xmlStr.Substring(2) + stringFromSegment; // skip the 0-ID prefix				
			}

			return stringFromSegment;
		}

		/// <summary>
		/// Behaviour is dependant from state. Cdata processed partially here, and then in GetSegmentFromState().
		/// </summary>
		/// <param name="window"></param>
		/// <param name="s"></param>
		/// <param name="cpdetector"></param>
		/// <param name="attsepchar"></param>
		/// <returns></returns>
		private string ReplaceIllegalChars(string window, XmlConverterStates s, CodePageDetector cpdetector, char attsepchar)
		{
			if (window == null)
				return null;

			// Replace illegal characters
			switch (s)
			{
				case XmlConverterStates.sinsidetagtag:
					window = window.Replace("&", "&amp;");
					window = window.Replace("<", "&lt;");
					window = window.Replace(">", "&gt;");
					// Only the quote character that delimits the attribute is escaped. Any other
					// separator is treated as an error.
					if (attsepchar == '\'')
						window = window.Replace("'", "&apos;");
					else if (attsepchar == '"')
						window = window.Replace("\"", "&quot;");
					else
						throw new Exception("Unexpected separator");
					break;
				case XmlConverterStates.sbase:
					window = window.Replace("&", "&amp;");
					window = window.Replace("<", "&lt;");
					window = window.Replace(">", "&gt;");
					break;
				case XmlConverterStates.scdata:
					// Only the sequence that would close the CDATA section is altered. All other
					// characters are written as they are.
					window = window.Replace("]]>", "]]&gt;");
					break;
				case XmlConverterStates.scdatal:
					window = window.Replace("]]>", "]]&gt;");
					break;
				case XmlConverterStates.scdatall:
					window = window.Replace("]]>", "]]&gt;");
					break;
				case XmlConverterStates.scomm:
					// Every hyphen in a comment is replaced, so "--" can never appear in the
					// comment body and the text cannot end the comment early.
					window = window.Replace("-", "&#45;");
					break;
				case XmlConverterStates.scomm_:
					window = window.Replace("-", "&#45;");
					break;
				case XmlConverterStates.scomm__:
					window = window.Replace("-", "&#45;");
					break;
			}
			// CDATA and comment states are excluded because entity references are not expanded
			// inside those constructs and would be written out literally.
			if (iecImportedEntities != null || filterconfig.GetCustomEntityNames().Count > 0)
				if (filterconfig.RestoreCustomEntities && s != XmlConverterStates.scdata && s != XmlConverterStates.scdatal && s != XmlConverterStates.scdatall && s != XmlConverterStates.scdatacomm && s != XmlConverterStates.scomm && s != XmlConverterStates.scomm_ && s != XmlConverterStates.scomm__)
					{
						// Runs backwards for the same reason as the attribute loop: an entity
						// inserted at i + 1 lies beyond the scan and is never reprocessed. The '&'
						// check leaves in place the ampersands of entities produced by the
						// escaping above.
						for (int i = window.Length - 1; i >= 0; i--)
							if (window[i] != '&')
							{
								string name = null;
								if (iecImportedEntities != null)
									name = iecImportedEntities.GetNameOfChar(window[i]);

								if (name == null)
									name = filterconfig.GetCustomCharEntityName(window[i]); // if no imported entity for char, try local one.

								if (name != null)
								{
								window = window.Insert(i + 1, "&" + name + ";");
								window = window.Remove(i, 1);
							}
						}
					}
			if (cpdetector != null)
			for (int i = window.Length - 1; i >= 0; i--)
				if (!cpdetector.isThisCharPartOfTheEncoding((int)window[i]))
					{
						XmlEntity_v2 en = filterconfig.GetEntity((int)window[i]);
						if (en != null)
						{
							window = window.Insert(i + 1, "&" + en.Name + ";");
						}
						else
						{
							window = window.Insert(i + 1, "&#" + (int)window[i] + ";");
						}
						window = window.Remove(i, 1);
					}
			return window;
		}

		/// <summary>
		/// Since xml attribute values are also translatable, there are some links in the segmented text to these values
		/// at the end, after the link. For clean file export/translation, these values have to be ignored.
		/// It returns the next ExSegment index which does not point to any attribute string.
		/// </summary>
		/// <param name="segmentedText"></param>
		/// <param name="stidx"></param>
		/// <returns></returns>
		private int SkipAttVals(ExSegmentCollection segmentedText, int stidx)
		{
			if (stidx >= segmentedText.Count)
				return stidx;

			do
			{
				if (segmentedText[stidx].Tags.Count < 1) break;
				ExSegmentPart p = segmentedText[stidx].Tags[segmentedText[stidx].Tags.Count - 1] as ExSegmentPart;

				if (p == null) break; // is no valid tag
				// A trailing tag whose PartID contains "-1" marks a segment that holds attribute
				// text. Those segments are skipped until the first segment without that mark, or
				// the end of the collection.
				if (p.PartID.IndexOf("-1") < 0) break;

				// one usable tag? we have an attribute text, so skip
				stidx++;

			} while (stidx != segmentedText.Count);
			return stidx;
		}
	}
}
