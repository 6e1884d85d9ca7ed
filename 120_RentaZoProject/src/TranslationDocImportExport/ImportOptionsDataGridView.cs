using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DocConverterConfiguration;

namespace RentaZo.Project.TranslationDocImportExport
{
	/// <summary>
	/// In no part: written from its caller (ImportOptionsDataGridViewWithLanguageSupport). A grid of import tasks in
	/// virtual mode: one row a display record, the columns the *ColumnAvailable flags allow, sorting by column header,
	/// and a context menu the derived grids extend.
	/// </summary>
	public class ImportOptionsDataGridView : DataGridView
	{
		protected readonly List<ImportOptionsDisplayRecordBase> displayRecords = new List<ImportOptionsDisplayRecordBase>();
		protected ContextMenuStrip contextmenu;
		protected DataGridViewTextBoxColumn FileNameColumn;
		private DataGridViewTextBoxColumn extensionColumn;
		private DataGridViewTextBoxColumn filterColumn;
		private DataGridViewTextBoxColumn configColumn;

		public ImportOptionsDataGridView(string serverUrl)
		{
			ConfigRepository = new ImportConfigRepository(serverUrl, (IList<string>)null);
			VirtualMode = true;
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AutoGenerateColumns = false;
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			RowHeadersVisible = false;

			contextmenu = new ContextMenuStrip();
			contextmenu.Opening += (s, e) => OnDisplayContextMenu(contextmenu);
			ContextMenuStrip = contextmenu;
			OnInitContextMenu(contextmenu);
		}

		public ImportConfigRepository ConfigRepository { get; protected set; }

		/// <summary>While set, RecordChanged does not redraw; the caller calls it once when done.</summary>
		public bool LockUpdate { get; set; }

		public bool IconColumnAvailable { get; protected set; }
		public bool NameColumnAvailable { get; protected set; }
		public bool ExtensionColumnAvailable { get; protected set; }
		public bool FilterColumnAvailable { get; protected set; }
		public bool ConfigColumnAvailable { get; protected set; }

		public virtual bool IsMultilangProject
		{
			get { return false; }
		}

		public void RecordChanged()
		{
			if (LockUpdate)
				return;
			Invalidate();
			Refresh();
		}

		/// <summary>Builds the columns for the current records and shows them.</summary>
		protected void InitDataGrid()
		{
			Columns.Clear();
			OnInitColumns();
			RowCount = displayRecords.Count;
		}

		protected virtual void OnInitColumns()
		{
			FileNameColumn = textColumn("name", "DocImportOptionsForm.Columns.Name");
			extensionColumn = textColumn("extension", "DocImportOptionsForm.Columns.Extension");
			filterColumn = textColumn("filter", "DocImportOptionsForm.Columns.Filter");
			configColumn = textColumn("config", "DocImportOptionsForm.Columns.Config");
			if (NameColumnAvailable)
				Columns.Add(FileNameColumn);
			if (ExtensionColumnAvailable)
				Columns.Add(extensionColumn);
			if (FilterColumnAvailable)
				Columns.Add(filterColumn);
			if (ConfigColumnAvailable)
				Columns.Add(configColumn);
		}

		private static DataGridViewTextBoxColumn textColumn(string name, string headerKey)
		{
			return new DataGridViewTextBoxColumn
			{
				Name = name,
				HeaderText = RentaZoResourceManager.Instance.GetString(headerKey),
				ReadOnly = true,
				SortMode = DataGridViewColumnSortMode.Programmatic
			};
		}

		protected virtual void OnInitContextMenu(ContextMenuStrip context)
		{
			ToolStripMenuItem selectall = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("ImportOptionsDataGridView.RightClickMenu.SelectAll"));
			selectall.Name = "selectall";
			selectall.Click += (s, e) => SelectAll();
			context.Items.Add(selectall);
		}

		protected virtual void OnDisplayContextMenu(ContextMenuStrip contextmenu)
		{
		}

		/// <summary>Throws InvalidOperationException for a column this grid cannot sort by.</summary>
		public virtual Comparison<ImportOptionsDisplayRecordBase> GetComparer(SortOrder order, DataGridViewColumn col)
		{
			int sign = order == SortOrder.Ascending ? 1 : -1;
			if (col == FileNameColumn)
				return (a, b) => string.Compare(fileName(a), fileName(b), StringComparison.CurrentCultureIgnoreCase) * sign;
			if (col == extensionColumn)
				return (a, b) => string.Compare(System.IO.Path.GetExtension(fileName(a)), System.IO.Path.GetExtension(fileName(b)), StringComparison.CurrentCultureIgnoreCase) * sign;
			if (col == filterColumn)
				return (a, b) => string.Compare(a.ImportTaskConfigProvider.FilterName, b.ImportTaskConfigProvider.FilterName) * sign;
			throw new InvalidOperationException("Could not sort by this column!");
		}

		private static string fileName(ImportOptionsDisplayRecordBase rec)
		{
			var host = rec.ImportTaskConfigProvider as ImportTaskHost;
			return host != null ? System.IO.Path.GetFileName(host.ImportTask.ImportOptions.OriginalPath) : string.Empty;
		}

		protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
		{
			base.OnCellValueNeeded(e);
			if (e.RowIndex < 0 || e.RowIndex >= displayRecords.Count)
				return;
			ImportOptionsDisplayRecordBase rec = displayRecords[e.RowIndex];
			DataGridViewColumn col = Columns[e.ColumnIndex];
			if (col == FileNameColumn)
				e.Value = fileName(rec);
			else if (col == extensionColumn)
				e.Value = System.IO.Path.GetExtension(fileName(rec));
			else if (col == filterColumn)
				e.Value = rec.ImportTaskConfigProvider.FilterName;
			else if (col == configColumn)
				e.Value = rec.CurrentContainer != null ? rec.CurrentContainer.ToString() : null;
			else if (!string.IsNullOrEmpty(col.DataPropertyName))
			{
				var prop = rec.GetType().GetProperty(col.DataPropertyName);
				e.Value = prop != null ? prop.GetValue(rec, null) : null;
			}
		}

		protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnColumnHeaderMouseClick(e);
			DataGridViewColumn col = Columns[e.ColumnIndex];
			SortOrder order = col.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			Comparison<ImportOptionsDisplayRecordBase> comparer;
			try
			{
				comparer = GetComparer(order, col);
			}
			catch (InvalidOperationException)
			{
				return;
			}
			displayRecords.Sort(comparer);
			foreach (DataGridViewColumn c in Columns)
				c.HeaderCell.SortGlyphDirection = SortOrder.None;
			col.HeaderCell.SortGlyphDirection = order;
			Invalidate();
		}
	}
}
