/*
 * A token of the filter text: its text, its start and length in the source, whether it is
 * whitespace, its word type and a brush for highlighting.
 */
namespace RentaZo.Controls.WPF.Common.Legacy
{
	using System.Windows.Media;

	public class Word
	{
		public WordTypeEnum WordType { get; set; }

		public string Text { get; set; }

		public bool IsWhiteSpace { get; set; }

		public int Start { get; set; }

		public int Length { get; set; }

		public Brush HighlightColor { get; set; }

		public Word(string text, int start)
		{
			this.Text = text;
			this.IsWhiteSpace = string.IsNullOrWhiteSpace(text);
			this.Start = start;
			this.Length = this.Text.Length;
		}

		public Word(string text, int start, Brush brush): this(text, start)
		{
			this.HighlightColor = brush;
		}

		/// <summary>
		/// Builds a highlight span only, so Text stays null, IsWhiteSpace stays false and ToString
		/// returns null.
		/// </summary>
		public Word(int start, int length, Brush b)
		{
			this.Start = start;
			this.Length = length;
			this.HighlightColor = b;
		}

		public override string ToString()
		{
			return this.Text;
		}
	}
}
