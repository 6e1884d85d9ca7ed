/*
 * A dialog that lists the saved versions of one translation row in a read-only grid and lets the
 * user pick an older version to restore. The constructor takes the version list, the document's
 * current major and minor version, and who imported the document and when. It turns each version
 * into a history element and then into one grid row. Selecting a row maps it back to its element
 * by comparing version text, which decides whether restore is allowed. Restoring, from the button
 * or the right-click menu, raises restoreVersionEvent with the chosen row and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using System.Reflection;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls
{
	public class RowHistoryForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Assumed newest first: version labels and change flags compare each entry with the next,
		/// which must hold a lower saved minor version.
		/// </summary>
		private List<RentaZo.CoreStructures.TranslationRow> rowHistory;
		/// <summary>
		/// Grid rows are added in this list's order, so index 0 here is also the top grid row, and
		/// restore stays disabled for it.
		/// </summary>
		private List<TranslationRowHistoryElement> rowHistoryElements = new List<TranslationRowHistoryElement>();
		private int currentMajorVersion;
		private int currentMinorVersion;
		/// <summary>
		/// Set by the selection handler and passed to restoreVersionEvent; it is null when the
		/// placeholder entry is selected.
		/// </summary>
		private RentaZo.CoreStructures.TranslationRow selectedRowHistoryElement;
		/// <summary>
		/// Shown as the user and date of a version whose saved minor number is 0.
		/// </summary>
		private string documentImportedBy;
		private TimeStamp documentImportedAt;

		private System.ComponentModel.IContainer components;
		private DataGridView dataGridView1;
		private Button btnCloseRowHistoryForm;
		private Button btnHelp;
		private ImageList imgList;
		private DataGridViewImageColumn CommentChangedColumn;
		private DataGridViewImageColumn OtherSegmStatusDataChanged;
		private DataGridViewImageColumn SourceSegmentChanged;
		private DataGridViewTextBoxColumn TargetSegment;
		private DataGridViewTextBoxColumn Version;
		private DataGridViewTextBoxColumn DateOfModification;
		private DataGridViewTextBoxColumn User;
		private Button btnRestoreVersion;

		/// <summary>
		/// Fields must be stored before createRowHistoryDataGrid runs, because it reads all of
		/// them.
		/// </summary>
		public RowHistoryForm(List<RentaZo.CoreStructures.TranslationRow> RowHistory, int CurrentMajorVersion, int CurrentMinorVersion, TimeStamp DocumentImportedAt, string DocumentImportedBy)
		{
			InitializeComponent();

			// In the designer there is no history to show, so localizing and filling the grid are
			// skipped.
			if (DesignHelper.IsDesigning())
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.btnCloseRowHistoryForm.Text = RentaZoResourceManager.Instance.GetString("RowHistoryForm.Close");
			this.btnHelp.Text = RentaZoResourceManager.Instance.GetString("RowHistoryForm.Help");

			rowHistory = RowHistory;
			currentMajorVersion = CurrentMajorVersion;
			currentMinorVersion = CurrentMinorVersion;
			documentImportedAt = DocumentImportedAt;
			documentImportedBy = DocumentImportedBy;
			createRowHistoryDataGrid();
		}

		/// <summary>
		/// Grid widths are only known once the form loads, so column sizing is finished here rather
		/// than in InitializeComponent.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.MinimumSize = new Size(930, 405);
			this.dataGridView1.ColumnHeadersHeight = DPIHelper.ScaleToHDPI(this.dataGridView1.ColumnHeadersHeight);
			// The User column sizes itself to its contents; pinning its minimum to that width
			// keeps it from being squeezed while columns switch to Fill.
			this.dataGridView1.Columns[6].MinimumWidth = this.dataGridView1.Columns[6].Width;
			// Switching each column to a fixed size first, then restoring its width, keeps the
			// widths the grid has just measured.
			for (int i = 0; i < 7; i++)
			{
				int ColumnWidth = this.dataGridView1.Columns[i].Width;
				this.dataGridView1.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
				this.dataGridView1.Columns[i].Width = ColumnWidth;
			}
			// Columns 3 to 6 then share spare space as the form resizes, while the three icon
			// columns keep a fixed width.
			for (int i = 6; i > 2; i--)
			{
				int ColumnWidth = this.dataGridView1.Columns[i].Width;
				this.dataGridView1.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				this.dataGridView1.Columns[i].Width = ColumnWidth;
			}
			// Once layout has settled, the minimums drop to 5 so the user can narrow these columns
			// by hand.
			this.dataGridView1.Columns[4].MinimumWidth = 5;
			this.dataGridView1.Columns[5].MinimumWidth = 5;
			this.dataGridView1.Columns[6].MinimumWidth = 5;
		}

		private void btnCloseRowHistoryForm_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// KeyPreview is on, so F1 reaches the form even when the grid has focus.
			if (e.KeyData == Keys.F1)
			{
				this.btnHelp_Click(null, null);
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Row-history.html");
		}

		private void btnRestoreVersion_Click(object sender, EventArgs e)
		{
			restoreVersion();
			Close();
		}

		/// <summary>
		/// The selected grid row is matched to its element by the text in the Version column; if
		/// two elements share that text, the last match wins.
		/// </summary>
		private void dataGridSelectionChanged(object sender, EventArgs e)
		{
			if (this.dataGridView1.SelectedRows.Count > 0)
			{
				for (int i = 0; i < rowHistoryElements.Count; i++)
				{
					if (rowHistoryElements[i].Version == (string)this.dataGridView1.Rows[this.dataGridView1.SelectedRows[0].Index].Cells[4].Value)
					{
						selectedRowHistoryElement = rowHistoryElements[i].VersionOfTranslationRow;
						// The first element is either the placeholder or the newest saved version,
						// and neither can be restored.
						if (i == 0)
						{
							btnRestoreVersion.Enabled = false;
						}
						else
						{
							btnRestoreVersion.Enabled = true;
						}
					}
				}
			}
		}

		private ContextMenuStrip rightClickMenuStrip;
		private ToolStripItem restoreVersionMenuItem;

		/// <summary>
		/// A right click selects the row under the pointer before the menu opens, so restoreVersion
		/// acts on that row.
		/// </summary>
		private void dataGridView1_CellClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				var hitTestInfo = this.dataGridView1.HitTest(e.X, e.Y);
				if (hitTestInfo.RowIndex >= 0)
				{
					this.dataGridView1.ClearSelection();
					this.dataGridView1.Rows[hitTestInfo.RowIndex].Selected = true;
					int tuRowIndex = getDgvRowTranslationRow(hitTestInfo.RowIndex);
					// Index 0 means either the first element or no match, so no menu is offered in
					// both cases.
					if (tuRowIndex != 0)
					{
						// The grid sits at (10, 10) on the form, so adding 10 turns grid
						// coordinates into form coordinates for the menu.
						rightClickMenuStrip.Show(this, new Point(e.X + 10, e.Y + 10));
					}
				}
			}
		}

		private void restoreVersionMenuItem_Click(object sender, EventArgs e)
		{
			restoreVersion();
			Close();
		}

		private void createRowHistoryDataGrid()
		{
			if (rowHistory.Count == 0)
			{
				return;
			}
			// When the newest version's saved minor number is not current plus one, a placeholder
			// row goes first to show that the current state matches a saved version.
			if (((IRowDecorationVersionEdit)rowHistory[0].Decoration).LastSavedMinorVersionNumber != currentMinorVersion + 1)
			{
				makeHistoryRowElement(-1);
			}
			for (int i = 0; i < rowHistory.Count; i++)
			{
				makeHistoryRowElement(i);
			}
			fillDataGridWithHistoryElements();
		}

		/// <summary>
		/// An index of -1 builds that placeholder: no flags, no target text, the label in the
		/// Version field and no row to restore.
		/// </summary>
		private void makeHistoryRowElement(int i)
		{
			if (i < 0)
			{
				rowHistoryElements.Add(new TranslationRowHistoryElement(false, false, false,
				"", RentaZoResourceManager.Instance.GetString("Versioning.CurrentIdenticalToSavedVersion.Text"), "", "", null));
				return;
			}
			bool isCommentChanged = false;
			bool isOtherSegStatusDataChanged = false;
			bool isSourcechanged = false;
			string targetText = "";
			string version = "";
			string date = "";
			string user = "";
			// The oldest entry has nothing older to compare with, so all three of its change flags
			// stay false.
			if (i < rowHistory.Count - 1)
			{
				isSourcechanged = !FormattedString.Equals(rowHistory[i].Source.FinalText, rowHistory[i + 1].Source.FinalText);
				isCommentChanged = CommentsHaveChanged(rowHistory[i].Decoration, rowHistory[i + 1].Decoration);
				isOtherSegStatusDataChanged |= !(rowHistory[i].Decoration.TranslationState == rowHistory[i + 1].Decoration.TranslationState);
				isOtherSegStatusDataChanged |= !(rowHistory[i].Decoration.MatchRate == rowHistory[i + 1].Decoration.MatchRate);
			}
			targetText = rowHistory[i].Target.FinalText.ToString();
			version = getHistoryRowVersion(i);
			// Minor version 0 is the imported state, so the import date and user stand in for
			// modification data.
			if (((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber == 0)
			{
				date = documentImportedAt.ToString();
				user = documentImportedBy;
			}
			else
			{
				date = rowHistory[i].Decoration.LastModified.ToString();
				user = rowHistory[i].Decoration.LastModifyingUser;
			}
			rowHistoryElements.Add(new TranslationRowHistoryElement(isCommentChanged, isOtherSegStatusDataChanged, isSourcechanged, targetText,
				version, date, user, rowHistory[i]));
		}

		private void fillDataGridWithHistoryElements()
		{
			for (int i = 0; i < rowHistoryElements.Count; i++)
			{
				addDataGridRowWithHistoryElement(rowHistoryElements[i]);
			}
		}

		/// <summary>
		/// Cell order follows the column order: three change icons, then target text, version, date
		/// and user, each value repeated as its tooltip.
		/// </summary>
		private void addDataGridRowWithHistoryElement(TranslationRowHistoryElement RowVersion)
		{
			int index = this.dataGridView1.Rows.Add();
			if (RowVersion.IsCommentChanged)
			{
				this.dataGridView1.Rows[index].Cells[0].Value = imgList.Images["comment"];
				this.dataGridView1.Rows[index].Cells[0].ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Versioning.RowHistory.CommentChanged");
			}
			else
			{
				this.dataGridView1.Rows[index].Cells[0].Value = imgList.Images["empty"];
				this.dataGridView1.Rows[index].Cells[0].ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Versioning.RowHistory.CommentDidNotChange");
			}
			if (RowVersion.IsOtherSegStatusDataChanged)
			{
				this.dataGridView1.Rows[index].Cells[1].Value = imgList.Images["status"];
				this.dataGridView1.Rows[index].Cells[1].ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Versioning.RowHistory.OtherSegmStatusDataChanged");
			}
			else
			{
				this.dataGridView1.Rows[index].Cells[1].Value = imgList.Images["empty"];
				this.dataGridView1.Rows[index].Cells[1].ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Versioning.RowHistory.OtherSegmStatusDataNotChanged");
			}
			if (RowVersion.IsSourceChanged)
			{
				this.dataGridView1.Rows[index].Cells[2].Value = imgList.Images["source"];
				this.dataGridView1.Rows[index].Cells[2].ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Versioning.RowHistory.SourceChanged");
			}
			else
			{
				this.dataGridView1.Rows[index].Cells[2].Value = imgList.Images["empty"];
				this.dataGridView1.Rows[index].Cells[2].ToolTipText = RentaZoResourceManager.Instance.GetTrickyString("Versioning.RowHistory.SourceNotChanged");
			}
			this.dataGridView1.Rows[index].Cells[3].Value = RowVersion.TargetText;
			this.dataGridView1.Rows[index].Cells[3].ToolTipText = RowVersion.TargetText;
			this.dataGridView1.Rows[index].Cells[4].Value = RowVersion.Version;
			this.dataGridView1.Rows[index].Cells[4].ToolTipText = RowVersion.Version;
			this.dataGridView1.Rows[index].Cells[5].Value = RowVersion.Date;
			this.dataGridView1.Rows[index].Cells[5].ToolTipText = RowVersion.Date;
			this.dataGridView1.Rows[index].Cells[6].Value = RowVersion.User;
			this.dataGridView1.Rows[index].Cells[6].ToolTipText = RowVersion.User;
		}

		/// <summary>
		/// Comments are compared pairwise in list order, so the same comments in a different order
		/// count as changed.
		/// </summary>
		public bool CommentsHaveChanged(RowDecoration a, RowDecoration b)
		{
			if (a.Comments.Count != b.Comments.Count)
			{
				return true;
			}
			for (int i = 0; i < a.Comments.Count; i++)
			{
				if (!a.Comments[i].Equals(b.Comments[i], false))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds labels such as "2.4" or a range; with major 2 and current minor 5, a newest row
		/// saved at 3 gives "2.3 - 2.5", and a row saved at 4 under one saved at 7 gives "2.4 -
		/// 2.6".
		/// </summary>
		public string getHistoryRowVersion(int i)
		{
			// A saved minor number above the current one marks the row as changed since the last
			// save.
			if (currentMinorVersion < ((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber)
			{
				return RentaZoResourceManager.Instance.GetString("Versioning.CurrentDirty.Text");
			}
			else
			{
				if (i == 0)
				{
					if (currentMinorVersion - ((IRowDecorationVersionEdit)rowHistory[0].Decoration).LastSavedMinorVersionNumber >= 1)
					{
						return currentMajorVersion.ToString() + "." + ((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber.ToString() + " - " + currentMajorVersion.ToString() + "." + currentMinorVersion.ToString();
					}
					return currentMajorVersion.ToString() + "." + ((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber.ToString();
				}
				else
				{
					// A gap of more than one between neighbours means this text stayed the same
					// through the skipped versions, so the range ends one below the newer entry.
					if (((IRowDecorationVersionEdit)rowHistory[i - 1].Decoration).LastSavedMinorVersionNumber - ((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber > 1)
					{
						return currentMajorVersion.ToString() + "." + ((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber.ToString() + " - " + currentMajorVersion.ToString() + "." + (((IRowDecorationVersionEdit)rowHistory[i - 1].Decoration).LastSavedMinorVersionNumber - 1).ToString();
					}
					return currentMajorVersion.ToString() + "." + ((IRowDecorationVersionEdit)rowHistory[i].Decoration).LastSavedMinorVersionNumber.ToString();
				}
			}
		}

		private void restoreVersion()
		{
			// Nothing is raised without a selection or without a subscriber; the caller closes the
			// form either way.
			if (this.dataGridView1.SelectedRows.Count > 0 && restoreVersionEvent != null)
			{
				restoreVersionEvent(selectedRowHistoryElement);
			}
		}

		/// <summary>
		/// Returns the element index whose version text matches the grid row, or 0 when none
		/// matches.
		/// </summary>
		private int getDgvRowTranslationRow(int rowIndex)
		{
			for (int i = 0; i < rowHistoryElements.Count; i++)
			{
				if (rowHistoryElements[i].Version == (string)this.dataGridView1.Rows[rowIndex].Cells[4].Value)
				{
					return i;
				}
			}
			return 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Handlers receive the chosen TranslationRow and are expected to apply it.
		/// </summary>
		public event RestoreRowVersionDelegate restoreVersionEvent;

		/// <summary>
		/// The image keys set here ("comment", "source", "status", "empty") must match the keys
		/// addDataGridRowWithHistoryElement looks up, and the context menu item is added only after
		/// layout resumes.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DataGridViewCellStyle alternatingRowStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
			DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(RowHistoryForm));
			this.dataGridView1 = new DataGridView();
			this.CommentChangedColumn = new DataGridViewImageColumn();
			this.OtherSegmStatusDataChanged = new DataGridViewImageColumn();
			this.SourceSegmentChanged = new DataGridViewImageColumn();
			this.TargetSegment = new DataGridViewTextBoxColumn();
			this.Version = new DataGridViewTextBoxColumn();
			this.DateOfModification = new DataGridViewTextBoxColumn();
			this.User = new DataGridViewTextBoxColumn();
			this.btnCloseRowHistoryForm = new Button();
			this.btnHelp = new Button();
			this.imgList = new ImageList(this.components);
			this.btnRestoreVersion = new Button();
			this.rightClickMenuStrip = new ContextMenuStrip(this.components);
			((ISupportInitialize)this.dataGridView1).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			alternatingRowStyle.BackColor = Color.FromArgb(240, 240, 255);
			this.dataGridView1.AlternatingRowsDefaultCellStyle = alternatingRowStyle;
			this.dataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridView1.BackgroundColor = SystemColors.Window;
			this.dataGridView1.BorderStyle = BorderStyle.Fixed3D;
			columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			columnHeaderStyle.BackColor = SystemColors.Control;
			columnHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			columnHeaderStyle.ForeColor = SystemColors.WindowText;
			columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
			columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
			columnHeaderStyle.WrapMode = DataGridViewTriState.False;
			this.dataGridView1.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
			this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
				this.CommentChangedColumn,
				this.OtherSegmStatusDataChanged,
				this.SourceSegmentChanged,
				this.TargetSegment,
				this.Version,
				this.DateOfModification,
				this.User});
			defaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
			defaultCellStyle.BackColor = SystemColors.Window;
			defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			defaultCellStyle.ForeColor = SystemColors.ControlText;
			defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
			defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
			defaultCellStyle.WrapMode = DataGridViewTriState.True;
			this.dataGridView1.DefaultCellStyle = defaultCellStyle;
			this.dataGridView1.GridColor = Color.Lavender;
			this.dataGridView1.Location = new Point(10, 10);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			rowHeaderStyle.BackColor = SystemColors.Control;
			rowHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			rowHeaderStyle.ForeColor = SystemColors.WindowText;
			rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
			rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
			rowHeaderStyle.WrapMode = DataGridViewTriState.True;
			this.dataGridView1.RowHeadersDefaultCellStyle = rowHeaderStyle;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.Size = new Size(692, 312);
			this.dataGridView1.TabIndex = 0;
			this.dataGridView1.SelectionChanged += new EventHandler(this.dataGridSelectionChanged);
			this.dataGridView1.MouseClick += new MouseEventHandler(this.dataGridView1_CellClick);
			this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			// 
			// CommentChangedColumn
			// 
			this.CommentChangedColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			this.CommentChangedColumn.FillWeight = 1F;
			this.CommentChangedColumn.HeaderText = "Comment change";
			this.CommentChangedColumn.Name = "CommentChangedColumn";
			this.CommentChangedColumn.ToolTipText = "Change to the row's comment";
			this.CommentChangedColumn.ReadOnly = true;
			this.CommentChangedColumn.Width = 32;
			// 
			// OtherSegmStatusDataChanged
			// 
			this.OtherSegmStatusDataChanged.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			this.OtherSegmStatusDataChanged.FillWeight = 1F;
			this.OtherSegmStatusDataChanged.HeaderText = "Status change";
			this.OtherSegmStatusDataChanged.Name = "OtherSegmStatusDataChanged";
			this.OtherSegmStatusDataChanged.ToolTipText = "Change to the row's status";
			this.OtherSegmStatusDataChanged.ReadOnly = true;
			this.OtherSegmStatusDataChanged.Width = 32;
			// 
			// SourceSegmentChanged
			// 
			this.SourceSegmentChanged.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			this.SourceSegmentChanged.FillWeight = 1F;
			this.SourceSegmentChanged.HeaderText = "Source change";
			this.SourceSegmentChanged.Name = "SourceSegmentChanged";
			this.SourceSegmentChanged.ToolTipText = "Change to the source segment";
			this.SourceSegmentChanged.ReadOnly = true;
			this.SourceSegmentChanged.Resizable = DataGridViewTriState.True;
			this.SourceSegmentChanged.Width = 32;
			// 
			// TargetSegment
			// 
			this.TargetSegment.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.TargetSegment.HeaderText = "Target segment";
			this.TargetSegment.Name = "TargetSegment";
			this.TargetSegment.ReadOnly = true;
			// 
			// User
			// 
			this.User.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			this.User.HeaderText = "User";
			this.User.Name = "User";
			this.User.ReadOnly = true;
			this.User.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
			// 
			// Version
			// 
			this.Version.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			this.Version.HeaderText = "Version";
			this.Version.Name = "Version";
			this.Version.ReadOnly = true;
			this.Version.Width = DPIHelper.ScaleToHDPI(67);
			this.Version.MinimumWidth = DPIHelper.ScaleToHDPI(67);
			this.Version.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			// 
			// DateOfModification
			// 
			this.DateOfModification.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			this.DateOfModification.HeaderText = "Date";
			this.DateOfModification.Name = "DateOfModification";
			this.DateOfModification.ReadOnly = true;
			this.DateOfModification.Width = DPIHelper.ScaleToHDPI(98);
			this.DateOfModification.Width = DPIHelper.ScaleToHDPI(98);
			this.DateOfModification.DefaultCellStyle.WrapMode = DataGridViewTriState.False;
			// 
			// btnCloseRowHistoryForm
			// 
			this.btnCloseRowHistoryForm.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCloseRowHistoryForm.DialogResult = DialogResult.Cancel;
			this.btnCloseRowHistoryForm.Location = new Point(522, 332);
			this.btnCloseRowHistoryForm.Name = "btnCloseRowHistoryForm";
			this.btnCloseRowHistoryForm.Size = new Size(88, 23);
			this.btnCloseRowHistoryForm.TabIndex = 1;
			this.btnCloseRowHistoryForm.Text = "&Close";
			this.btnCloseRowHistoryForm.UseVisualStyleBackColor = true;
			this.btnCloseRowHistoryForm.Click += new EventHandler(this.btnCloseRowHistoryForm_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnHelp.Location = new Point(614, 332);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(88, 23);
			this.btnHelp.TabIndex = 2;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// imgList
			// 
			this.imgList.ImageStream = (ImageListStreamer)resources.GetObject("imgList.ImageStream");
			this.imgList.TransparentColor = Color.Transparent;
			this.imgList.Images.SetKeyName(0, "comment");
			this.imgList.Images.SetKeyName(1, "source");
			this.imgList.Images.SetKeyName(2, "status");
			this.imgList.Images.SetKeyName(3, "empty");
			// 
			// btnRestoreVersion
			// 
			this.btnRestoreVersion.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnRestoreVersion.Location = new Point(10, 332);
			this.btnRestoreVersion.Name = "btnRestoreVersion";
			this.btnRestoreVersion.Size = new Size(144, 23);
			this.btnRestoreVersion.TabIndex = 3;
			this.btnRestoreVersion.Text = "Restore selected version";
			this.btnRestoreVersion.UseVisualStyleBackColor = true;
			this.btnRestoreVersion.Click += new EventHandler(this.btnRestoreVersion_Click);
			this.btnRestoreVersion.Enabled = false;
			// 
			// RowHistoryForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCloseRowHistoryForm;
			this.ClientSize = new Size(714, 367);
			this.Controls.Add(this.btnRestoreVersion);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCloseRowHistoryForm);
			this.Controls.Add(this.dataGridView1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RowHistoryForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Row history";
			((ISupportInitialize)this.dataGridView1).EndInit();
			this.ResumeLayout(false);
			this.restoreVersionMenuItem = this.rightClickMenuStrip.Items.Add("Restore selected version");
			this.restoreVersionMenuItem.Click += new EventHandler(this.restoreVersionMenuItem_Click);
		}
	}
}
