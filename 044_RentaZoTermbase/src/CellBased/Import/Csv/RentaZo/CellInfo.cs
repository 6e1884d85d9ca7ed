/*
 * Captures an Aspose.Cells cell's row, column and string value, and records for each character of
 * that string whether it is shown in pure red (ARGB 255,255,0,0). If the cell has no per-character
 * font settings, the display style's font colour decides for the whole text. Otherwise each text
 * run in red marks its own character range. Equality and hashing use only row and column, so two
 * CellInfo objects at the same position are equal whatever their contents.
 */
using Aspose.Cells;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace RentaZo.Termbase.CellBased.Import.Csv.RentaZo
{
    public class CellInfo
    {
        private readonly int redArgb = Color.FromArgb(255, 255, 0, 0).ToArgb();

        public int RowIndex { get; private set; }

        public int ColumnIndex { get; private set; }

        public bool HasForbiddenRange { get { return coloredRanges.Any(colored => colored); } }

        /// <summary>
        /// An empty cell value has no entries, so it is never entirely forbidden.
        /// </summary>
        public bool EntireCellIsForbidden { get { return coloredRanges.Any() && coloredRanges.All(colored => colored); } }

        private List<bool> coloredRanges;

        private string cellValueString;

        public string GetCellValueString { get { return cellValueString; } }

        public CellInfo(Cell cell)
        {
            RowIndex = cell.Row;
            ColumnIndex = cell.Column;
            FillCellInfo(cell);
        }

        public override bool Equals(object obj)
        {
            CellInfo other = obj as CellInfo;
            if (other == null)
                return false;
            return this.RowIndex == other.RowIndex &&
                    this.ColumnIndex == other.ColumnIndex;
        }

        public override int GetHashCode()
        {
            return new { RowIndex, ColumnIndex }.GetHashCode();
        }

        /// <summary>
        /// Returns false for any range that does not fit inside the text. A zero-length range that
        /// fits returns true. For example, with "abc", start 1 and length 2 check indexes 1 and 2.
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

        /// <summary>
        /// Collect color informations into <see cref="coloredRanges"/>
        /// </summary>
        private void FillCellInfo(Cell cell)
        {
            cellValueString = cell.StringValue;
            // One false flag per character of the string value, so indexes line up with character
            // positions.
            coloredRanges = cellValueString.Select(l => false).ToList();

            FontSetting[] fSettings = cell.GetCharacters();
            if (fSettings == null)
            {
                Style style = cell.GetDisplayStyle();
                if (style.Font.Color.ToArgb() == redArgb)
                {
                    MarkRangeColored(0, coloredRanges.Count);
                }
            }
            else
            {
                foreach (FontSetting fSetting in fSettings)
                {
                    if (fSetting.Type == Aspose.Cells.Drawing.Texts.TextNodeType.Run)
                    {
                        if (fSetting.Font.Color.ToArgb() == redArgb)
                        {
                            MarkRangeColored(fSetting.StartIndex, fSetting.Length);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A range that does not fit is ignored as a whole rather than clipped to the text length.
        /// </summary>
        private void MarkRangeColored(int start, int length)
        {
            if (start < 0 || length < 0 || start + length > coloredRanges.Count)
                return;
            for (int i = start; i < start + length; i++)
                coloredRanges[i] = true;
        }
    }
}
