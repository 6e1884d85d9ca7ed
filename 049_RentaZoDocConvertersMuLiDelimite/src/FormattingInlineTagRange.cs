/*
 * Records an inline tag, given by name and id, over a character range and writes it as a Tag
 * element with start, end, name and id attributes. LoadFormattingInlineTags collects the Tag
 * children of a Tags element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class FormattingInlineTagRange : FormattingRangeBase
{
	public const string FormattingInlineTagElement = "Tag";

	public const string NameAttribute = "name";

	public const string IdAttribute = "id";

	public readonly string Name;

	public readonly string Id;

	public FormattingInlineTagRange(IntRange range, string name, string id)
		: base(range)
	{
		Name = name;
		Id = id;
	}

	public void Save(XmlWriter writer)
	{
		writer.WriteStartElement("Tag");
		writer.WriteAttributeString(StartAttribute, Range.Start.ToString());
		writer.WriteAttributeString(EndAttribute, Range.End.ToString());
		writer.WriteAttributeString("name", Name);
		writer.WriteAttributeString("id", Id);
		writer.WriteEndElement();
	}

	public static List<FormattingInlineTagRange> LoadFormattingInlineTags(XmlReader reader)
	{
		List<FormattingInlineTagRange> list = new List<FormattingInlineTagRange>();
		if (reader.IsStartElement("Tags"))
		{
			// A self-closing Tags element has no end tag, so an empty list is returned at once.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
						if (reader.Name == "Tag")
						{
							// Start and end are required integers. A missing name or id leaves
							// that field null.
							list.Add(new FormattingInlineTagRange(IntRange.CreateFromStartEnd(int.Parse(reader.GetAttribute("start")), int.Parse(reader.GetAttribute("end"))), reader.GetAttribute("name"), reader.GetAttribute("id")));
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.Name == "Tags")
						{
							// Returns on the closing Tags tag, so ExtraCellInfo's loop goes on to
							// read Flags.
							return list;
						}
						break;
					}
				}
				return list;
			}
			return list;
		}
		throw new ArgumentException("The XmlReader's current node should be a Tags node.");
	}
}
