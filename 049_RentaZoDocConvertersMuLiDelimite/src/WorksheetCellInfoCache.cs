/*
 * Indexes one worksheet's cells by column name and by row, keeping for each column a list with one
 * slot per row, in the order the rows were first seen. The constructor builds this grid and tracks
 * the cell count, the smallest and largest row and the rightmost column holding text. Add later
 * fills empty slots in rows already present. Lookups take either a cell reference with a sheet
 * row, or a slot position with a numeric column.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.MuLiDelimited
{
	internal class WorksheetCellInfoCache
	{
		private string sheetName;
		private int cellCount;
		private int minRow = int.MaxValue;
		private int maxRow = -1;
		private List<CellInfo> sheetCells;

		/// <summary>
		/// Maps sheet row numbers to slot positions: cells A5, B5 and A9 give 5 to 0 and 9 to 1,
		/// with column A holding both of its cells and column B holding B5 then null.
		/// </summary>
		private Dictionary<int, int> real2memoryRowIdxMapping = new Dictionary<int, int>();
		private Dictionary<string, List<CellInfo>> columns = new Dictionary<string, List<CellInfo>>();


		public WorksheetCellInfoCache(string sheetName, List<CellInfo> sheetCells)
		{
			this.sheetName = sheetName;
			this.sheetCells = sheetCells;
			foreach (var cell in sheetCells)
			{
				if (!this.columns.ContainsKey(cell.Column))
				{
					// A column first seen late is padded with nulls for the rows already recorded,
					// so every column list stays as long as the row count.
					int rowCount = this.real2memoryRowIdxMapping.Count;
					List<CellInfo> colList = new List<CellInfo>(rowCount);
					colList.AddRange(Enumerable.Repeat((CellInfo)null, rowCount));
					this.columns.Add(cell.Column, colList);
				}
				// Every cell is checked, so a column counts once any of its cells holds text.
				if (!cell.Text.IsEmpty && MaxUsedTextContainingColumn < cell.ColumnIndex)
					MaxUsedTextContainingColumn = cell.ColumnIndex;
				if (!this.real2memoryRowIdxMapping.ContainsKey(cell.Row))
				{
					this.real2memoryRowIdxMapping.Add(cell.Row, this.real2memoryRowIdxMapping.Count);
					// A new row appends an empty slot to every column, including one created just
					// before.
					foreach (var colList in this.columns.Values)
						colList.Add(null);
				}
				// A second cell with the same column and row is rejected.
				if (this.columns[cell.Column][this.real2memoryRowIdxMapping[cell.Row]] != null)
					throw new Exception("Cell overwriting not allowed."); ;
				this.columns[cell.Column][this.real2memoryRowIdxMapping[cell.Row]] = cell;
				this.cellCount++;
				if (cell.Row < this.minRow)
				{
					this.minRow = cell.Row;
				}
				if (cell.Row > this.maxRow)
				{
					this.maxRow = cell.Row;
				}
			}
		}

		public bool IsEmpty { get { return cellCount == 0; } }


		internal CellInfo GetCell(string cellIndex)
		{
			string columnName;
			int rowIndex;
			CellInfo.ColumnAndRowFromIndex(cellIndex, out columnName, out rowIndex);
			if (!this.columns.ContainsKey(columnName))
				return null;
			// The row is translated from the sheet row number to its slot position.
			return this.columns[columnName][this.real2memoryRowIdxMapping[rowIndex]];
		}

		/// <summary>
		/// Here row is a slot position, not a sheet row number, and the column index is turned into
		/// a column name first.
		/// </summary>
		internal CellInfo GetCell(int row, int column)
		{
			string colname = MuLiDelimitedConfig.GetExcelColumnLetter(column);
			if (!this.columns.ContainsKey(colname) || row < 0 || row >= this.columns[colname].Count)
				return null;
			var cell = this.columns[colname][row];
			return cell;
		}

		internal List<int> GetRowIndeces()
		{

			// Slot positions run consecutively from 0, so this returns 0 up to the row count minus
			// one.
			var indeces = this.real2memoryRowIdxMapping.Values.OrderBy(x => x).ToList();
			return indeces;
		}

		internal List<int> GetRealRowIndeces()
		{
			return this.real2memoryRowIdxMapping.Keys.OrderBy(x => x).ToList();
		}

		internal void Add(CellInfo currentCellInfo, int row)
		{
			if (row < 0 || row >= this.real2memoryRowIdxMapping.Count)
				throw new Exception("Cell can only be added this way to an existing and row.");

			// Turns the slot position into its sheet row by taking the key at that position in the
			// mapping.
			currentCellInfo.Row = this.real2memoryRowIdxMapping.Keys.ElementAt(row);
			this.Add(currentCellInfo);

		}

		internal void Add(CellInfo currentCellInfo)
		{
			if (!this.real2memoryRowIdxMapping.ContainsKey(currentCellInfo.Row))
				throw new Exception("Cell can only be added this way to an existing and row.");

			if (!this.columns.ContainsKey(currentCellInfo.Column))
			{
				int rowCount = this.real2memoryRowIdxMapping.Count;
				List<CellInfo> newCol = new List<CellInfo>(rowCount);
				newCol.AddRange(Enumerable.Repeat((CellInfo)null, rowCount));
				this.columns.Add(currentCellInfo.Column, newCol);
			}
			if (this.columns[currentCellInfo.Column][this.real2memoryRowIdxMapping[currentCellInfo.Row]] != null)
				throw new Exception("Only missing cells can be added."); ;
			this.columns[currentCellInfo.Column][this.real2memoryRowIdxMapping[currentCellInfo.Row]] = currentCellInfo;
		}
		public int MaxUsedTextContainingColumn { get; private set; }

		internal List<CellInfo> GetRowCellsInDescendingColumnOrder(int rowIndex)
		{
			// Takes a sheet row number; a row not in the cache makes the dictionary lookup throw
			// KeyNotFoundException.
			int memoryRowIndex = this.real2memoryRowIdxMapping[rowIndex];
			List<CellInfo> cellsInOrder = new List<CellInfo>(this.columns.Count);
			foreach (var columnList in this.columns.Values)
			{
				if (columnList[memoryRowIndex] != null)
					cellsInOrder.Add(columnList[memoryRowIndex]);
			}
			return cellsInOrder.OrderByDescending(x => x.ColumnIndex).ToList();
		}

		public int MinRow { get => minRow; }

		public int MaxRow { get => maxRow; }

		internal bool ContainsRow(int row)
		{
			return this.real2memoryRowIdxMapping.ContainsKey(row);
		}
	}
}
