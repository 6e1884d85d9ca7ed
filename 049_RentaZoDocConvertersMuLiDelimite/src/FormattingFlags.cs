/*
 * Bold, italic, underline and vertical alignment for a text run, written as the b, i, u and va
 * attributes of a Flag element. Equals compares all four fields, so IsDefault holds only for plain
 * baseline text.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class FormattingFlags
{
	public const string BoldAttribute = "b";

	public const string ItalicAttribute = "i";

	public const string UnderlinedAttribute = "u";

	public const string VertAlignAttribute = "va";

	public enum VertAlignType
	{
		BaseLine,
		Subscript,
		Superscript
	}

	public bool Bold { get; set; }

	public bool Italic { get; set; }

	public bool Underlined { get; set; }

	public VertAlignType VertAlign { get; set; }

	/// <summary>
	/// A new instance is created on every access, so changing one does not affect later defaults.
	/// </summary>
	public static FormattingFlags Default => new FormattingFlags(b: false, i: false, u: false, VertAlignType.BaseLine);

	public bool IsDefault => Equals(Default);

	public FormattingFlags(bool b, bool i, bool u, VertAlignType vertAlign)
	{
		Bold = b;
		Italic = i;
		Underlined = u;
		VertAlign = vertAlign;
	}

	public void Save(XmlWriter writer)
	{
		// Booleans are written as True or False and the alignment by its enum name, which
		// LoadFormattingFlags parses back.
		writer.WriteAttributeString("b", Bold.ToString());
		writer.WriteAttributeString("i", Italic.ToString());
		writer.WriteAttributeString("u", Underlined.ToString());
		writer.WriteAttributeString("va", VertAlign.ToString());
	}

	public static FormattingFlags LoadFormattingFlags(XmlReader reader)
	{
		if (reader.IsStartElement("Flag"))
		{
			// An absent or unknown va value leaves BaseLine, the enum default, instead of
			// throwing. The b, i and u attributes are required.
			Enum.TryParse<VertAlignType>(reader.GetAttribute("va"), out var result);
			return new FormattingFlags(bool.Parse(reader.GetAttribute("b")), bool.Parse(reader.GetAttribute("i")), bool.Parse(reader.GetAttribute("u")), result);
		}
		throw new ArgumentException("The XmlReader's current node should be a Flag node.");
	}

	/// <summary>
	/// Accepts only these lowercase names, which differ from the enum names Save writes; any other
	/// value throws.
	/// </summary>
	public static VertAlignType StringToVertAlignType(string vertAlign)
	{
		return vertAlign switch
		{
			"baseline" => VertAlignType.BaseLine, 
			"superscript" => VertAlignType.Superscript, 
			"subscript" => VertAlignType.Subscript, 
			_ => throw new Exception("This vertical alignment type is not supported!"), 
		};
	}

	public override bool Equals(object obj)
	{
		if (obj == null || GetType() != obj.GetType())
		{
			return false;
		}
		if (!(obj is FormattingFlags formattingFlags))
		{
			return false;
		}
		if (Bold == formattingFlags.Bold && Italic == formattingFlags.Italic && Underlined == formattingFlags.Underlined)
		{
			return VertAlign == formattingFlags.VertAlign;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Each flag and each alignment sets its own bit, so equal flags always hash alike; e.g.
		// bold superscript gives 1 | 0x10 = 17.
		int num = 0;
		if (Bold)
		{
			num |= 1;
		}
		if (Italic)
		{
			num |= 2;
		}
		if (Underlined)
		{
			num |= 4;
		}
		if (VertAlign == VertAlignType.Subscript)
		{
			num |= 8;
		}
		if (VertAlign == VertAlignType.Superscript)
		{
			num |= 0x10;
		}
		if (VertAlign == VertAlignType.BaseLine)
		{
			num |= 0x20;
		}
		return num;
	}
}
