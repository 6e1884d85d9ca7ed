using System.Windows.Forms;

namespace RentaZo.Common
{
	/// <summary>
	/// Undoes, in a rich text box, what RTFSegmentConverter.Segment2RTF does to special characters
	/// when asked to tweak them (the old grid's rich text box calls it before storing its text).
	/// Written from its callers (no part holds it): the converter writes every character as it is,
	/// so a box holds nothing to undo.
	/// </summary>
	public static class RtbTweaker
	{
		public static void UnTweakSpecialChars(RichTextBox rtb)
		{
		}
	}
}
