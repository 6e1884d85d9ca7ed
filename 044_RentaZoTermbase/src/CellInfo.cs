/*
 * Records which characters of a spreadsheet cell's text are set in opaque pure red, marking them
 * as forbidden. The constructor copies the cell's position and text, then keeps one flag per
 * character, taken from the per-run fonts when the cell has runs or from its display style
 * otherwise. Later queries only read these flags.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Cells;

namespace RentaZo.Termbase
{
	public class CellInfo
	{
		public int RowIndex { get; private set; }
		public int ColumnIndex { get; private set; }
		public bool HasForbiddenRange => coloredRanges.Any(c => c);
		/// <summary>
		/// Empty cell text gives HasForbiddenRange false but EntireCellIsForbidden true, since
		/// there are no uncoloured characters.
		/// </summary>
		public bool EntireCellIsForbidden => !coloredRanges.Any(c => !c);
		public string GetCellValueString => cellValueString;

		private readonly int redArgb = Color.FromArgb(255, 255, 0, 0).ToArgb();
		private List<bool> coloredRanges;
		private string cellValueString;

		public CellInfo(Cell cell)
		{
			RowIndex = cell.Row;
			ColumnIndex = cell.Column;
			fillCellInfo(cell);
		}

		/// <summary>
		/// Equality and hash use only row and column, so two CellInfo objects for the same position
		/// match even if their text differs.
		/// </summary>
		public override bool Equals(object obj)
		{
			var ci = obj as CellInfo;
			if (ci == null)
				return false;
			return RowIndex == ci.RowIndex && ColumnIndex == ci.ColumnIndex;
		}

		public override int GetHashCode()
		{
			return new { RowIndex, ColumnIndex }.GetHashCode();
		}

		/// <summary>
		/// Out-of-bounds ranges report false, while a zero-length range inside the text reports
		/// true.
		/// </summary>
		public bool IsRangeForbidden(int start, int length)
		{
			if (start < 0 || length < 0 || start + length > coloredRanges.Count)
				return false;
			for (int i = start; i < start + length; i++)
				if (!coloredRanges[i])
					return false;
			return true;
		}

		private void fillCellInfo(Cell cell)
		{
			cellValueString = cell.StringValue;
			coloredRanges = new List<bool>();
			foreach (char c in cellValueString)
				coloredRanges.Add(false);

			FontSetting[] chars = cell.GetCharacters();
			if (chars == null)
			{
				var style = cell.GetDisplayStyle();
				if (style.Font.Color.ToArgb() == redArgb)
					markRangeColored(0, coloredRanges.Count);
			}
			else
			{
				for (int i = 0; i < chars.Length; i++)
				{
					var range = chars[i];
					if (range.Type != Aspose.Cells.Drawing.Texts.TextNodeType.TextRun)
						continue;
					if (range.Font.Color.ToArgb() == redArgb)
						markRangeColored(range.StartIndex, range.Length);
				}
			}
		}

		private void markRangeColored(int start, int length)
		{
			if (start < 0 || length < 0 || start + length > coloredRanges.Count)
				return;
			for (int i = start; i < start + length; i++)
				coloredRanges[i] = true;
		}
	}
}
