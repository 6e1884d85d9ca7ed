/*
 * Passes the font attributes of an Excel character span through as untyped objects. Reads keep
 * whatever COM type Excel returns, and writes reach Excel without any conversion. Subscript and
 * Superscript can only be read here; the other six attributes can also be set.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class FontWrapper
	{
		private readonly Font font;

		public FontWrapper(Font font)
		{
			this.font = font;
		}

		public object Bold
		{
			get { return font.Bold; }
			set { font.Bold = value; }
		}

		public object Italic
		{
			get { return font.Italic; }
			set { font.Italic = value; }
		}

		public object Underline
		{
			get { return font.Underline; }
			set { font.Underline = value; }
		}

		public object Subscript
		{
			get { return font.Subscript; }
		}

		public object Superscript
		{
			get { return font.Superscript; }
		}

		public object Color
		{
			get { return font.Color; }
			set { font.Color = value; }
		}

		public object Size
		{
			get { return font.Size; }
			set { font.Size = value; }
		}

		public object Name
		{
			get { return font.Name; }
			set { font.Name = value; }
		}
	}
}
