/*
 * Carries one line hit: its line index, its start offset in the line and its content type.
 */
namespace RentaZo.DocConverters.MSG
{
    internal class LineHitInfo
    {
		public int LineIndex { get; set; }
		public int StartIndexInLine { get; set; }
		public ContentType Type { get; set; }
	}
}
