namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// Formatting options for a text run.
	/// </summary>
	public class FormattingFlags
	{
		#region public		

		/// <summary>
		/// Initializes a new instance of the <see cref="FormattingFlags"/> class.
		/// </summary>
		public FormattingFlags( bool bold, bool italic, bool underline, bool subscript, bool superscript, bool rtl )
		{
			// All six flags are independent. Nothing here stops subscript and superscript from
			// both being set.
			this.Bold = bold;
			this.Italic = italic;
			this.Underline = underline;
			this.Subscript = subscript;
			this.Superscript = superscript;
			this.Rtl = rtl;
		}



		/// <summary>
		/// This property decides if the text is written in bold format
		/// </summary>
		public bool Bold;

		/// <summary>
		/// This property decides if the text is written in italic format
		/// </summary>
		public bool Italic;

		/// <summary>
		/// This property decides if the text is underlined
		/// </summary>
		public bool Underline;

		/// <summary>
		/// This property decides if the text is written with subscript aligment
		/// </summary>
		public bool Subscript;

		/// <summary>
		/// This property decides if the text is written with superscript aligment
		/// </summary>
		public bool Superscript;

		/// <summary>
		/// This property decides if the text is written from right to left (Arabic)
		/// </summary>
		public bool Rtl;

		#endregion
	}
}
