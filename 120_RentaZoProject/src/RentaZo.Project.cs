/*
 * A DataGridView for translation documents that hands column layout to a formatter and row content
 * to a data source manager. Initialize must run before the language properties are set or cells
 * are edited, because it assigns both helpers; it sets up the formatter first, since the manager
 * is given the formatter. Changing LanguageMode rebuilds columns and then rows, while changing
 * CurrentTargetLang rebuilds only rows. The blockColumnWidthChangedEvent flag separates
 * code-driven width changes from user ones, so only user changes call SaveState. Group rows can
 * expand and collapse their child rows, and the attribute and info classes carry the settings for
 * each column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace RentaZo.Project {
	public delegate void AssignmentDetailsButtonClickEventHandler ();

	public delegate void AssignmentOrDeadlineChangeEventHandler ();

	public class TranslationDocDataGridView : DataGridView {

		/// <summary>
		/// Raised when an edited value passes the check and the manager's HandleCellValueChanged
		/// returns true.
		/// </summary>
		public event AssignmentOrDeadlineChangeEventHandler AssignmentOrDeadlineChange;

		/// <summary>
		/// Raised only through HandleAssignmentDetailsButtonClick.
		/// </summary>
		public event AssignmentDetailsButtonClickEventHandler AssignmentDetailsButtonClick;
		
		private LanguageMode languageMode;

		private string currentTargetLang;

		/// <summary>
		/// True while code rather than the user changes column widths; OnColumnWidthChanged then
		/// skips SaveState, so column creation and resize adjustments are not saved as layout
		/// state.
		/// </summary>
		private bool blockColumnWidthChangedEvent;

		private TranslationDocDataGridViewFormatterBase dataGridViewFormatter;

		private TranslationDocDataSourceManagerBase dataSourceManager;

		public TranslationDocDataGridView () {
			AllowUserToAddRows = false;
			AllowUserToDeleteRows = false;
			AllowUserToResizeRows = false;
			AutoGenerateColumns = false;
			BackgroundColor = SystemColors.Window;
			ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			RowHeadersVisible = false;
			// Every new row is a TranslationDocDataGridViewRow, which the group and child casts
			// elsewhere rely on.
			base.RowTemplate = new TranslationDocDataGridViewRow();
			SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			DoubleBuffered = true;
			// EditOnEnter puts a cell into edit mode as soon as it becomes current, so the first
			// change already reaches OnCurrentCellDirtyStateChanged.
			this.EditMode = DataGridViewEditMode.EditOnEnter;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public LanguageMode LanguageMode {
			get {
				return languageMode;
			}
			set {
				// Only a real change rebuilds anything; columns are recreated with width saving
				// blocked, and rows are recreated afterwards to fit the new columns.
				if ( languageMode != value ) {
					languageMode = value;

					this.blockColumnWidthChangedEvent = true;
					dataGridViewFormatter.CreateColumns();
					this.blockColumnWidthChangedEvent = false;
					dataSourceManager.CreateRows();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CurrentTargetLang {
			get {
				return currentTargetLang;
			}
			set {
				// Only rows depend on the target language here, so the existing columns are kept.
				if ( currentTargetLang != value ) {
					currentTargetLang = value;

					dataSourceManager.CreateRows();
				}
			}
		}

		/// <summary>
		/// The -1 default means no column toggles groups, because a cell hit never has a negative
		/// column index.
		/// </summary>
		private short collapseExpandColumnIndex = -1;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public short CollapseExpandColumnIndex {
			get {
				return collapseExpandColumnIndex;
			}
			set {
				collapseExpandColumnIndex = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new DataGridViewRow RowTemplate {
			get {
				return base.RowTemplate;
			}
		}

		/// <summary>
		/// Stores both modes directly, without going through the property setters, so nothing is
		/// rebuilt twice. The formatter builds the columns before the manager is initialized with
		/// it and creates the rows. All of this runs with width saving blocked.
		/// </summary>
		public void Initialize ( LanguageMode languageMode, string currentTargetLang, TranslationDocDataSourceManagerBase dataSourceManager, TranslationDocDataGridViewFormatterBase dataGridViewFormatter ) {
			this.blockColumnWidthChangedEvent = true;

			this.languageMode = languageMode;
			this.currentTargetLang = currentTargetLang;

			this.dataGridViewFormatter = dataGridViewFormatter;
			this.dataGridViewFormatter.Initialize( this );
			this.dataGridViewFormatter.CreateColumns();

			this.dataSourceManager = dataSourceManager;
			this.dataSourceManager.Initialize( this, this.dataGridViewFormatter );
			this.dataSourceManager.CreateRows();

			this.blockColumnWidthChangedEvent = false;
		}

		public void RefreshRows () {
			dataSourceManager.CreateRows();
		}

		/// <summary>
		/// Only Programmatic columns sort here. The new order is the opposite of the current glyph:
		/// Ascending becomes Descending, and None or Descending becomes Ascending, so the first
		/// click sorts ascending. After the manager sorts by DataPropertyName, only the clicked
		/// column keeps a glyph, and the formatter saves the state.
		/// </summary>
		protected override void OnColumnHeaderMouseClick ( DataGridViewCellMouseEventArgs e ) {
			base.OnColumnHeaderMouseClick( e );

			DataGridViewColumn column = Columns[e.ColumnIndex];

			if ( column.SortMode == DataGridViewColumnSortMode.Programmatic ) {
				SortOrder sortOrder = (column.HeaderCell.SortGlyphDirection == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;

				dataSourceManager.Sort( column.DataPropertyName, sortOrder );

				foreach ( DataGridViewColumn col in Columns ) {
					if ( e.ColumnIndex.Equals( col.Index ) ) {
						col.HeaderCell.SortGlyphDirection = sortOrder;
					}
					else {
						col.HeaderCell.SortGlyphDirection = SortOrder.None;
					}
				}

				dataGridViewFormatter.SaveState();
			}
		}

		protected override void OnMouseDown ( MouseEventArgs e ) {
			base.OnMouseDown( e );

			// A right-click on an unselected cell replaces the selection with that row, while a
			// right-click inside an existing selection keeps the multi-row selection.
			if ( e.Button == MouseButtons.Right ) {
				HitTestInfo hitInfo = this.HitTest( e.X, e.Y );

				if ( hitInfo.Type == DataGridViewHitTestType.Cell ) {
					if ( !this.Rows[hitInfo.RowIndex].Selected ) {
						this.ClearSelection();
						this.Rows[hitInfo.RowIndex].Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// A left double-click on the toggle column of a group row expands or collapses the group
		/// and returns before calling base, so no MouseDoubleClick event is raised in that case.
		/// </summary>
		protected override void OnMouseDoubleClick ( MouseEventArgs e ) {
			if ( e.Button == System.Windows.Forms.MouseButtons.Left ) {
				HitTestInfo hitInfo = this.HitTest( e.X, e.Y );

				if ( hitInfo.Type == DataGridViewHitTestType.Cell ) {
					TranslationDocDataGridViewRow row = this.Rows[hitInfo.RowIndex] as TranslationDocDataGridViewRow;

					if ( row.IsGroupRow && hitInfo.ColumnIndex == this.collapseExpandColumnIndex ) {
						this.ChangeChildRowsVisibility( hitInfo.RowIndex );
						return;
					}
				}
			}

			base.OnMouseDoubleClick( e );
		}

		protected override void OnCurrentCellDirtyStateChanged ( EventArgs e ) {
			// Checks the in-progress value as soon as the cell turns dirty. A correct value goes
			// to the manager, may raise AssignmentOrDeadlineChange, and is committed at once. A
			// rejected value shows the check result's caption and message and cancels the edit.
			if ( IsCurrentCellDirty ) {
				var cellValueCheckResult = dataSourceManager.CellValueIsCorrect( CurrentCell.RowIndex, CurrentCell.ColumnIndex, CurrentCell.EditedFormattedValue );
				if ( cellValueCheckResult.ValueIsCorrect ) {
					if ( this.dataSourceManager.HandleCellValueChanged( CurrentCell.RowIndex, CurrentCell.ColumnIndex, CurrentCell.EditedFormattedValue )
					&& AssignmentOrDeadlineChange != null )
						AssignmentOrDeadlineChange();

					this.CommitEdit( DataGridViewDataErrorContexts.Commit );
				}
				else {
					MessageBox.Show( this.FindForm(), cellValueCheckResult.Message, cellValueCheckResult.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information );
					CancelEdit();
				}
			}

			base.OnCurrentCellDirtyStateChanged( e );
		}

		protected override void OnResize ( EventArgs e ) {
			base.OnResize( e );

			// The null check covers resizes that happen before Initialize, and width changes the
			// formatter makes while resizing are not saved.
			if ( this.dataGridViewFormatter != null ) {
				this.blockColumnWidthChangedEvent = true;
				this.dataGridViewFormatter.HandleGridResize();
				this.blockColumnWidthChangedEvent = false;
			}
		}

		protected override void OnColumnWidthChanged ( DataGridViewColumnEventArgs e ) {
			base.OnColumnWidthChanged( e );

			// Only user-driven width changes reach SaveState.
			if ( !this.blockColumnWidthChangedEvent ) {
				this.dataGridViewFormatter.SaveState();
			}
		}

		public object GetDisplayedRecord ( int rowIndex ) {
			return this.dataSourceManager.GetDisplayedRecord( rowIndex );
		}

		/// <summary>
		/// SelectedRows does not follow row order, so the indices are sorted to return records from
		/// top to bottom; selecting row 5 and then row 2 returns the records of rows 2 and 5.
		/// </summary>
		public object[] GetSelectedRowsDisplayedRecords () {
			List<int> rowIndices = new List<int>();

			foreach ( DataGridViewRow row in this.SelectedRows ) {
				rowIndices.Add( row.Index );
			}

			rowIndices.Sort();

			List<object> result = new List<object>();

			foreach ( int rowIndex in rowIndices ) {
				result.Add( dataSourceManager.GetDisplayedRecord( rowIndex ) );
			}

			return result.ToArray();
		}

		/// <summary>
		/// Includes hidden child rows of collapsed groups, because Visible is not checked.
		/// </summary>
		public object[] GetAllRowsDisplayedRecords () {
			List<object> result = new List<object>();

			foreach ( DataGridViewRow row in this.Rows ) {
				result.Add( dataSourceManager.GetDisplayedRecord( row.Index ) );
			}

			return result.ToArray();
		}

		public void HandleAssignmentDetailsButtonClick () {
			if ( AssignmentDetailsButtonClick != null )
				AssignmentDetailsButtonClick();
		}

		/// <summary>
		/// The children are the unbroken run of IsChildRow rows directly below the parent. Each
		/// child takes the parent's Collapsed value before that value flips, so a collapsed group
		/// shows its children and an expanded one hides them. With the parent at row 3, children at
		/// rows 4 and 5 and a normal row at 6, only rows 4 and 5 change.
		/// </summary>
		public void ChangeChildRowsVisibility ( int parentRowIndex ) {
			TranslationDocDataGridViewRow parentRow = this.Rows[parentRowIndex] as TranslationDocDataGridViewRow;
			for ( int rowIndex = parentRowIndex + 1; rowIndex < this.RowCount; ++rowIndex ) {
				TranslationDocDataGridViewRow row = this.Rows[rowIndex] as TranslationDocDataGridViewRow;
				if ( !row.IsChildRow )
					break;
				row.Visible = parentRow.Collapsed;
			}
			parentRow.Collapsed = !parentRow.Collapsed;
		}

		/// <summary>
		/// The parameterless constructor means the value is valid; the caption and message
		/// constructor means it is invalid and supplies the texts shown in the message box.
		/// </summary>
		public class CellValueCheckResult {
			public bool ValueIsCorrect;

			public string Caption;
			public string Message;

			public CellValueCheckResult () {
				this.ValueIsCorrect = true;
				Caption = null;
				Message = null;
			}
			public CellValueCheckResult ( string caption, string message ) {
				this.ValueIsCorrect = false;
				this.Caption = caption;
				this.Message = message;
			}
		}		
	}
	
	public enum TranslationDocDataGridViewColumnType {
		Image,
		TextBox,
		SingleUserAssignment,
		MultipleUserAssignment,
		DateTimePicker
	}

	/// <summary>
	/// The five-argument constructor makes the column sortable by default.
	/// </summary>
	public class TranslationDocDataGridViewColumnAttribute : Attribute {
		public TranslationDocDataGridViewColumnType ColumnType {
			get;
			private set;
		}

		public bool VisibleInAllLangMode {
			get;
			private set;
		}

		public bool VisibleInSelectedLangMode {
			get;
			private set;
		}

		public bool ResizableColumn {
			get;
			private set;
		}

		public bool ReadonlyColumn {
			get;
			private set;
		}

		public bool SortableColumn {
			get;
			private set;
		}

		public TranslationDocDataGridViewColumnAttribute ( TranslationDocDataGridViewColumnType columnType, bool visibleInAllLangMode, bool visibleInSelectedLangMode, bool resizableColumn, bool readonlyColumn )
			: this( columnType, visibleInAllLangMode, visibleInSelectedLangMode, resizableColumn, readonlyColumn, true ) {
		}

		public TranslationDocDataGridViewColumnAttribute ( TranslationDocDataGridViewColumnType columnType, bool visibleInAllLangMode, bool visibleInSelectedLangMode, bool resizableColumn, bool readonlyColumn, bool sortableColumn ) {
			this.ColumnType = columnType;
			this.VisibleInAllLangMode = visibleInAllLangMode;
			this.VisibleInSelectedLangMode = visibleInSelectedLangMode;
			this.ResizableColumn = resizableColumn;
			this.ReadonlyColumn = readonlyColumn;
			this.SortableColumn = sortableColumn;
		}
	}

	/// <summary>
	/// Unlike the attribute, this info lets SortableColumn, width, display index, visibility and
	/// texts change after construction. The one-argument constructor leaves every other member at
	/// its default: false, 0, null, and Image as the column type.
	/// </summary>
	public class TranslationDocDataGridViewColumnInfo {
		public string PropertyName {
			get;
			private set;
		}

		public TranslationDocDataGridViewColumnType ColumnType {
			get;
			private set;
		}

		public bool ResizableColumn {
			get;
			private set;
		}

		public bool ReadonlyColumn {
			get;
			private set;
		}

		public bool SortableColumn {
			get;
			set;
		}

		public int Width {
			get;
			set;
		}

		public int DisplayIndex {
			get;
			set;
		}

		public bool Visible {
			get;
			set;
		}

		public string Header {
			get;
			set;
		}

		public string ContextMenuItemName {
			get;
			set;
		}

		public TranslationDocDataGridViewColumnInfo ( string propertyName, TranslationDocDataGridViewColumnType columnType, bool resizableColumn, bool readonlyColumn, bool sortableColumn, string header, string contextMenuItemName ) {
			this.PropertyName = propertyName;
			this.ColumnType = columnType;
			this.ResizableColumn = resizableColumn;
			this.ReadonlyColumn = readonlyColumn;
			this.SortableColumn = sortableColumn;
			this.Header = header;
			this.ContextMenuItemName = contextMenuItemName;
		}

		public TranslationDocDataGridViewColumnInfo ( string propertyName ) {
			this.PropertyName = propertyName;
		}
	}

	public class TranslationDocDataGridViewRow : DataGridViewRow {
		private bool isGroupRow = false;
		private bool isChildRow = false;
		private bool collapsed = false;

		public bool IsGroupRow {
			get {
				return this.isGroupRow;
			}
			set {
				// Setting IsGroupRow sets ReadOnly to the same value, so group rows are read-only
				// and clearing the flag clears ReadOnly as well.
				this.isGroupRow = this.ReadOnly = value;
			}
		}

		public bool IsChildRow {
			get {
				return this.isChildRow;
			}
			set {
				this.isChildRow = value;
			}
		}

		/// <summary>
		/// Within this code, only ChangeChildRowsVisibility toggles this value.
		/// </summary>
		public bool Collapsed {
			get {
				return this.collapsed;
			}
			set {
				this.collapsed = value;
			}
		}
	}

	public class UserDeadlineColumn : DataGridViewColumn {

		public UserDeadlineColumn () : base( new UserDeadlineCell() ) { }

		// Override the cell template property such that if the 
		// value.is set, it.is either a DateTimeCell type.
		public override DataGridViewCell CellTemplate {
			get {
				return base.CellTemplate;
			}
			set {
				// Ensure that the cell used for the template is a DateTimeCell.
				if ( value != null && !typeof( UserDeadlineCell ).IsAssignableFrom( value.GetType() ) ) {
					throw new InvalidCastException( "Must be a DateTimeCell" );
				}
				base.CellTemplate = value;
			}
		}
	}

	public class UserDeadlineCell : RentaZo.Controls.DateTimeCell {
		/// <summary>
		/// A null Type here means the cell hosts no editing control, so cells without a value
		/// cannot be edited, while cells with a value use the base editor.
		/// </summary>
		public override Type EditType {
			get {
				if ( this.Value == null )
					return null;

				return base.EditType;
			}
		}
	}
}
