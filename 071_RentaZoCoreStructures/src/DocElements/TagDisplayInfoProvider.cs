/*
 * Turns an inline tag into the text shown for it at one of four detail levels (Short, Medium,
 * Filtered, Long), plus the flag passed as the second TagDisplayInfo argument.
 * GetDisplayInfoOrNull matches the tag name exactly and case-sensitively against the static name
 * lists at the end of the class, sometimes also requiring marker attributes, and hands the tag to
 * one per-family text builder. GetDisplayInfo falls back to GetDefaultTagText with the flag false
 * when no family matches. Every builder returns an empty string for Short and throws
 * ArgumentOutOfRangeException for an unknown state. The shared helpers read attributes in priority
 * order and show separately translatable values as "@".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RentaZo.CoreStructures.DocElements
{
	public static class TagDisplayInfoProvider
	{
		/// <summary>
		/// Never returns null. A null tag already gets empty info from GetDisplayInfoOrNull, so the
		/// default text is built only for a non-null tag that no family claims.
		/// </summary>
		public static TagDisplayInfo GetDisplayInfo(TagDefinition tagDefinition, InlineTag tag, InlineTagShowState state)
		{
			TagDisplayInfo displayInfo = GetDisplayInfoOrNull(tagDefinition, tag, state) ?? new TagDisplayInfo(GetDefaultTagText(tagDefinition, tag, state), false);
			return displayInfo;
		}

		/// <summary>
		/// The checks run in a fixed order and the first match wins. For example, "bpt" with a
		/// "val" attribute takes the XLIFF path. "bpt" without "val" but with both "content" and
		/// "mqid" gets the default text with the flag true. "bpt" with neither returns null.
		/// </summary>
		public static TagDisplayInfo? GetDisplayInfoOrNull(TagDefinition? tagDefinition, InlineTag? tag, InlineTagShowState state)
		{
			// A null tag yields empty text with the flag false rather than null, so callers never
			// reach the default-text fallback for it.
			if (tag == null)
				return new TagDisplayInfo(string.Empty, false);

			string name = tag.Name;
			IEnumerable<AttrValPair> attributes = tag.Attributes;

			if (specialTags.Any(t => t == name))
				return new TagDisplayInfo(GetSpecialTagText(tag, state), true);

			// The result is returned as is, null included, so an unmatched tag from this list
			// falls to GetDisplayInfo's default text instead of the later checks.
			if (potentialSpecialTags.Any(t => t == name))
				return GetPotentialSpecialTagText(tagDefinition, tag, state);

			if (potentialSpecialXliffTags.Any(t => t == name))
			{
				// Only the presence of "val" is tested here; its value may still be empty, and
				// GetXliffTagText then shows "_" for Filtered.
				if (attributes.Any(a => a.Name == "val"))
					return new TagDisplayInfo(GetXliffTagText(tag, state), true);
			}

			if (potentialSpecialTmxTags.Any(t => t == name))
			{
				if (attributes.Any(a => a.Name == "content"))
				{
					// Both attributes are required. The text is the plain default text; only the
					// flag differs from the fallback path.
					if (attributes.Any(a => a.Name == "mqid"))
						return new TagDisplayInfo(GetDefaultTagText(tagDefinition, tag, state), true);
				}
			}

			// RoboHelp-style tags get their own text but keep the flag false.
			if (roboHelpTags.Any(t => t == name))
				return new TagDisplayInfo(GetRobohelpTagText(tag, state), false);

			return null;
		}

		/// <summary>
		/// Each of the 15 names in specialTags has a case here. A name added to that list without a
		/// case reaches the default branch and throws. The three markdown format names read "val",
		/// while the emoji name reads "content".
		/// </summary>
		private static string GetSpecialTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (tag.Name)
			{
				case tradosTagName:
					return GetTradosTagText(tag, state);
				case starTransitTagName:
					return GetStarTransitTagText(tag, state);
				case rentazoNonTransTagName:
					return GetRentazoNonTransTagText(tag, state);
				case renraTormentTagName:
					return GetRenraTormentTagText(tag, state);
				case rentazoCharacterEntityTagName:
					return GetRentazoCharacterEntityTagText(tag, state);
				case rentazoProcessingInstructionTagName:
					return GetRentazoProcessingInstructionTagText(tag, state);
				case rentazoGapTagName:
					return GetRentazoGapTagText(state);
				case rentazoRegexTagName:
				case rentazoRequiredRegexTagName:
					return GetRentazoRegexTagText(tag, state);
				case rentazoTxmlUtTagName:
					return GetRentazoTxmlUtTagText(tag, state);
				case rentazoOversizedTagName:
					return GetRentazoOverSizedTagText(tag, state);
				case rentazoMarkdownTagName:
				case rentazoMarkdownFormatTagName:
				case rentazoMarkdownBasicFormatTagName:
					return GetRentazoMarkdownFormatTagText(tag, state);
				case rentazoMarkdownEmojiTagName:
					return GetRentazoMarkdownFormatTagText(tag, state, true);
				default:
					throw new ArgumentOutOfRangeException("name", "Not supported special tag");
			}
		}

		/// <summary>
		/// Each name is claimed only when its marker condition holds; otherwise this returns null.
		/// The exception is the xliff2 name, which always returns a result.
		/// </summary>
		private static TagDisplayInfo? GetPotentialSpecialTagText(TagDefinition? tagDefinition, InlineTag tag, InlineTagShowState state)
		{
			string name = tag.Name;
			IEnumerable<AttrValPair> attributes = tag.Attributes;

			if (name == rentazoInlineTagName)
			{
				// The value is read with new lines kept, so the line-break checks in
				// GetRentazoInlineTagText can still see "\r" and "\n".
				string specialAttrValue = GetAttributeValue(attributes, new List<string> { "val-xml" }, string.Empty, false);
				// A missing or empty "val-xml" value returns null, so the tag gets default text
				// instead.
				if (!string.IsNullOrEmpty(specialAttrValue))
					return new TagDisplayInfo(GetRentazoInlineTagText(tag, state, specialAttrValue), true);
			}
			else if (name == sdlxliffGTagName || name == sdlxliffXTagName)
			{
				// Only the presence of the catalog attribute is checked. GetSdlxliffTagText relies
				// on this check when it calls First for the same name.
				if (attributes.Any(a => a.Name == mmq78CatalogValueAttrName))
					return new TagDisplayInfo(GetSdlxliffTagText(tag, state), true);
			}

			if (name == xliffMarkTagName)
			{
				string? mtype = attributes.FirstOrDefault(a => a.Name == "mtype")?.ValueString;
				// The mtype value must be exactly "protected", case-sensitive, before the stored
				// display value is used.
				if (mtype == "protected")
				{
					AttrValPair? attr = attributes.FirstOrDefault(a => a.Name == "mmqprotectedmrkvalue");
					if (attr != null)
						return new TagDisplayInfo(GetSpecialTagText(tag, state, attr.ValueString), true);
				}
			}

			if (name == mifVTagName)
			{
				AttrValPair? attr = attributes.FirstOrDefault(a => a.Name == "mmqspecdisplay");
				if (attr != null)
					return new TagDisplayInfo(GetSpecialTagText(tag, state, attr.ValueString), true);
			}
			else if (name == xliff2TagName)
				return GetXliff2TagText(tag, state);

			return null;
		}

		/// <summary>
		/// Medium prefers "dt", then "val", and Filtered prefers "ft", then "val"; both keep new
		/// lines and fall back to the tag name. Long reads only "val" and strips CR and LF.
		/// </summary>
		private static string GetTradosTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					return GetAttributeValue(tag.Attributes, new List<string> { "dt", "val" }, tag.Name, false);
				case InlineTagShowState.Filtered:
					return GetAttributeValue(tag.Attributes, new List<string> { "ft", "val" }, tag.Name, false);
				case InlineTagShowState.Long:
					return GetAttributeValue(tag.Attributes, new List<string> { "val" }, tag.Name, removeNewLines: true);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetStarTransitTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
					{
						string text = string.Empty;
						foreach (AttrValPair attribute in tag.Attributes)
						{
							if (attribute.Name.StartsWith("val"))
								text += GetAttributeText(attribute);
							else if (attribute.Name.StartsWith("tag") && attribute.ValueString.ToLower(CultureInfo.InvariantCulture).StartsWith("<ws type=\"n\"", StringComparison.OrdinalIgnoreCase))
								text = "NewLine";
						}
						if (text == string.Empty)
							text = tag.Name;

						return text;
					}
				case InlineTagShowState.Long:
					{
						// Long joins the text of every attribute without separators or names,
						// masking separately translatable values as "@".
						string text = string.Join("", tag.Attributes.Select(a => GetAttributeText(a)));
						if (text == string.Empty)
							text = tag.Name;

						return text;
					}
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoNonTransTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					// The "nt" fallback is reached only when "val" exists, is not separately
					// translatable and is empty after CR and LF are stripped. A missing "val"
					// yields the tag name.
					string text = GetAttributeValue(tag.Attributes, new List<string> { "text" }, string.Empty);
					if (text == string.Empty)
						text = GetAttributeValue(tag.Attributes, new List<string> { "val" }, tag.Name);

					if (!string.IsNullOrEmpty(text))
						return text;

					return "nt";
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRenraTormentTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					return "cmt";
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					// The null default tells a missing "prv" apart from an empty one. A missing
					// "prv" gives "cmt val='@'", while an empty one gives "<!---->".
					string comment = GetAttributeValue(tag.Attributes, new List<string> { "prv" }, null);
					if (comment == null)
						return "cmt val='@'";

					return "<!--" + comment + "-->";
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoCharacterEntityTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					// New lines are kept so the break test below can see them. A value starting
					// with "%" is percent-decoded first, so "%0A" becomes "\n" and is shown as
					// "br".
					string val = GetAttributeValue(tag.Attributes, new List<string> { "val" }, string.Empty, false);
					if (val.StartsWith("%"))
						val = Uri.UnescapeDataString(val);

					// Any line separator (U+2028), CR or LF anywhere in the value maps to "br".
					// Tab and U+FEFF map to names only when they are the whole value.
					if (val.Contains("\u2028") || val.Contains("\r") || val.Contains("\n"))
						return "br";

					if (val == "\t")
						return "tab";

					if (val == '\uFEFF'.ToString())
						return "BOM";

					if (val != string.Empty)
						return val;

					return tag.Name;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoProcessingInstructionTagText(InlineTag tag, InlineTagShowState state)
		{
			string piFormatter(string piValue)
			{
				return "<?" + piValue + "?>";
			}

			// The "name" and "value" attributes must both exist before the formatted "<?...?>"
			// forms are used in Medium, Filtered and Long.
			var name = tag!.Attributes.FirstOrDefault(a => a.Name == "name");
			var instruction = tag.Attributes.FirstOrDefault(a => a.Name == "value");
			bool hasValidNameAndInstruction = name != null && instruction != null;

			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					if (!hasValidNameAndInstruction)
						return "pi";

					return piFormatter(name.ValueString);
				case InlineTagShowState.Filtered:
					if (hasValidNameAndInstruction)
					{
						// The instruction is cut to 10 characters plus "...". For example, name
						// "xml-stylesheet" with value "href='a.css'" (12 characters) gives
						// "<?xml-stylesheet href='a.cs...?>". An empty value adds no space.
						string filteredInstructionValue = instruction.ValueString.Length > 10 ? instruction.ValueString.Substring(0, 10) + "..." : instruction.ValueString;

						if (filteredInstructionValue.Length > 0)
							filteredInstructionValue = " " + filteredInstructionValue;

						return piFormatter(name.ValueString + filteredInstructionValue);
					}

					// Without both attributes, a raw "instruction" attribute is cut to 3
					// characters, so "abcdef" becomes "abc...", and it is returned without the
					// "<?" and "?>" markers.
					var filteredAttribute = tag.Attributes.FirstOrDefault(a => a.Name == "instruction");

					if (filteredAttribute != null)
					{
						string val = filteredAttribute.ValueString;
						if (val.Length > 3)
							val = val.Substring(0, 3) + "...";

						return val;
					}

					return "pi";
				case InlineTagShowState.Long:
					if (hasValidNameAndInstruction)
					{
						string longInstructionValue = instruction.ValueString;

						if (longInstructionValue.Length > 0)
							longInstructionValue = " " + longInstructionValue;

						return piFormatter(name.ValueString + longInstructionValue);
					}

					var longAttribute = tag.Attributes.FirstOrDefault(a => a.Name == "instruction");

					if (longAttribute != null)
						return longAttribute.ValueString;

					return "pi";
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoGapTagText(InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					return "gap";
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoRegexTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					return GetAttributeValue(tag.Attributes, new List<string> { "displaytext" }, string.Empty);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoTxmlUtTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					// First throws InvalidOperationException when no attribute named "x" exists
					// (compared case-insensitively); the Filtered branch does the same for "val".
					return tag.Attributes.First(a => a.Name.ToLowerInvariant() == "x").ValueString;
				case InlineTagShowState.Filtered:
					return tag.Attributes.First(a => a.Name.ToLowerInvariant() == "val").ValueString;
				case InlineTagShowState.Long:
					// Long tolerates either attribute being missing. With only "val" present, the
					// result starts with " | ".
					string longText = string.Empty;
					var xAttr = tag.Attributes.FirstOrDefault(a => a.Name.ToLowerInvariant() == "x");
					if (xAttr != null)
						longText += xAttr.ValueString;

					var valAttr = tag.Attributes.FirstOrDefault(a => a.Name.ToLowerInvariant() == "val");
					if (valAttr != null)
						longText += " | " + valAttr.ValueString;

					return longText;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoOverSizedTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					// First throws when the tag has no "name" attribute, in every non-Short state.
					return tag.Attributes.First(a => a.Name == "name").ValueString;
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					string name = tag.Attributes.First(a => a.Name == "name").ValueString;

					return "oversized [" + name + "]";
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetRentazoMarkdownFormatTagText(InlineTag tag, InlineTagShowState state, bool isEmoji = false)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					return GetAttributeValue(tag.Attributes, new List<string> { isEmoji ? "content" : "val" }, string.Empty);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		/// <summary>
		/// Medium and Filtered map an exact CR, LF or CRLF value to "br" and an exact tab to "tab".
		/// Long lists each attribute as name immediately followed by value, with nothing masked, so
		/// "val-xml" = "&lt;b&gt;" gives "mq:it val-xml&lt;b&gt;".
		/// </summary>
		private static string GetRentazoInlineTagText(InlineTag tag, InlineTagShowState state, string specialAttrValue)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
				case InlineTagShowState.Filtered:
					if (specialAttrValue == "\r" || specialAttrValue == "\n" || specialAttrValue == "\r\n")
						return "br";

					if (specialAttrValue == "\t")
						return "tab";

					return specialAttrValue;
				case InlineTagShowState.Long:
					if (!tag.Attributes.Any())
						return tag.Name;

					return tag.Name + " " + string.Join(" ", tag.Attributes.Select(a => a.Name + a.ValueString));
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetSdlxliffTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					// Medium uses the short catalog value when it exists and otherwise the tag
					// name.
					AttrValPair? shortAttribute = tag.Attributes.FirstOrDefault(a => a.Name == "mmq78shortcatalogvalue");
					if (shortAttribute == null)
						return tag.Name;

					return shortAttribute.ValueString;
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					// This First cannot fail here, because GetPotentialSpecialTagText only calls
					// this method when the attribute is present.
					return tag.Attributes.First(a => a.Name == mmq78CatalogValueAttrName).ValueString;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		/// <summary>
		/// Used for "mrk" and "v" tags. Medium shows the tag name, while Filtered and Long show the
		/// display value the caller already read.
		/// </summary>
		private static string GetSpecialTagText(InlineTag tag, InlineTagShowState state, string specialAttrValue)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					return tag.Name;
				case InlineTagShowState.Filtered:
				case InlineTagShowState.Long:
					return specialAttrValue;
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		private static string GetXliffTagText(InlineTag tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					return tag.Name;
				case InlineTagShowState.Filtered:
					// An empty, missing or separately translatable "val" gives "_", so Filtered
					// never shows an empty string.
					string val = GetAttributeValue(tag.Attributes, new List<string> { "val" }, string.Empty);
					if (val != string.Empty)
						return val;

					return "_";
				case InlineTagShowState.Long:
					return GetLongTagText(tag);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		/// <summary>
		/// These four attributes feed the display states directly, so the Long listing in
		/// GetXliff2TagText leaves them out.
		/// </summary>
		internal static bool IsXliff2DisplayAttribute(string attributeName) => attributeName == "mq:medium" || attributeName == "mq:filtered" || attributeName == "mq:long" || attributeName == "mq:export";
		private static TagDisplayInfo GetXliff2TagText(InlineTag tag, InlineTagShowState state)
		{
			string mqMedium = GetXliff2AttributeValue(tag.Attributes, "mq:medium");
			string mqFiltered = GetXliff2AttributeValue(tag.Attributes, "mq:filtered");
			string mqLong = GetXliff2AttributeValue(tag.Attributes, "mq:long");
			string translate = GetXliff2AttributeValue(tag.Attributes, "translate");
			string mqExport = GetXliff2AttributeValue(tag.Attributes, "mq:export");
			// The content counts as protected only when mq:long is exactly "mrk" and translate is
			// exactly "no". That flag, unlike on the other paths, depends on the tag's attributes,
			// and it is returned for every state.
			bool protectedContent = mqLong == "mrk" && translate == "no";

			switch (state)
			{
				case InlineTagShowState.Short:
					return new TagDisplayInfo(string.Empty, protectedContent);
				case InlineTagShowState.Medium:
					return new TagDisplayInfo(mqMedium, protectedContent);
				case InlineTagShowState.Filtered:
					return new TagDisplayInfo(mqFiltered, protectedContent);
				case InlineTagShowState.Long:
					if (protectedContent)
						return new TagDisplayInfo(mqExport, protectedContent);

					// "translate" is not a display attribute, so it appears in the listing. For
					// example, mq:long="b", translate="yes" and id="3" give "b translate=yes
					// id=3".
					var restAttributes = tag.Attributes.Where(a => !IsXliff2DisplayAttribute(a.Name)).Select(a => a.Name + "=" + a.ValueString);
					if (restAttributes.Any())
						return new TagDisplayInfo(mqLong + " " + string.Join(" ", restAttributes), protectedContent);

					return new TagDisplayInfo(mqLong, protectedContent);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}

		}

		/// <summary>
		/// A missing attribute reads as an empty string, so Medium or Filtered can show empty text
		/// for an xliff2 tag.
		/// </summary>
		private static string GetXliff2AttributeValue(IEnumerable<AttrValPair> attributes, string name)
		{
			AttrValPair? a = attributes.FirstOrDefault(a => a.Name == name);
			if (a == null)
				return string.Empty;

			return a.ValueString;
		}

		private static string GetRobohelpTagText(InlineTag tag, InlineTagShowState state)
		{
			string name = tag!.Name!;
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					// Medium shows the name without its prefix, so "mq:rh-udv_start" becomes
					// "rh-udv_start".
					return name.Replace("mq:", string.Empty);
				case InlineTagShowState.Filtered:
					switch (name)
					{
						case roboHelpUdvTagName:
							// First throws when a udv tag has no "name" attribute (compared
							// case-insensitively).
							return tag.Attributes.First(a => a.Name!.ToLowerInvariant() == "name").ValueString;
						case roboHelpUdvStartTagName:
						case roboHelpUdvEndTagName:
							return name.Replace("mq:", string.Empty);
						case roboHelpCbtStartTagName:
						case roboHelpCbtEndTagName:
							var conditionAttr = tag.Attributes.FirstOrDefault(a => a.Name!.ToLowerInvariant() == "condition");
							if (conditionAttr != null)
								return "condition=" + conditionAttr.ValueString;

							// Without a condition attribute, only the end tag is told apart, as
							// "condition_end"; the start tag shows "condition".
							if (name == roboHelpCbtEndTagName)
								return "condition_end";

							return "condition";
						case roboHelpIgnoredTagName:
							var text = tag.Attributes.FirstOrDefault(a => a.Name!.ToLowerInvariant() == "text");
							if (text != null)
								return "ignored text: " + text.ValueString;

							return "ignored text";
						default:
							// All six names in roboHelpTags have a case above, so this branch is
							// reached only if that list grows.
							throw new ArgumentOutOfRangeException(nameof(name), "Not supported Robohelp tag");
					}
				case InlineTagShowState.Long:
					// Replace removes "mq:" everywhere in the long text, including inside
					// attribute values.
					return GetLongTagText(tag).Replace("mq:", string.Empty);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}

		private static string GetDefaultTagText(TagDefinition? tagDefinition, InlineTag? tag, InlineTagShowState state)
		{
			switch (state)
			{
				case InlineTagShowState.Short:
					return string.Empty;
				case InlineTagShowState.Medium:
					return tag.Name!;
				case InlineTagShowState.Filtered:
					// Only Filtered uses the tag definition's translator, and it then formats the
					// translated tag. Long always formats the tag as given.
					return GetLongTagText(tagDefinition != null ? tagDefinition.TagTranslator.Translate(tag) : tag);
				case InlineTagShowState.Long:
					return GetLongTagText(tag);
				default:
					throw new ArgumentOutOfRangeException(nameof(state), "Not supported inline tag show state");
			}
		}
		/// <summary>
		/// Formats the tag as its name followed by name='value' pairs. For example, "ph" with
		/// id="1" and a separately translatable "x" gives "ph id='1' x='@'"; a tag without
		/// attributes gives its bare name.
		/// </summary>
		private static string GetLongTagText(InlineTag tag)
		{
			IEnumerable<string> attrTexts = tag.Attributes.Select(a => a.Name + "='" + GetAttributeText(a) + "'");
			if (!attrTexts.Any())
				return tag.Name!;

			return tag.Name + " " + string.Join(" ", attrTexts);
		}
		private static string GetAttributeText(AttrValPair attribute)
		{
			// A separately translatable value is replaced by the "@" placeholder instead of its
			// text.
			if (!attribute.IsSeparateRowTranslatable)
				return attribute.ValueString;

			return "@";
		}
		/// <summary>
		/// The names are tried in priority order. For each name, only the first attribute with that
		/// name is considered, and it is skipped if separately translatable. For example, with
		/// {"dt","val"}, a translatable "dt" and val="a\r\nb", the result is "ab" when new lines
		/// are removed.
		/// </summary>
		private static string? GetAttributeValue(IEnumerable<AttrValPair> attributes, List<string> names, string? defaultValue, bool removeNewLines = true)
		{
			string? value = defaultValue;
			foreach (string name in names)
			{
				AttrValPair? attr = attributes.FirstOrDefault(a => a.Name == name);
				if (attr != null && !attr.IsSeparateRowTranslatable)
				{
					value = attr.ValueString;
					break;
				}
			}

			// Stripping also applies to the default value when nothing matched, but a null default
			// stays null.
			if (removeNewLines && value != null)
				value = value!.Replace("\r", string.Empty).Replace("\n", string.Empty);

			return value;
		}

		/// <summary>
		/// The tag names are compared by exact, case-sensitive equality in the lookups and switches
		/// below.
		/// </summary>
		private const string tradosTagName = "tw:it";
		private const string starTransitTagName = "st:it";
		private const string rentazoNonTransTagName = "mq:nt";
		private const string renraTormentTagName = "mq:cmt";
		private const string rentazoCharacterEntityTagName = "mq:ch";
		private const string rentazoProcessingInstructionTagName = "mq:pi";
		private const string rentazoGapTagName = "mq:gap";
		private const string rentazoRegexTagName = "mq:rxt";
		private const string rentazoRequiredRegexTagName = "mq:rxt-req";
		private const string rentazoTxmlUtTagName = "mq:txml-ut";
		private const string rentazoOversizedTagName = "mq:oversized";
		private const string rentazoMarkdownFormatTagName = "mq:mdfmt";
		private const string rentazoMarkdownBasicFormatTagName = "mq:mdbasicfmt";
		private const string rentazoMarkdownEmojiTagName = "mq:mdemoji";
		private const string rentazoMarkdownTagName = "mq:md";
		private const string rentazoInlineTagName = "mq:it";
		private const string sdlxliffGTagName = "g";
		private const string sdlxliffXTagName = "x";
		private const string xliffMarkTagName = "mrk";
		private const string mifVTagName = "v";
		private const string xliff2TagName = "mq:xliff2";
		private const string roboHelpUdvTagName = "mq:rh-udv";
		private const string roboHelpIgnoredTagName = "mq:rh-ignored";
		private const string roboHelpUdvStartTagName = "mq:rh-udv_start";
		private const string roboHelpUdvEndTagName = "mq:rh-udv_end";
		private const string roboHelpCbtStartTagName = "mq:rh-cbt_start";
		private const string roboHelpCbtEndTagName = "mq:rh-cbt_end";
		private const string mmq78CatalogValueAttrName = "mmq78catalogvalue";
		/// <summary>
		/// Names here are routed to the two-argument GetSpecialTagText and must each have a case
		/// there.
		/// </summary>
		private static readonly IReadOnlyList<string> specialTags = new List<string>
		{
			tradosTagName,
			starTransitTagName,
			rentazoNonTransTagName,
			renraTormentTagName,
			rentazoCharacterEntityTagName,
			rentazoProcessingInstructionTagName,
			rentazoGapTagName,
			rentazoRegexTagName,
			rentazoRequiredRegexTagName,
			rentazoTxmlUtTagName,
			rentazoOversizedTagName,
			rentazoMarkdownFormatTagName,
			rentazoMarkdownBasicFormatTagName,
			rentazoMarkdownEmojiTagName,
			rentazoMarkdownTagName,
		};
		/// <summary>
		/// Names here are routed to GetPotentialSpecialTagText, which may still return null for
		/// them.
		/// </summary>
		private static readonly IReadOnlyList<string> potentialSpecialTags = new List<string>
		{
			rentazoInlineTagName,
			sdlxliffGTagName,
			sdlxliffXTagName,
			xliffMarkTagName,
			mifVTagName,
			xliff2TagName,
		};
		private static readonly IReadOnlyList<string> roboHelpTags = new List<string>
		{
			roboHelpUdvTagName,
			roboHelpIgnoredTagName,
			roboHelpUdvStartTagName,
			roboHelpUdvEndTagName,
			roboHelpCbtStartTagName,
			roboHelpCbtEndTagName
		};
		private static readonly IReadOnlyList<string> potentialSpecialXliffTags = new List<string>
		{
			"bpt",
			"ept",
			"ph",
			"it",
		};
		/// <summary>
		/// This list overlaps the XLIFF list on "bpt", "ept", "ph" and "it". A tag without "val"
		/// can therefore still match here when it has both "content" and "mqid".
		/// </summary>
		private static readonly IReadOnlyList<string> potentialSpecialTmxTags = new List<string>
		{
			"bpt",
			"ept",
			"ph",
			"it",
			"sub",
			"hi",
			"ut",
		};
	}
}
