using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Grids;

namespace RentaZo.Project.TabDocuments
{
	/// <summary>
	/// In no part: written from its callers (120's ViewsProjectSettingsControl, the named views page). A grid of the
	/// page's records (DataList, rows of the type ControlType) with one column layout for all languages and one for a
	/// selected language (GridSettingsFor*): the layout of the current LanguageMode is applied when the list is set and
	/// taken back when the user moves, resizes or hides a column, which OnGridSettingsChanged then reports. The sort
	/// order and the selected records can be kept across a refill (SaveSortOrderAndSelection).
	/// </summary>
	public class TranslationSettingsDataGrid : UserControl
	{
		private readonly DataGridView dataGrid;
		private SortableBindingList<TranslationDisplayedRecordBase> dataList;
		private bool applyingSettings;
		private DataGridViewColumn savedSortColumn;
		private ListSortDirection savedSortDirection;
		private List<object> savedSelection = new List<object>();

		public event GridSettingsChangedEventHandler OnGridSettingsChanged;

		public TranslationSettingsDataGrid()
		{
			dataGrid = new DataGridView
			{
				Dock = DockStyle.Fill,
				Name = "dataGrid",
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToOrderColumns = true,
				ReadOnly = true,
				RowHeadersVisible = false,
				SelectionMode = DataGridViewSelectionMode.FullRowSelect
			};
			dataGrid.ColumnWidthChanged += (s, e) => takeSettings();
			dataGrid.ColumnDisplayIndexChanged += (s, e) => takeSettings();
			Controls.Add(dataGrid);
		}

		public DataGridView DataGrid
		{
			get { return dataGrid; }
		}

		/// <summary>
		/// The record type of the rows; its public properties are the columns.
		/// </summary>
		public Type ControlType { get; set; }

		public List<string> UserNames { get; set; }

		public ushort MaxEditableDocumentAssignmentRole { get; set; }

		public DataGridSettings GridSettingsForAllLang { get; set; }

		public DataGridSettings GridSettingsForSpecifiedLang { get; set; }

		public LanguageMode LanguageMode { get; set; }

		public SortableBindingList<TranslationDisplayedRecordBase> DataList
		{
			get { return dataList; }
			set
			{
				dataList = value;
				applyingSettings = true;
				try
				{
					dataGrid.DataSource = value;
					applySettings();
				}
				finally
				{
					applyingSettings = false;
				}
				restoreSortOrderAndSelection();
			}
		}

		public void SaveSortOrderAndSelection()
		{
			savedSortColumn = dataGrid.SortedColumn;
			savedSortDirection = dataGrid.SortOrder == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending;
			savedSelection = dataGrid.SelectedRows.Cast<DataGridViewRow>().Select(r => dataItemOf(r)).Where(i => i != null).ToList();
		}

		public void ClearSortOrderAndSelection()
		{
			savedSortColumn = null;
			savedSelection = new List<object>();
		}

		/// <summary>
		/// Shows the records' current values.
		/// </summary>
		public void UpdateGrid()
		{
			dataGrid.Refresh();
		}

		/// <summary>
		/// Ends an edit in progress, so its value is taken before the page acts.
		/// </summary>
		public void ForceCellLeave()
		{
			dataGrid.EndEdit();
		}

		private DataGridSettings currentSettings
		{
			get { return LanguageMode == LanguageMode.SelectedLang ? GridSettingsForSpecifiedLang : GridSettingsForAllLang; }
		}

		private void applySettings()
		{
			DataGridSettings settings = currentSettings;
			if (settings == null)
			{
				return;
			}
			foreach (DataGridViewColumn column in dataGrid.Columns)
			{
				DataGridViewColumnSettings columnSettings = settings.GetColumnSettings(column.Name);
				if (columnSettings == null)
				{
					continue;
				}
				column.Visible = columnSettings.Visible;
				if (columnSettings.Width > 0)
				{
					column.Width = columnSettings.Width;
				}
				if (columnSettings.ColumnIndex >= 0 && columnSettings.ColumnIndex < dataGrid.Columns.Count)
				{
					column.DisplayIndex = columnSettings.ColumnIndex;
				}
			}
		}

		private void takeSettings()
		{
			if (applyingSettings || dataList == null)
			{
				return;
			}
			DataGridSettings settings = new DataGridSettings();
			foreach (DataGridViewColumn column in dataGrid.Columns)
			{
				settings.AddOrUpdateColumnSettings(column.Name, new DataGridViewColumnSettings { ColumnIndex = column.DisplayIndex, Visible = column.Visible, Width = column.Width });
			}
			if (LanguageMode == LanguageMode.SelectedLang)
			{
				GridSettingsForSpecifiedLang = settings;
			}
			else
			{
				GridSettingsForAllLang = settings;
			}
			OnGridSettingsChanged?.Invoke(LanguageMode);
		}

		private void restoreSortOrderAndSelection()
		{
			if (savedSortColumn != null && dataGrid.Columns.Contains(savedSortColumn.Name))
			{
				dataGrid.Sort(dataGrid.Columns[savedSortColumn.Name], savedSortDirection);
			}
			if (savedSelection.Count == 0)
			{
				return;
			}
			dataGrid.ClearSelection();
			foreach (DataGridViewRow row in dataGrid.Rows)
			{
				object item = dataItemOf(row);
				row.Selected = item != null && savedSelection.Any(s => sameItem(s, item));
			}
		}

		private static object dataItemOf(DataGridViewRow row)
		{
			return (row.DataBoundItem as TranslationDisplayedRecordBase)?.DataItem;
		}

		/// <summary>
		/// A grouped row holds an array of document infos: two rows are the same when they hold the same documents.
		/// </summary>
		private static bool sameItem(object a, object b)
		{
			if (a is Array arrayA && b is Array arrayB)
			{
				return arrayA.Cast<object>().SequenceEqual(arrayB.Cast<object>());
			}
			return Equals(a, b);
		}
	}
}
