/*
 * Extension that builds a segment's plain text by concatenating the character values of its
 * formatted chars, skipping any flagged as markers.
 */
using System.Text;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework
{
	static class DocConverterFrameworkSegmentExtensions
	{
		internal static string ChangeTrackedPlainText(this Segment segment)
		{
			StringBuilder sb = new StringBuilder();
			foreach (FormattedChar fc in segment.Text)
			{
				if (fc.IsMarker == false)
				{
					sb.Append(fc.CharValue);
				}
			}
			return sb.ToString();
		}
	}
}
