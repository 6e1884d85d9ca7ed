using System;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.RegexText
{
	/// <summary>
	/// Settings presented in "Paragraph separation settings" tab.
	/// </summary>
	[Serializable]
	public class ParagraphSeparator
	{
		/// <summary>
		/// When set to:
		/// NewLine - every line is a translatable unit.
		/// EmptyLine - empty lines separate paragraph units.
		/// LineWithWSOnly - lines containing only white space characters separate paragraphs.
		/// CustomRegex - uses ParagraphStart and ParagraphEnd to separate paragraph units.
		/// </summary>
		public ParagraphSeparatorType SeparatorType;
		/// <summary>
		/// Used only when SeparatorType is CustomRegex. Either field may be null.
		/// </summary>
		public Regex ParagraphEnd;
		public Regex ParagraphStart;

		internal void CopyData (ParagraphSeparator orig)
		{
			this.SeparatorType = orig.SeparatorType;
			if (orig.ParagraphEnd != null)
				this.ParagraphEnd = new Regex (orig.ParagraphEnd.ToString ());
			else
				this.ParagraphEnd = null;
			if (orig.ParagraphStart != null)
				this.ParagraphStart = new Regex (orig.ParagraphStart.ToString ());
			else
				this.ParagraphStart = null;
		}

		/// <summary>
		/// The numeric values are fixed explicitly, so keep them when adding members.
		/// </summary>
		public enum ParagraphSeparatorType {
			NewLine = 0,
			EmptyLine = 1,
			LineWithWSOnly = 2,
			CustomRegex = 3,
		}
	}
}
