/*
 * Turns one inline tag string such as <b id="1"/> into a LegacyITag holding a name, a type (Open,
 * Close or OpenClose) and attributes. ResolveInline resets the shared fields and feeds the text
 * one character at a time to the function held in currentState. Each state function consumes one
 * character, sets the next state and returns Ready, EndSuccess or EndError. The states pass the
 * name being read (currentString), the tag being built and the attribute list between each other
 * through fields, so one instance parses only one string at a time. After a successful parse,
 * attribute values of the form @N are turned into text-holder segment numbers.
 */
using RentaZo.Migration.Document;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace RentaZo.Migration
{
	/// <summary>
	/// Parses legacy inline tags.
	/// </summary>
	internal class LegacyITagParser
	{
		/// <summary>
		/// Ready keeps the loop going; either End value stops it at the current character.
		/// </summary>
		enum StateResult { Ready, EndSuccess, EndError };
		delegate StateResult StateFunction(char c);

		private StateFunction currentState;
		private LegacyITag currentInlineLegacyTag;
		private bool currentLegacyTagIsClosing;
		private char currentAttrQuote;


		/// <summary>
		/// Returns null on any syntax error, on empty input, or when characters follow the closing
		/// '&gt;'. For example, "&lt;b&gt;x" reaches EndSuccess at 'b&gt;' with index 3, which is
		/// not the length 4, so the result is null.
		/// </summary>
		public LegacyITag ResolveInline(string inlineText)
		{
			currentState = state010;
			currentInlineLegacyTag = null;
			currentAttributes.Clear();
			currentLegacyTagIsClosing = false;

			int index = 0;
			StateResult stateResult = StateResult.Ready;
			while (index < inlineText.Length && stateResult == StateResult.Ready)
			{
				stateResult = currentState(inlineText[index]);
				index++;
			}

			// EndSuccess is only reached after every attribute has received a quoted value, so
			// attr.Value is never null here.
			if (index == inlineText.Length && stateResult == StateResult.EndSuccess)
			{
				//check if we have a text holder
				foreach(LegacyAttr attr in currentAttributes)
				{
					attr.TextHolderSegment = -1;
					int thSegmentNr;
					// "@12" gives segment 12 and an empty value. The length check rejects other
					// spellings of a number: "@012" parses to 12, but "12" plus '@' has length 3,
					// not 4. "@0", "@-1" and "@+5" also stay -1; only positive numbers and -2 are
					// accepted.
					if(attr.Value.Length > 1 && attr.Value[0]=='@')
					{
						if(int.TryParse(attr.Value.Substring(1), out thSegmentNr))
						{
							if(thSegmentNr > 0 || thSegmentNr == -2)
							{
								if(thSegmentNr.ToString().Length + 1 == attr.Value.Length)
								{
									attr.TextHolderSegment = thSegmentNr;
									attr.Value = "";
								}
							}
						}
					}
				}

				// The list is copied to an array, so clearing it on the next call leaves this
				// tag's attributes intact.
				currentInlineLegacyTag.Attributes = currentAttributes.ToArray();
				return currentInlineLegacyTag;
			}
			else
				return null;
		}

		StringBuilder sb = new StringBuilder();
		StringBuilder sbSub1 = new StringBuilder();
		List<int> cfIndexes = new List<int>();

		/// <summary>
		/// Throws if the tag name or any attribute name contains a character from invalidNameChars.
		/// </summary>
		void checkCharacterValidity(LegacyITag it)
		{
			if (-1 != it.Name.IndexOfAny(invalidNameChars))
				throw new Exception("Tag name '" + it.Name + "' contains invalid characters");

			for (int i = 0; i != it.Attributes.Length; i++)
				if (-1 != it.Attributes[i].Name.IndexOfAny(invalidNameChars))
					throw new Exception("Attribute name '" + it.Attributes[i].Name + "' contains invalid characters");
		}

		List<XmlElement> parseStack = new List<XmlElement>();

		StringBuilder inlineText = new StringBuilder();

		Dictionary<int, int> inlineIndices = new Dictionary<int, int>();

		List<LegacyCharFormat> LegacyCharFormats = new List<LegacyCharFormat>();


		/// <summary>
		/// Adds text to inlineText only when the innermost element on parseStack is bpt, ept, ph or
		/// it. parseStack must hold at least one element.
		/// </summary>
		void characters(string text)
		{
			string eName = parseStack[parseStack.Count - 1].Name;

			switch (eName)
			{
				case "seg": break;
				case "bpt":
				case "ept":
				case "ph":
				case "it":
					inlineText.Append(text);
					break;
			}
		}


		/// <summary>
		/// The same set of characters is used by the state functions and by checkCharacterValidity.
		/// </summary>
		private static char[] invalidNameChars = new char[] {'&', '<', '>', '=', '\'', '"', '/'};

		private bool isInvalidNameChar(char c)
		{
			foreach (char ch in invalidNameChars)
				if (ch == c)
					return true;
			return false;
		}

		StringBuilder currentString = new StringBuilder();
		List<LegacyAttr> currentAttributes = new List<LegacyAttr>();

		/// <summary>
		/// The first character must be '&lt;'; anything else, including leading whitespace, fails.
		/// </summary>
		StateResult state010(char c)
		{
			switch (c)
			{
				case '<':
					currentState = state020;
					return StateResult.Ready;
				default:
					return StateResult.EndError;
			}
		}

		/// <summary>
		/// After '&lt;': whitespace is skipped, '/' starts a closing tag, and any other valid
		/// character becomes the first character of an opening tag's name.
		/// </summary>
		StateResult state020(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state020;
				return StateResult.Ready;
			}
			else if (c == '/')
			{
				currentString.Length = 0;
				currentState = state030;
				currentLegacyTagIsClosing = true;
				return StateResult.Ready;
			}
			else if (isInvalidNameChar(c))
				return StateResult.EndError;
			currentString.Length = 0;
			currentString.Append(c);
			currentState = state100;
			return StateResult.Ready;
		}

		/// <summary>
		/// Skips whitespace after '&lt;/', then takes the first character of the closing tag's
		/// name.
		/// </summary>
		StateResult state030(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state030;
				return StateResult.Ready;
			}
			else if (isInvalidNameChar(c))
				return StateResult.EndError;

			currentString.Append(c);
			currentState = state040;
			return StateResult.Ready;
		}

		/// <summary>
		/// Reads the rest of a closing tag's name. The tag is created as soon as the name ends, so
		/// that state050 can attach attributes to it.
		/// </summary>
		StateResult state040(char c)
		{
			if (c == '>')
			{
				currentInlineLegacyTag = new LegacyITag();
				currentInlineLegacyTag.Name = currentString.ToString();
				currentInlineLegacyTag.Type = LegacyITagType.Close;
				return StateResult.EndSuccess;
			}
			else if (Char.IsWhiteSpace(c))
			{
				currentInlineLegacyTag = new LegacyITag();
				currentInlineLegacyTag.Name = currentString.ToString();
				currentInlineLegacyTag.Type = LegacyITagType.Close;
				currentState = state050;
				return StateResult.Ready;
			}
			if (isInvalidNameChar(c))
				return StateResult.EndError;

			currentString.Append(c);
			currentState = state040;
			return StateResult.Ready;
		}

		/// <summary>
		/// Whitespace after a closing tag's name. '&gt;' ends the tag; any other valid character
		/// starts an attribute name.
		/// </summary>
		StateResult state050(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state050;
				return StateResult.Ready;
			}
			else if (c == '>')
			{
				currentInlineLegacyTag = new LegacyITag();
				currentInlineLegacyTag.Name = currentString.ToString();
				currentInlineLegacyTag.Type = LegacyITagType.Close;
				return StateResult.EndSuccess;
			}


			else if (isInvalidNameChar(c))
				return StateResult.EndError;

			currentString.Length = 0;
			currentString.Append(c);
			currentState = state200;
			return StateResult.Ready;
		}

		/// <summary>
		/// Reads an opening tag's name. Whitespace, '/' or '&gt;' ends the name and creates the tag
		/// with the matching type.
		/// </summary>
		StateResult state100(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentInlineLegacyTag = new LegacyITag();
				currentInlineLegacyTag.Name = currentString.ToString();
				currentInlineLegacyTag.Type = LegacyITagType.Open;
				currentState = state110;
				return StateResult.Ready;
			}
			else if (c == '/')
			{
				currentInlineLegacyTag = new LegacyITag();
				currentInlineLegacyTag.Name = currentString.ToString();
				currentInlineLegacyTag.Type = LegacyITagType.OpenClose;
				currentState = state120;
				return StateResult.Ready;
			}
			else if (c == '>')
			{
				currentInlineLegacyTag = new LegacyITag();
				currentInlineLegacyTag.Name = currentString.ToString();
				currentInlineLegacyTag.Type = LegacyITagType.Open;
				return StateResult.EndSuccess;
			}
			else if (isInvalidNameChar(c))
				return StateResult.EndError;

			currentString.Append(c);
			currentState = state100;
			return StateResult.Ready;
		}

		/// <summary>
		/// After an opening tag's name and whitespace: '&gt;' ends the tag, '/' makes it
		/// self-closing, and any other valid character starts an attribute name.
		/// </summary>
		StateResult state110(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state110;
				return StateResult.Ready;
			}
			if (c == '>')
				return StateResult.EndSuccess;
			if (c == '/')
			{
				currentInlineLegacyTag.Type = LegacyITagType.OpenClose;
				currentState = state120;
				return StateResult.Ready;
			}
			else if (isInvalidNameChar(c))
				return StateResult.EndError;
			currentString.Length = 0;
			currentString.Append(c);
			currentState = state200;
			return StateResult.Ready;
		}

		/// <summary>
		/// After '/' only whitespace and '&gt;' are accepted.
		/// </summary>
		StateResult state120(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state120;
				return StateResult.Ready;
			}
			if (c == '>')
				return StateResult.EndSuccess;
			return StateResult.EndError;
		}

		/// <summary>
		/// Reads an attribute name. The LegacyAttr is added without a value as soon as the name
		/// ends; state230 fills in the value later.
		/// </summary>
		StateResult state200(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				LegacyAttr attr = new LegacyAttr();
				attr.Name = currentString.ToString();
				currentAttributes.Add(attr);
				currentState = state210;
				return StateResult.Ready;
			}
			else if (c == '=')
			{
				LegacyAttr attr = new LegacyAttr();
				attr.Name = currentString.ToString();
				currentAttributes.Add(attr);
				currentState = state220;
				return StateResult.Ready;
			}
			else if (isInvalidNameChar(c))
				return StateResult.EndError;

			currentString.Append(c);
			currentState = state200;
			return StateResult.Ready;
		}

		/// <summary>
		/// Only whitespace may come between an attribute name and '='.
		/// </summary>
		StateResult state210(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state210;
				return StateResult.Ready;
			}
			else if (c == '=')
			{
				currentState = state220;
				return StateResult.Ready;
			}
			return StateResult.EndError;
		}

		/// <summary>
		/// The opening quote may be ' or ". It is stored so that the other kind can appear inside
		/// the value.
		/// </summary>
		StateResult state220(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state220;
				return StateResult.Ready;
			}
			else if (c == '\'' || c == '\"')
			{
				currentAttrQuote = c;
				currentString.Length = 0;
				currentState = state230;
				return StateResult.Ready;
			}
			return StateResult.EndError;
		}

		/// <summary>
		/// Collects the value up to the matching quote, then decodes the five XML entities.
		/// &amp;amp; is replaced last, so "&amp;amp;lt;" becomes "&amp;lt;" and not "&lt;".
		/// </summary>
		StateResult state230(char c)
		{
			if (c == currentAttrQuote)
			{
				currentString.Replace("&lt;", "<");
				currentString.Replace("&gt;", ">");
				currentString.Replace("&apos;", "\'");
				currentString.Replace("&quot;", "\"");
				currentString.Replace("&amp;", "&");

				currentAttributes[currentAttributes.Count - 1].Value = currentString.ToString();
				currentState = state240;
				return StateResult.Ready;
			}

			currentString.Append(c);
			currentState = state230;
			return StateResult.Ready;
		}

		/// <summary>
		/// Right after a closing quote, the next attribute must be separated by whitespace. '/' is
		/// refused on closing tags.
		/// </summary>
		StateResult state240(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state260;
				return StateResult.Ready;
			}
			else if (c == '/')
			{
				if (currentLegacyTagIsClosing)
					return StateResult.EndError;
				currentInlineLegacyTag.Type = LegacyITagType.OpenClose;
				currentState = state250;
				return StateResult.Ready;
			}
			else if (c == '>')
				return StateResult.EndSuccess;
			return StateResult.EndError;
		}

		StateResult state250(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state250;
				return StateResult.Ready;
			}
			else if (c == '>')
				return StateResult.EndSuccess;
			return StateResult.EndError;
		}

		/// <summary>
		/// Like state110, but '/' is refused on a closing tag, and a new attribute name may start
		/// here.
		/// </summary>
		StateResult state260(char c)
		{
			if (Char.IsWhiteSpace(c))
			{
				currentState = state260;
				return StateResult.Ready;
			}
			else if (c == '/')
			{
				if (currentLegacyTagIsClosing)
					return StateResult.EndError;
				currentInlineLegacyTag.Type = LegacyITagType.OpenClose;
				currentState = state250;
				return StateResult.Ready;
			}
			else if (c == '>')
				return StateResult.EndSuccess;
			else if (isInvalidNameChar(c))
				return StateResult.EndError;
			currentString.Length = 0;
			currentString.Append(c);
			currentState = state200;
			return StateResult.Ready;
		}
	}
}
