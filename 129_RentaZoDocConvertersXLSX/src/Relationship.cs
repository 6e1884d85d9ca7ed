using System;

namespace RentaZo.DocConverters.XLSX
{
    /// <summary>
    /// A relationship of a worksheet part to a chart, drawing, chart user shape, slicer, timeline or hyperlink.
    /// </summary>
    internal class Relationship
    {

		internal const string ChartType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
		internal const string ChartExType = "http://schemas.microsoft.com/office/2014/relationships/chartEx";
		internal const string DrawingType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
		internal const string ChartUserShapeType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes";
		internal const string SlicerType = "http://schemas.microsoft.com/office/2007/relationships/slicer";
		internal const string TimelineType = "http://schemas.microsoft.com/office/2011/relationships/timeline";
		internal const string Hyperlink = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";

		/// <summary>
		/// Type of the object connected to the stylesheet
		/// </summary>
		internal string Type { get; private set; }

		/// <summary>
		/// Relative path of the target
		/// </summary>
		internal string Path { get; private set; }

		/// <summary>
		/// Relation id inside this collection
		/// </summary>
		internal string RelationId { get; private set; }

		/// <summary>
		/// Just fills up the internals
		/// </summary>
		internal Relationship(string type, string path, string relationId)
		{
			// Only the listed relationship types are accepted; any other type throws
			// ArgumentOutOfRangeException, so adding a type means adding its case here.
			switch (type)
			{
				case ChartType:
				case ChartExType:
				case DrawingType:
				case ChartUserShapeType:
				case SlicerType:
				case TimelineType:
				case Hyperlink:
						Type = type;
						Path = path;
						RelationId = relationId;
						break;
				default:
					throw new ArgumentOutOfRangeException();
			}

		}
    }

}
