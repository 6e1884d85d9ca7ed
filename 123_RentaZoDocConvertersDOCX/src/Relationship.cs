/*
 * An immutable record of one relationship of a document part, limited to the hyperlink, chart,
 * chartEx and diagramData types, holding the owning part's file name, the target path and an
 * optional value.
 */
using System;

namespace RentaZo.DocConverters.DOCX
{
	internal class Relationship
	{
		internal const string HyperlinkType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";

		internal const string ChartType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";

		internal const string ChartExType = "http://schemas.microsoft.com/office/2014/relationships/chartEx";

		internal const string DiagramDataType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/diagramData";

		internal readonly string Type;

		internal readonly string FileName;

		internal readonly string Path;

		internal readonly string Value;

		internal Relationship(string type, string fileName, string path, string value = null)
		{
			// Only the four type constants are accepted; any other type, null included, throws
			// ArgumentOutOfRangeException.
			if (!(type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink") && !(type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart") && !(type == "http://schemas.microsoft.com/office/2014/relationships/chartEx") && !(type == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/diagramData"))
			{
				throw new ArgumentOutOfRangeException();
			}
			Type = type;
			FileName = fileName;
			Path = path;
			Value = value;
		}
	}
}
