/*
 * Describes one spreadsheet cell: its sheet, column letters and row, type, style, visibility,
 * ignore state and text as a CellText. Static helpers split an index such as AB7 into column and
 * row, and expand a range into every index it covers. BuildText turns plain text, plus the inline
 * tags and flag ranges in ExtraCellInfo, into formatted CellText. The column and row should be set
 * before BuildText runs, because it copies CellIndex into ExtraCellInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Common;

namespace RentaZo.DocConverters.MuLiDelimited
{
	public class CellInfo
	{
		private string column;
		private int row;
		private CellIgnoreReason ignoreReason;
		private CellType cellType;
		private string backgroundColor = "FFFFFFFF";
		private int styleID = -1;
		private bool wrapText;

		#region Properties
		public string SheetName { get; set; }
		public int SheetIndex { get; set; }

		public string Column
		{
			get
			{
				return column;
			}
			set
			{
				column = value;
			}
		}
		/// <summary>
		/// Recomputed from the column letters on every read; setting it replaces the letters.
		/// </summary>
		public int ColumnIndex
		{
			get { return MuLiDelimitedConfig.GetNumberFromExcelColumn(column); }
			set { column = MuLiDelimitedConfig.GetExcelColumnLetter(value); }
		}
		public int Row
		{
			get
			{
				return row;
			}
			set
			{
				row = value;
			}
		}

		public bool HasInlineFormatting
		{
			get
			{
				return this.Text.HasInlineFormatting;
			}
		}

		public CellText Text { get; private set; }

		public string ConditionRelevantValue { get; set; }

		public string BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value; }
		}

		public int StyleID
		{
			get { return styleID; }
			set { styleID = value; }
		}

		public CellIgnoreReason IgnoreReason
		{
			get
			{
				return ignoreReason;
			}
			set
			{
				ignoreReason = value;
				// Keeps IsIgnored in step with the reason, although IsIgnored can still be set on
				// its own.
				IsIgnored = (ignoreReason != CellIgnoreReason.None);
			}
		}

		public bool IsIgnoreReasonFormula
		{
			get
			{
				return ignoreReason == CellIgnoreReason.FormulaOrNumber || ignoreReason == CellIgnoreReason.SharedFormulaUsage;
			}
		}

		public CellType CellType
		{
			get
			{
				return cellType;
			}
			set
			{
				cellType = value;
			}
		}

		public bool IsFormula
		{
			get
			{
				return cellType == CellType.Formula || cellType == CellType.SharedFormula;
			}
		}

		public bool IsFormulaOrNumber
		{
			get
			{
				return (IsFormula || cellType == CellType.Number);
			}
		}

		public string CellTypeAsString
		{
			get
			{
				switch (cellType)
				{
					case CellType.Number:
						return RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.NumericType");
					case CellType.String:
						return RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.StringType");
					case CellType.Formula:
					case CellType.SharedFormula:
						return RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Excel.TypeMismatch.FormulaType");
					default:
						throw new Exception("Cell type not supported!");
				}
			}
		}
		public bool InHiddenRow { get; set; }
		public bool IsIgnored { get; set; }

		internal ExtraCellInfo ExtraCellInfo { get; private set; }
		internal string SharedFormulaRef { get; set; }
		public bool WrapText
        {
			get
            {
				return wrapText;
            }
			set
            {
				wrapText = value;
            }
        }
		#endregion
		public CellInfo()
		{
			// Text and ExtraCellInfo start non-null, so callers can read them before BuildText
			// runs.
			Text = new CellText(string.Empty);
			ExtraCellInfo = new ExtraCellInfo();
		}

		public void SetColumnAndRow(string cellIndex)
		{
			ColumnAndRowFromIndex(cellIndex, out column, out row);
		}

		public string CellIndex
		{
			get
			{
				// Null until both a column and a positive row are known; otherwise, for example, C
				// and 4 give C4.
				if (!string.IsNullOrEmpty(column) && Row > 0)
				{
					return column + row.ToString();
				}
				return null;
			}
		}

		internal static void ColumnAndRowFromIndex(string index, out string column, out int row)
		{
			int i = 0;
			column = string.Empty;
			// Expects letters followed by an integer: AB7 gives AB and 7. An index with no digits
			// runs past its end and throws, and a non-numeric tail makes int.Parse throw.
			while (char.IsLetter(index[i]))
			{
				column += index[i];
				i++;
			}
			row = int.Parse(index.Substring(i));
		}

		public static List<string> GetAllIndecesInInterval(string interval)
		{
			var bounds = interval.Split(':');
			if (bounds.Length == 1)
			{
				return new List<string> { bounds[0] };
			}
			else
			{
				int firstRow;
				int lastRow;
				string firstColumn, lastColumn;
				ColumnAndRowFromIndex(bounds[0], out firstColumn, out firstRow);
				ColumnAndRowFromIndex(bounds[1], out lastColumn, out lastRow);
				List<string> cells = new List<string>();
				int firstColumnIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(firstColumn);
				int lastColumnIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(lastColumn);
				// Expands column by column, so A1:B2 gives A1, A2, B1, B2; if the start lies after
				// the end on either axis, the list is empty.
				for (int i = firstColumnIndex; i <= lastColumnIndex; i++)
				{
					for (int j = firstRow; j <= lastRow; j++)
					{
						cells.Add(MuLiDelimitedConfig.GetExcelColumnLetter(i) + j);
					}
				}
				return cells;
			}
		}

		internal void BuildText(string plainText, ExtraCellInfo extraCellInfo)
		{
			this.ConditionRelevantValue = plainText;
			// Without inline formatting the whole text becomes one plain run.
			if (extraCellInfo == null || !extraCellInfo.HasInlineFormatting)
			{
				Text = new CellText(plainText);
			}
			else
			{
				if (string.IsNullOrEmpty(plainText))
				{
					// With empty text, each inline tag is emitted as an open tag directly followed
					// by its close tag, and Text and ExtraCellInfo are left as they were.
					foreach (var tag in extraCellInfo.FormattingInlineTags)
					{
						appendFormattingInlineTag(tag, SectionTag.Types.Open);
						appendFormattingInlineTag(tag, SectionTag.Types.Close);
					}
					return;
				}

				Text = new CellText(string.Empty);
				this.ExtraCellInfo = extraCellInfo;
				this.ExtraCellInfo.CellIndex = this.CellIndex;
				this.ExtraCellInfo.SheetIndex = this.SheetIndex;
				int nFlags = 0;
				// Runs to Length inclusive so tags ending after the last character still get
				// closed. At each position a tag ending there closes before one starting there
				// opens, and only the first match of each kind is used.
				for (int n = 0; n <= plainText.Length; n++)
				{
					appendFormattingInlineTag(extraCellInfo.FormattingInlineTags.FirstOrDefault(t => t.Range.End == n), SectionTag.Types.Close);
					appendFormattingInlineTag(extraCellInfo.FormattingInlineTags.FirstOrDefault(t => t.Range.Start == n), SectionTag.Types.Open);

					if (n == plainText.Length)
						break;
					
					// nFlags walks FormattingFlagsTags in list order and moves to the next range
					// when n reaches the current End, so the ranges need to be sorted and must not
					// overlap.
					if (nFlags < extraCellInfo.FormattingFlagsTags.Count)
					{
						if (n == extraCellInfo.FormattingFlagsTags[nFlags].Range.End)
						{
							nFlags++;
						}
					}

					if (nFlags < extraCellInfo.FormattingFlagsTags.Count)
					{
						if (extraCellInfo.FormattingFlagsTags[nFlags].Range.Contains(n))
						{
							Text.AppendString(plainText[n].ToString(), extraCellInfo.FormattingFlagsTags[nFlags].Flags);
						}
						else
						{
							Text.AppendString(plainText[n].ToString(), FormattingFlags.Default);
						}
					}
					else
					{
						Text.AppendString(plainText[n].ToString(), FormattingFlags.Default);
					}
				}
			}
		}

		private void appendFormattingInlineTag(FormattingInlineTagRange tag, SectionTag.Types tagType)
		{
			if (tag == null)
				return;

			var sectionTag = new SectionTag(tagType, tag.Name);
			if (tagType != SectionTag.Types.Close)
			{
				// Only opening tags carry the id attribute; closing tags carry just the name.
				sectionTag.Attributes.Add(new SectionAttribute("id", tag.Id));
			}
			Text.AppendITag(sectionTag);
		}

        public int CompareByColumn(string that)
        {
			// Orders column letters the way spreadsheet columns run: a shorter name comes first,
			// so Z sorts before AA. Equal lengths fall back to string.Compare, so B against A is
			// positive.
			if (Column.Length == that.Length)
            {
				return string.Compare(Column, that);
            }
			else
            {
				if (Column.Length > that.Length)
                {
					return 1;
				}
                else
                {
					return -1;
                }
            }
        }
    }
}
