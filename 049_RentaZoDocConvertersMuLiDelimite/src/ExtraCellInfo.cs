/*
 * Holds one cell's position with its inline tag ranges and formatting-flag ranges, and serializes
 * them as a Cell element with Tags and Flags children. LoadExtraCellInfos starts on an
 * ExtraCellInfos element, builds a cell at each Cell start, fills it from the range loaders and
 * adds it at the Cell end tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.MuLiDelimited;

internal class ExtraCellInfo
{
	public const string ExtraCellInfoElement = "Cell";

	public const string FormattingInlineTagsElement = "Tags";

	public const string FormattingFlagsElement = "Flags";

	public const string CellIndexAttribute = "cell";

	public const string RowIndexAttribute = "row";

	public const string ColumnIndexAttribute = "column";

	public const string SheetIndexAttribute = "sheet";

	public int SheetIndex { get; set; }

	public string CellIndex { get; set; }

	public int RowIndex { get; set; }

	public int ColumnIndex { get; set; }

	public List<FormattingInlineTagRange> FormattingInlineTags { get; set; } = new List<FormattingInlineTagRange>();

	public List<FormattingFlagsRange> FormattingFlagsTags { get; set; } = new List<FormattingFlagsRange>();

	public bool HasInlineFormatting
	{
		get
		{
			// True when either list holds at least one range.
			if (!FormattingInlineTags.Any())
			{
				return FormattingFlagsTags.Any();
			}
			return true;
		}
	}

	public ExtraCellInfo()
	{
	}

	public ExtraCellInfo(int sheetIndex, string cellIndex, int rowIndex, int columnIndex)
	{
		SheetIndex = sheetIndex;
		CellIndex = cellIndex;
		RowIndex = rowIndex;
		ColumnIndex = columnIndex;
	}

	public void Save(XmlWriter writer)
	{
		if (!HasInlineFormatting)
		{
			return;
		}
		writer.WriteStartElement("Cell");
		writer.WriteAttributeString("cell", CellIndex);
		writer.WriteAttributeString("row", RowIndex.ToString());
		writer.WriteAttributeString("sheet", SheetIndex.ToString());
		writer.WriteAttributeString("column", ColumnIndex.ToString());
		writer.WriteStartElement("Tags");
		foreach (FormattingInlineTagRange formattingInlineTag in FormattingInlineTags)
		{
			formattingInlineTag.Save(writer);
		}
		writer.WriteEndElement();
		writer.WriteStartElement("Flags");
		foreach (FormattingFlagsRange formattingFlagsTag in FormattingFlagsTags)
		{
			formattingFlagsTag.Save(writer);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public static List<ExtraCellInfo> LoadExtraCellInfos(XmlReader reader)
	{
		List<ExtraCellInfo> list = new List<ExtraCellInfo>();
		if (reader.IsStartElement("ExtraCellInfos"))
		{
			// A self-closing ExtraCellInfos has no end tag to wait for, so an empty list is
			// returned at once.
			if (reader.IsEmptyElement)
			{
				return list;
			}
			ExtraCellInfo extraCellInfo = null;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name == "Cell")
					{
						// The sheet, row and column attributes are required integers; int.Parse
						// throws if one is missing or not a number.
						extraCellInfo = new ExtraCellInfo(int.Parse(reader.GetAttribute("sheet")), reader.GetAttribute("cell"), int.Parse(reader.GetAttribute("row")), int.Parse(reader.GetAttribute("column")));
					}
					// Tags and Flags attach to the most recently started Cell, so they are
					// expected only inside a Cell.
					if (reader.Name == "Tags")
					{
						extraCellInfo.FormattingInlineTags = FormattingInlineTagRange.LoadFormattingInlineTags(reader);
					}
					else if (reader.Name == "Flags")
					{
						extraCellInfo.FormattingFlagsTags = FormattingFlagsRange.LoadFormattingFlags(reader);
					}
					break;
				case XmlNodeType.EndElement:
					if (reader.Name == "Cell")
					{
						// A cell joins the list only at its end tag, after its Tags and Flags have
						// been read.
						list.Add(extraCellInfo);
					}
					else if (reader.Name == "ExtraCellInfos")
					{
						return list;
					}
					break;
				}
			}
			// Running out of input before the closing tag still returns the cells collected so
			// far.
			return list;
		}
		throw new ArgumentException("The XmlReader's current node should be a ExtraCellInfos node.");
	}

	public ExtraCellInfo CloneWithoutFormatting()
	{
		// Copies only the position; the copy has empty range lists, so its Save writes nothing
		// until ranges are added.
		return new ExtraCellInfo(SheetIndex, CellIndex, RowIndex, ColumnIndex);
	}
}
