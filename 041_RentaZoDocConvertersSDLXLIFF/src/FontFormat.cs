/*
 * A set of five character-formatting flags (bold, italic, underline, subscript, superscript) that
 * can each be true, false or unset. A FontFormat is filled from a "format" element with y/n
 * attributes, from a SectionChar, or by overlaying one format on another. It is written out either
 * as "value" entries of a format definition or as a single "format" element. RemoveBaseFormats and
 * GetNewFontFormat let a format be stored as a difference from a base format and rebuilt from it,
 * and Equals and HasMatchingFormatting compare formats.
 */
using RentaZo.DocConverterFramework.Sdk;
using System.Xml;

namespace RentaZo.DocConverters.SDLXLIFF
{
	public class FontFormat
	{
		/// <summary>
		/// Null means the flag was never set. The public getters report null as false, while the
		/// ...ValueSet and ...Set properties report whether a value exists.
		/// </summary>
		private bool? bold;

		public const string FormatText = "format";

		private const string trueValue = "y";

		private const string falseValue = "n";

		private bool? italic { get; set; }

		private bool? underline { get; set; }

		private bool? subscript { get; set; }

		private bool? superscript { get; set; }

		public bool Bold
		{
			get
			{
				if (bold.HasValue && bold.Value)
				{
					return true;
				}
				return false;
			}
			set
			{
				bold = value;
			}
		}

		public bool BoldValueSet
		{
			get
			{
				return bold.HasValue;
			}
			private set
			{
			}
		}

		public bool Italic
		{
			get
			{
				if (italic.HasValue && italic.Value)
				{
					return true;
				}
				return false;
			}
			set
			{
				italic = value;
			}
		}

		public bool ItalicValueSet
		{
			get
			{
				return italic.HasValue;
			}
			private set
			{
			}
		}

		public bool Underline
		{
			get
			{
				if (underline.HasValue && underline.Value)
				{
					return true;
				}
				return false;
			}
			set
			{
				underline = value;
			}
		}

		public bool UnderlineValueSet
		{
			get
			{
				return underline.HasValue;
			}
			private set
			{
			}
		}

		public bool Subscript
		{
			get
			{
				if (subscript.HasValue && subscript.Value)
				{
					return true;
				}
				return false;
			}
			set
			{
				subscript = value;
			}
		}

		public bool SubscriptSet
		{
			get
			{
				return subscript.HasValue;
			}
			private set
			{
			}
		}

		public bool Superscript
		{
			get
			{
				if (superscript.HasValue && superscript.Value)
				{
					return true;
				}
				return false;
			}
			set
			{
				superscript = value;
			}
		}

		public bool SuperscriptSet
		{
			get
			{
				return superscript.HasValue;
			}
			private set
			{
			}
		}

		/// <summary>
		/// All flags start unset, so GetDefaultFont gives a format that overrides nothing in
		/// GetNewFontFormat.
		/// </summary>
		public FontFormat()
		{
			bold = (italic = (underline = (subscript = (superscript = null))));
		}

		/// <summary>
		/// The reader must be positioned on, or on an attribute of, a "format" element; any other
		/// element throws.
		/// </summary>
		public FontFormat(XmlTextReader reader)
		{
			reader.MoveToElement();
			if (reader.LocalName != "format")
			{
				throw new System.Exception("Unexpected element!");
			}
			// Every flag is set to false first, so an attribute missing from the element counts as
			// an explicit false, not as unset.
			superscript = (subscript = (underline = (italic = (bold = false))));
			// Only the exact value "y" gives true. Any other value, such as "n" or "Y", gives
			// false, and unknown attribute names are ignored.
			for (int i = 0; i < reader.AttributeCount; i++)
			{
				reader.MoveToAttribute(i);
				switch (reader.Name)
				{
				case "b":
					Bold = reader.Value == "y";
					break;
				case "it":
					Italic = reader.Value == "y";
					break;
				case "ul":
					Underline = reader.Value == "y";
					break;
				case "sup":
					Superscript = reader.Value == "y";
					break;
				case "sub":
					Subscript = reader.Value == "y";
					break;
				}
			}
			reader.MoveToElement();
			if (reader.IsEmptyElement)
			{
				return;
			}
			// For a non-empty element, the loop reads forward until it reaches the matching
			// "format" end tag or the end of input, so the caller resumes after the element's
			// content.
			while (!reader.EOF && (reader.NodeType != XmlNodeType.EndElement || !(reader.LocalName == "format")))
			{
				reader.Read();
			}
		}

		/// <summary>
		/// Copies each flag that is set here onto the given format and returns that same object, so
		/// the argument itself is changed. For example, bold set to true here and italic set to
		/// false there gives a result with bold true and italic false.
		/// </summary>
		public FontFormat GetNewFontFormat(FontFormat format)
		{
			FontFormat fontFormat = format;
			if (bold.HasValue)
			{
				fontFormat.bold = bold;
			}
			if (italic.HasValue)
			{
				fontFormat.italic = italic;
			}
			if (underline.HasValue)
			{
				fontFormat.underline = underline;
			}
			if (subscript.HasValue)
			{
				fontFormat.subscript = subscript;
			}
			if (superscript.HasValue)
			{
				fontFormat.superscript = superscript;
			}
			return fontFormat;
		}

		/// <summary>
		/// Copies all five values from the character, replacing any unset state this format had.
		/// </summary>
		public void SetNewFontFormat(SectionChar ch)
		{
			bold = ch.FmtBold;
			italic = ch.FmtItalic;
			underline = ch.FmtUnderline;
			subscript = ch.FmtSub;
			superscript = ch.FmtSuper;
		}

		/// <summary>
		/// Compares the values as the getters report them, so an unset flag matches a character
		/// whose flag is false.
		/// </summary>
		public bool HasMatchingFormatting(SectionChar ch)
		{
			if (Bold != ch.FmtBold)
			{
				return false;
			}
			if (Italic != ch.FmtItalic)
			{
				return false;
			}
			if (Underline != ch.FmtUnderline)
			{
				return false;
			}
			if (Subscript != ch.FmtSub)
			{
				return false;
			}
			if (Superscript != ch.FmtSuper)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// For bold, italic and underline, both set-state and value must match. Subscript and
		/// superscript are compared only as reported, so unset and false count as equal for those
		/// two.
		/// </summary>
		public bool Equals(FontFormat format)
		{
			if (bold.HasValue != format.bold.HasValue)
			{
				return false;
			}
			if (italic.HasValue != format.italic.HasValue)
			{
				return false;
			}
			if (underline.HasValue != format.underline.HasValue)
			{
				return false;
			}
			if (bold.HasValue && Bold != format.Bold)
			{
				return false;
			}
			if (italic.HasValue && Italic != format.Italic)
			{
				return false;
			}
			if (underline.HasValue && Underline != format.Underline)
			{
				return false;
			}
			if (Subscript != format.Subscript)
			{
				return false;
			}
			if (Superscript != format.Superscript)
			{
				return false;
			}
			return true;
		}

		public FontFormat Clone()
		{
			FontFormat fontFormat = new FontFormat();
			fontFormat.bold = bold;
			fontFormat.italic = italic;
			fontFormat.underline = underline;
			fontFormat.subscript = subscript;
			fontFormat.superscript = superscript;
			return fontFormat;
		}

		/// <summary>
		/// Only bold, italic and underline that are set are written, each as "True" or "False". A
		/// single TextPosition entry is written only when subscript or superscript is true, and
		/// subscript takes precedence.
		/// </summary>
		public void WriteFormatIntoFormatDefinition(XmlWriter writer)
		{
			if (BoldValueSet)
			{
				writer.WriteStartElement("value");
				writer.WriteAttributeString("key", "Bold");
				writer.WriteString(Bold ? "True" : "False");
				writer.WriteFullEndElement();
			}
			if (ItalicValueSet)
			{
				writer.WriteStartElement("value");
				writer.WriteAttributeString("key", "Italic");
				writer.WriteString(Italic ? "True" : "False");
				writer.WriteFullEndElement();
			}
			if (UnderlineValueSet)
			{
				writer.WriteStartElement("value");
				writer.WriteAttributeString("key", "Underline");
				writer.WriteString(Underline ? "True" : "False");
				writer.WriteFullEndElement();
			}
			if (Subscript)
			{
				writer.WriteStartElement("value");
				writer.WriteAttributeString("key", "TextPosition");
				writer.WriteString("Subscript");
				writer.WriteFullEndElement();
			}
			else if (Superscript)
			{
				writer.WriteStartElement("value");
				writer.WriteAttributeString("key", "TextPosition");
				writer.WriteString("Superscript");
				writer.WriteFullEndElement();
			}
		}

		/// <summary>
		/// Always writes all five attributes, so unset flags come out as "n". Read back through the
		/// reader constructor, they become explicit false.
		/// </summary>
		public void WriteFormatAsSingleElement(XmlTextWriter writer)
		{
			writer.WriteStartElement("format");
			writer.WriteAttributeString("b", Bold ? "y" : "n");
			writer.WriteAttributeString("it", Italic ? "y" : "n");
			writer.WriteAttributeString("ul", Underline ? "y" : "n");
			writer.WriteAttributeString("sup", Superscript ? "y" : "n");
			writer.WriteAttributeString("sub", Subscript ? "y" : "n");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns a copy in which every flag whose reported value equals the base's is unset,
		/// leaving only the differences. For example, bold true against base bold true becomes
		/// unset, while italic true against base italic false stays true. A null base returns a
		/// plain copy.
		/// </summary>
		public FontFormat RemoveBaseFormats(FontFormat baseFontFormat)
		{
			FontFormat fontFormat = Clone();
			if (baseFontFormat == null)
			{
				return fontFormat;
			}
			if (fontFormat.Bold == baseFontFormat.Bold)
			{
				fontFormat.bold = null;
			}
			if (fontFormat.Italic == baseFontFormat.Italic)
			{
				fontFormat.italic = null;
			}
			if (fontFormat.Underline == baseFontFormat.Underline)
			{
				fontFormat.underline = null;
			}
			if (fontFormat.Subscript == baseFontFormat.Subscript)
			{
				fontFormat.subscript = null;
			}
			if (fontFormat.Superscript == baseFontFormat.Superscript)
			{
				fontFormat.superscript = null;
			}
			return fontFormat;
		}

		public static FontFormat GetDefaultFont()
		{
			return new FontFormat();
		}

		/// <summary>
		/// Declared with new rather than override, so this text is produced only when the static
		/// type is FontFormat. It is the format-definition "value" fragments joined as one string,
		/// which SDLXLIFFFormatDefinition.ToString builds on.
		/// </summary>
		public string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings
			{
				ConformanceLevel = ConformanceLevel.Fragment
			};
			using (XmlWriter writer = XmlWriter.Create(stringBuilder, settings))
			{
				WriteFormatIntoFormatDefinition(writer);
			}
			return stringBuilder.ToString();
		}
	}
}
