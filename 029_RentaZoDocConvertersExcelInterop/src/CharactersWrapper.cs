/*
 * Wraps a span of characters in a cell or text frame. It gives the span's text, a FontWrapper for
 * its formatting, and Insert, which passes the string to Excel and returns Excel's result
 * unchanged.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class CharactersWrapper
	{
		private readonly Characters characters;

		public CharactersWrapper(Characters characters)
		{
			this.characters = characters;
		}

		public string Text
		{
			get { return characters.Text; }
			set { characters.Text = value; }
		}

		public FontWrapper Font
		{
			get { return new FontWrapper(characters.Font); }
		}

		public object Insert(string value)
		{
			return characters.Insert(value);
		}
	}
}
