/*
 * Wraps a shape's text frame and hands out character spans. Both ints go to Excel's Characters
 * call in order, and the result is wrapped in a CharactersWrapper.
 */
using Excel9.Interop;

namespace RentaZo.DocConverters.ExcelInteropWrappers
{
	public class TextFrameWrapper
	{
		private readonly TextFrame textFrame;

		public TextFrameWrapper(TextFrame textFrame)
		{
			this.textFrame = textFrame;
		}

		public CharactersWrapper Characters(int row, int column)
		{
			return new CharactersWrapper(textFrame.Characters(row, column));
		}
	}
}
