/*
 * Pairs a character range with formatting flags and serializes it as a Flag element carrying
 * start, end and the flag attributes. LoadFormattingFlags reads the Flag children of a Flags
 * element into a list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class FormattingFlagsRange : FormattingRangeBase
{
	public const string FormattingFlagElement = "Flag";

	public FormattingFlags Flags;

	public bool IsDefault => Flags.Equals(FormattingFlags.Default);

	public FormattingFlagsRange(IntRange range, FormattingFlags flags)
		: base(range)
	{
		Flags = flags;
	}

	public void Save(XmlWriter writer)
	{
		writer.WriteStartElement("Flag");
		writer.WriteAttributeString(StartAttribute, Range.Start.ToString());
		writer.WriteAttributeString(EndAttribute, Range.End.ToString());
		Flags.Save(writer);
		writer.WriteEndElement();
	}

	public static List<FormattingFlagsRange> LoadFormattingFlags(XmlReader reader)
	{
		List<FormattingFlagsRange> list = new List<FormattingFlagsRange>();
		if (reader.IsStartElement("Flags"))
		{
			// An empty Flags element yields an empty list without reading further.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
					{
						if (!(reader.Name == "Flag"))
						{
							break;
						}
						FormattingFlags flags = FormattingFlags.LoadFormattingFlags(reader);
						// Start and end come from the same Flag element as the flags, because
						// FormattingFlags.LoadFormattingFlags does not move the reader.
						list.Add(new FormattingFlagsRange(IntRange.CreateFromStartEnd(int.Parse(reader.GetAttribute("start")), int.Parse(reader.GetAttribute("end"))), flags));
						break;
					}
					case XmlNodeType.EndElement:
						if (reader.Name == "Flags")
						{
							// Stops on the closing Flags tag, so the caller's loop continues from
							// there.
							return list;
						}
						break;
					}
				}
				return list;
			}
			return list;
		}
		throw new ArgumentException("The XmlReader's current node should be a Flags node.");
	}
}
