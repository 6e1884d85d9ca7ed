namespace RentaZo.Common
{
	/// <summary>
	/// Index into RichTextAdapter.Fonts, which holds one font per FontStyle combination: a
	/// segment's text is drawn in the regular one. Written from its caller (147's ConcordanceGrid;
	/// no part holds it).
	/// </summary>
	public enum SegmentStyles
	{
		TargetText = (int)System.Drawing.FontStyle.Regular
	}
}
