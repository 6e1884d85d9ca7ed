namespace RentaZo.DocConverters.MSWord
{
	/// <summary>
	/// Written from its callers (Group.cs, MSWordConverter.cs, MSWordObjects.cs, TwoColumnRTFHelper.cs): the
	/// character formatting in force in an RTF group or on a piece of plain text: \b \i \ul \super \sub, the font
	/// (\f), font size in half-points (\fs), colour table indexes (\cf, \cb) and the group's special style.
	/// </summary>
	public class GroupFormatting
	{
		public bool Bold;
		public bool Italic;
		public bool Underline;
		public bool Superscript;
		public bool Subscript;
		public int Font;
		// RTF's default size, 24 half-points (12 pt), as \plain sets it.
		public int FontSize = 24;
		public int ColorForeGround;
		public int ColorBackGround;
		public SpecialFormatStyle SpecialFormat;

		/// <summary>
		/// Takes over every value of the other formatting (a child group starts with its parent's).
		/// </summary>
		public void SetFrom(GroupFormatting other)
		{
			Bold = other.Bold;
			Italic = other.Italic;
			Underline = other.Underline;
			Superscript = other.Superscript;
			Subscript = other.Subscript;
			Font = other.Font;
			FontSize = other.FontSize;
			ColorForeGround = other.ColorForeGround;
			ColorBackGround = other.ColorBackGround;
			SpecialFormat = other.SpecialFormat;
		}
	}
}
