/*
 * A WinForms control that shows source and target documents as pairs in a grid and lets the user
 * add files to either side, link or auto-align them, unlink or remove them, and edit each side's
 * converter settings. AddItems gathers file names and converter choices from dialogs and hands
 * them to LoadFiles, which wraps each file as a one-sided pair in importableFilePairs; the
 * BindingSource bs feeds the bound list to the grid. Each add, link, unlink, remove and auto-align
 * suspends bs, edits the list, resumes it and then calls SortListAndRestoreSelection, which
 * reapplies the stored column sort and reselects a row, preferring the one left in
 * forceLastselection. Current-item changes re-enable the link commands, and row additions raise
 * ReadyForStructuralAlignment with a flag derived from link types and converter names. ListIsValid
 * is the check a caller runs before using the pairs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Activation;
using RentaZo.Common.GUI;
using RentaZo.Common.Data;
using RentaZo.Common.Localizer;

using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Controls;

namespace RentaZo.DocConverterConfiguration
{
	[RentaZoLocalized]
	public partial class MultiAlignDocFilterSettingsControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dgvFiles;
		/// <summary>
		/// Sits between the pair list and the grid. Its DataSource is replaced by handleAutoAlign
		/// and ReleaseBinding, and the ordering the user sees comes from CustomSort on the list
		/// rather than from the Sort string set in InitializeComponent.
		/// </summary>
		private System.Windows.Forms.BindingSource bs;
		private LinkCommandControl linkCommandControl;
		private DataGridViewLinkColumn SourceConfig;
		private DataGridViewTextBoxColumn SourceName;
		private DataGridViewImageColumn Link;
		private DataGridViewTextBoxColumn TargetFile;
		private DataGridViewLinkColumn TargetConfig;
		private CheckBox cbAutomaticRealign;

		/// <summary>
		/// Builds the designer layout, then at run time localizes it, creates the context menus,
		/// binds a pair list and registers the commands; AddCommands has to run before
		/// UpdateLinkButtonActiveness, which looks commands up by name.
		/// </summary>
		public MultiAlignDocFilterSettingsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();


			// In the designer the constructor stops here, so localization, user data and list
			// setup are skipped and bs keeps no data source list.
			if (DesignHelper.IsDesigning())
				return;

			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			// Setting Checked raises cbAutomaticRealign_CheckedChanged when the value differs from
			// the designer default, which writes the same preference straight back.
			cbAutomaticRealign.Checked = UserApplicationData.Instance.AutoRealignWhenDocsAreAdded;

			// This menu has to exist before AddCommands runs, because AddCommands hands it to
			// linkCommandControl as that control's context menu.
			gridContextMenu = new ContextMenuStrip();
			gridContextMenu.Name = "gridContextMenu";
			gridContextMenu.Size = new System.Drawing.Size(153, 26);		
			dgvFiles.ContextMenuStrip = gridContextMenu;

			cmHeader = new ContextMenuStrip();
			cmHeader.Name = "gridHeaderContextMenu";
			cmHeader.Size = new System.Drawing.Size(153, 26);

			// When no shared renderer has been set, both menus keep the stock WinForms rendering.
			if (RentaZoMenuStripRenderer.TheRenderer != null)
			{
				gridContextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;
				cmHeader.Renderer = RentaZoMenuStripRenderer.TheRenderer;
			}
			// The second list holds only the pairs that LoadFiles finds unrecognized or in need of
			// converter setup. The same pair instances also sit in the first list.
			importableFilePairs = new SortableBindingList<ImportableFilePair>();
			unrecognizedImportableFilePairs = new SortableBindingList<ImportableFilePair>();
			
			// displayRecognizedFiles still holds its initializer value true at this point, so the
			// constructor binds the full list. Setting DisplayRecognizedFiles later only changes
			// the field and does not rebind.
			if (displayRecognizedFiles)
			{
				bs.DataSource = this.importableFilePairs;
			}
			else
			{
				bs.DataSource = this.unrecognizedImportableFilePairs;
			}
			// Command states are recomputed whenever the current row changes. CurrentItemChanged
			// ignores notifications while binding is suspended, so bulk edits do not trigger a
			// refresh for each row.
			this.bs.CurrencyManager.CurrentItemChanged += new EventHandler(CurrentItemChanged);


			AddCommands();
			UpdateLinkButtonActiveness();
			this.readyForStructuralAlignment = false;

			// After each batch of rows reaches the grid, dgvFiles_RowsAdded recomputes the
			// structural alignment flag and raises the event.
			dgvFiles.RowsAdded += new DataGridViewRowsAddedEventHandler(dgvFiles_RowsAdded);			
		}

		/// <summary>
		/// Looks up the text shown for a command as a link. getMenuString reads the matching menu
		/// text under the parallel Menu key.
		/// </summary>
		private string getLinkString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("MultiAlignImportControl.Commands.Link." + commandName);
		}

		private string getMenuString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("MultiAlignImportControl.Commands.Menu." + commandName);
		}

		/// <summary>
		/// Registers ten commands in three columns: source-side adds first, pair operations second
		/// and target-side adds third. Each command name matches the suffix of a private handle
		/// method, and UpdateLinkButtonActiveness looks four of these names up.
		/// </summary>
		protected void AddCommands()
		{
			this.linkCommandControl.ContextMenu = gridContextMenu;
			if (RentaZoMenuStripRenderer.TheRenderer != null)
			{
				linkCommandControl.ContextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;
			}

			linkCommandControl.Commands.AddCommand("AddSrcDocuments", getLinkString("AddSrcDocuments"), getMenuString("AddSrcDocuments"), LinkCommandControl.CommandColumn.First, false);
			linkCommandControl.Commands.AddCommand("AddSrcDocumentsAs", getLinkString("AddSrcDocumentsAs"), getMenuString("AddSrcDocumentsAs"), LinkCommandControl.CommandColumn.First, false);
			linkCommandControl.Commands.AddCommand("AddSrcFolderStructure", getLinkString("AddSrcFolderStructure"), getMenuString("AddSrcFolderStructure"), LinkCommandControl.CommandColumn.First, false);

			linkCommandControl.Commands.AddCommand("LinkDocuments", getLinkString("LinkDocuments"), getMenuString("LinkDocuments"), LinkCommandControl.CommandColumn.Second, false);
			linkCommandControl.Commands.AddCommand("AutoAlign", getLinkString("AutoAlign"), getMenuString("AutoAlign"), LinkCommandControl.CommandColumn.Second, false);
			linkCommandControl.Commands.AddCommand("Unlink", getLinkString("Unlink"), getMenuString("Unlink"), LinkCommandControl.CommandColumn.Second, false);
			linkCommandControl.Commands.AddCommand("Remove", getLinkString("Remove"), getMenuString("Remove"), LinkCommandControl.CommandColumn.Second, false);

			linkCommandControl.Commands.AddCommand("AddTrgDocuments", getLinkString("AddTrgDocuments"), getMenuString("AddTrgDocuments"), LinkCommandControl.CommandColumn.Third, false);
			linkCommandControl.Commands.AddCommand("AddTrgDocumentsAs", getLinkString("AddTrgDocumentsAs"), getMenuString("AddTrgDocumentsAs"), LinkCommandControl.CommandColumn.Third, false);
			linkCommandControl.Commands.AddCommand("AddTrgFolderStructure", getLinkString("AddTrgFolderStructure"), getMenuString("AddTrgFolderStructure"), LinkCommandControl.CommandColumn.Third, false);
		}

		/// <summary>
		/// Link needs two selected one-sided rows of opposite sides, AutoAlign needs both sides
		/// somewhere in the bound list, Unlink needs every selected row linked, and Remove only
		/// needs a current record. It is public so a host can refresh the states after outside
		/// changes.
		/// </summary>
		public void UpdateLinkButtonActiveness()
		{
			bool selected = (this.CurrentRecord != null);

			this.linkCommandControl.Commands["LinkDocuments"].Enabled = canLinkSelectedDocuments();
			this.linkCommandControl.Commands["AutoAlign"].Enabled = CanAutoAlign();
			this.linkCommandControl.Commands["Unlink"].Enabled = canUnlinkSelectedDocuments();			
			this.linkCommandControl.Commands["Remove"].Enabled = selected;
		}

		/// <summary>
		/// Scans bs.List, the list that is actually bound, rather than importableFilePairs. For
		/// example, [SourceOnly, ManualLink, TargetOnly] gives true, [SourceOnly, SourceOnly] gives
		/// false and an empty list gives false. An AutomaticLink entry returns true at once, so an
		/// already auto-aligned list can be realigned.
		/// </summary>
		private bool CanAutoAlign()
		{
			bool sourceSideFound = false;
			bool targerSideFound = false;
			foreach (ImportableFilePair ifp in bs.List)
			{
				if (ifp.LinkType == AlignmLinkType.AutomaticLink)
				{ sourceSideFound = true; targerSideFound = true; break; }
				if (ifp.LinkType == AlignmLinkType.SourceOnly)
				{ sourceSideFound = true; continue; }
				if (ifp.LinkType == AlignmLinkType.TargetOnly)
				{ targerSideFound = true; continue; }
				if (sourceSideFound && targerSideFound)
					break;															
			}
			return sourceSideFound && targerSideFound;
		}

		/// <summary>
		/// Selection order does not matter. A source-only row plus a target-only row in either
		/// order gives true, while two source-only rows, or any count other than two, give false.
		/// </summary>
		private bool canLinkSelectedDocuments()
		{
			if (this.dgvFiles.SelectedRows.Count != 2)
				return false;

			ImportableFilePair filePair1 = this.dgvFiles.SelectedRows[0].DataBoundItem as ImportableFilePair;
			ImportableFilePair filePair2 = this.dgvFiles.SelectedRows[1].DataBoundItem as ImportableFilePair;

			if ((filePair1.LinkType == AlignmLinkType.SourceOnly && filePair2.LinkType == AlignmLinkType.TargetOnly) ||
				(filePair1.LinkType == AlignmLinkType.TargetOnly && filePair2.LinkType == AlignmLinkType.SourceOnly))
				return true;
			else
				return false;
		}

		/// <summary>
		/// A single one-sided row in the selection disables Unlink for the whole selection, and an
		/// empty selection also returns false.
		/// </summary>
		private bool canUnlinkSelectedDocuments()
		{
			if (this.dgvFiles.SelectedRows.Count == 0)
				return false;

			foreach (DataGridViewRow row in this.dgvFiles.SelectedRows)
			{
				if ((row.DataBoundItem as ImportableFilePair).LinkType != AlignmLinkType.ManualLink &&
					(row.DataBoundItem as ImportableFilePair).LinkType != AlignmLinkType.AutomaticLink)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Asks for confirmation with No as the default button. The follow-up row is picked before
		/// anything is removed, because MakeNextItemActiveAfterOperation reads bs.Position and
		/// indexes bs.
		/// </summary>
		private void handleRemove()
		{
			DialogResult result = DialogResult.None;
			string msg = RentaZoResourceManager.Instance.GetString("Coprus.ConfirmDeleteEntries.Message");
			string caption = RentaZoResourceManager.Instance.GetString("Coprus.ConfirmDeleteEntries.Caption");
			result = MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (result == DialogResult.Yes)
			{
				MakeNextItemActiveAfterOperation();
				// While binding is suspended the currency manager does not react to each removal
				// as SelectedRows is walked and the items are dropped from the pair list.
				this.bs.SuspendBinding();
				foreach (DataGridViewRow row in this.dgvFiles.SelectedRows)
				{
					this.importableFilePairs.Remove((ImportableFilePair)row.DataBoundItem);
				}
				this.bs.ResumeBinding();
				SortListAndRestoreSelection();
			}
		}

		/// <summary>
		/// Each of the six add handlers is a thin wrapper: the bool picks the side, and the mode
		/// picks plain add, add with a chosen converter, or folder import.
		/// </summary>
		private void handleAddSrcDocuments()
		{
			AddItems(true, RefDocImportModeEnum.Normal);
		}

		private void handleAddTrgDocuments()
		{
			AddItems(false, RefDocImportModeEnum.Normal);
		}

		private void handleAddSrcDocumentsAs()
		{
			AddItems(true, RefDocImportModeEnum.ImportAs);
		}

		private void handleAddTrgDocumentsAs()
		{
			AddItems(false, RefDocImportModeEnum.ImportAs);
		}

		private void handleAddSrcFolderStructure()
		{
			AddItems(true, RefDocImportModeEnum.ImportFolder);
		}

		private void handleAddTrgFolderStructure()
		{
			AddItems(false, RefDocImportModeEnum.ImportFolder);
		}

		/// <summary>
		/// Relies on canLinkSelectedDocuments having allowed exactly one source-only and one
		/// target-only row. For example, with row 0 target-only T and row 1 source-only S, the else
		/// branch builds pair (S, T). Both originals are replaced by the new pair, which is
		/// remembered so it ends up selected after the sort.
		/// </summary>
		private void handleLinkDocuments()
		{
			ImportableFilePair filePair1 = this.dgvFiles.SelectedRows[0].DataBoundItem as ImportableFilePair;
			ImportableFilePair filePair2 = this.dgvFiles.SelectedRows[1].DataBoundItem as ImportableFilePair;
			ImportableFilePair linkedPair;
			if (filePair1.LinkType == AlignmLinkType.SourceOnly)
				linkedPair = new ImportableFilePair(filePair1.SourceSideFile, filePair2.TargetSideFile);
			else
				linkedPair = new ImportableFilePair(filePair2.SourceSideFile, filePair1.TargetSideFile);
			// Marking the new pair ManualLink is what lets canUnlinkSelectedDocuments accept it
			// later.
			linkedPair.LinkType = AlignmLinkType.ManualLink;

			this.bs.SuspendBinding();
			this.importableFilePairs.Remove(filePair1);
			this.importableFilePairs.Remove(filePair2);
			this.importableFilePairs.Add(linkedPair);
			this.forceLastselection = linkedPair;
			this.bs.ResumeBinding();
			SortListAndRestoreSelection();
		}

		/// <summary>
		/// Splits each selected linked pair into two one-sided pairs, so (S, T) becomes (S, null)
		/// and (null, T). forceLastselection is overwritten on each pass, so the source half of the
		/// last row processed is the one selected afterwards.
		/// </summary>
		private void handleUnlink()
		{
			string msg = RentaZoResourceManager.Instance.GetString("Corpus.ConfirmUnlinkAligmentDocuments.Message");
			string caption = RentaZoResourceManager.Instance.GetString("Corpus.ConfirmUnlinkAligmentDocuments.Caption");
			if (MessageBox.Show(this.ParentForm, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				this.bs.SuspendBinding();
				foreach (DataGridViewRow row in this.dgvFiles.SelectedRows)
				{
					ImportableFilePair linkedPair = row.DataBoundItem as ImportableFilePair;
					ImportableFilePair sourcePair = new ImportableFilePair(linkedPair.SourceSideFile, null);
					ImportableFilePair targetPair = new ImportableFilePair(null, linkedPair.TargetSideFile);
					this.importableFilePairs.Remove(linkedPair);
					this.importableFilePairs.Add(sourcePair);
					this.importableFilePairs.Add(targetPair);
					this.forceLastselection = sourcePair;
				}
				this.bs.ResumeBinding();
				SortListAndRestoreSelection();
			}
		}

		/// <summary>
		/// FilePairMaker builds a new list from the bound one. The field and the binding are then
		/// both pointed at that list, so a reference a caller took earlier through
		/// ImportableFilePairs no longer reflects the grid. The unrecognized list is left as it
		/// was.
		/// </summary>
		private void handleAutoAlign()
		{
			SortableBindingList<ImportableFilePair> pairs = FilePairMaker.CreatePairs(this.bs.List as SortableBindingList<ImportableFilePair>);
			this.bs.SuspendBinding();
			this.importableFilePairs = pairs;
			this.bs.DataSource = this.importableFilePairs;
			this.bs.ResumeBinding();
			SortListAndRestoreSelection();
		}

		/// <summary>
		/// Puts the command control along the bottom at full width and stretches the grid between
		/// its designer top and that control. For example, with Height 234, a command control
		/// height of 30 and dgvFiles.Top at 24, the commands sit at y 204 and the grid is 180 high.
		/// The arguments are not read, which is why OnLoad passes nulls.
		/// </summary>
		private void arrangeGrid(object sender, EventArgs e)
		{
			this.linkCommandControl.Width = this.Width;
			this.linkCommandControl.Location = new System.Drawing.Point( 0, this.Height - this.linkCommandControl.Height );
			this.dgvFiles.Size = new System.Drawing.Size( Width, this.Height - this.dgvFiles.Top - this.linkCommandControl.Height );
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The column order here fixes indexes used elsewhere: 0 and 4 are the configuration link
		/// columns that dgvFiles_CellClick reacts to, 1 is the source name used as the default
		/// sort, and ImportableFilePairComparer receives these indexes.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.dgvFiles = new System.Windows.Forms.DataGridView();
			this.SourceConfig = new System.Windows.Forms.DataGridViewLinkColumn();
			this.SourceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Link = new System.Windows.Forms.DataGridViewImageColumn();
			this.TargetFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.TargetConfig = new System.Windows.Forms.DataGridViewLinkColumn();
			this.bs = new System.Windows.Forms.BindingSource(this.components);
			this.linkCommandControl = new RentaZo.Controls.LinkCommandControl();
			this.cbAutomaticRealign = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bs)).BeginInit();
			this.SuspendLayout();
			// 
			// dgvFiles
			// 
			this.dgvFiles.AllowUserToAddRows = false;
			this.dgvFiles.AllowUserToDeleteRows = false;
			this.dgvFiles.AllowUserToResizeRows = false;
			this.dgvFiles.AutoGenerateColumns = false;
			this.dgvFiles.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dgvFiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvFiles.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dgvFiles.ColumnHeadersHeight = 25;
			this.dgvFiles.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgvFiles.Columns.AddRange(new DataGridViewColumn[] {
            this.SourceConfig,
            this.SourceName,
            this.Link,
            this.TargetFile,
            this.TargetConfig});
			this.dgvFiles.DataSource = this.bs;
			this.dgvFiles.GridColor = System.Drawing.Color.Lavender;
			this.dgvFiles.Location = new System.Drawing.Point(0, 24);
			this.dgvFiles.Name = "dgvFiles";
			this.dgvFiles.ReadOnly = true;
			this.dgvFiles.RowHeadersVisible = false;
			this.dgvFiles.RowTemplate.Height = 20;
			this.dgvFiles.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvFiles.Size = new System.Drawing.Size(672, 184);
			this.dgvFiles.TabIndex = 9;
			this.dgvFiles.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFiles_ColumnHeaderMouseClick);
			this.dgvFiles.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvFiles_CellFormatting);
			this.dgvFiles.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvFiles_CellClick);
			// 
			// SourceConfig
			// 
			this.SourceConfig.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.SourceConfig.DataPropertyName = "SourceImportSetting";
			this.SourceConfig.HeaderText = "Source configuration";
			this.SourceConfig.Name = "SourceConfig";
			this.SourceConfig.ReadOnly = true;
			this.SourceConfig.ToolTipText = "The import settings of the source file can be changed here.";
			// 
			// SourceName
			// 
			this.SourceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.SourceName.DataPropertyName = "SourceFileName";
			this.SourceName.HeaderText = "Source file name";
			this.SourceName.Name = "SourceName";
			this.SourceName.ReadOnly = true;
			this.SourceName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
			this.SourceName.ToolTipText = "The name of the file containing the source side data.";
			// 
			// Link
			// 
			this.Link.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Link.DataPropertyName = "LinkImage";
			this.Link.HeaderText = "Link type";
			this.Link.MinimumWidth = 80;
			this.Link.Name = "Link";
			this.Link.ReadOnly = true;
			this.Link.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
			this.Link.Width = 80;
			// 
			// TargetFile
			// 
			this.TargetFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.TargetFile.DataPropertyName = "TargetFileName";
			this.TargetFile.HeaderText = "Target file name";
			this.TargetFile.Name = "TargetFile";
			this.TargetFile.ReadOnly = true;
			this.TargetFile.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
			this.TargetFile.ToolTipText = "The name of the file containing the target side data.";
			// 
			// TargetConfig
			// 
			this.TargetConfig.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.TargetConfig.DataPropertyName = "TargetImportSetting";
			this.TargetConfig.HeaderText = "Target configuration";
			this.TargetConfig.Name = "TargetConfig";
			this.TargetConfig.ReadOnly = true;
			this.TargetConfig.ToolTipText = "The import settings of the target file can be changed here.";
			// 
			// bs
			// 
			this.bs.Sort = "SortingField";
			// 
			// linkCommandControl
			// 
			this.linkCommandControl.CommandHandler = this;
			this.linkCommandControl.Location = new System.Drawing.Point(0, 220);
			this.linkCommandControl.Name = "linkCommandControl";
			this.linkCommandControl.Size = new System.Drawing.Size(659, 0);
			this.linkCommandControl.TabIndex = 62;
			// 
			// cbAutomaticRealign
			// 
			this.cbAutomaticRealign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.cbAutomaticRealign.Location = new System.Drawing.Point(0, 0);
			this.cbAutomaticRealign.Name = "cbAutomaticRealign";
			this.cbAutomaticRealign.Size = new System.Drawing.Size(668, 24);
			this.cbAutomaticRealign.TabIndex = 63;
			this.cbAutomaticRealign.Text = "Re-alig&n pairs automatically when new documents are added";
			this.cbAutomaticRealign.UseVisualStyleBackColor = true;
			this.cbAutomaticRealign.CheckedChanged += new System.EventHandler(this.cbAutomaticRealign_CheckedChanged);
			// 
			// MultiAlignDocFilterSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbAutomaticRealign);
			this.Controls.Add(this.linkCommandControl);
			this.Controls.Add(this.dgvFiles);
			this.Name = "MultiAlignDocFilterSettingsControl";
			this.Size = new System.Drawing.Size(672, 234);
			((System.ComponentModel.ISupportInitialize)(this.dgvFiles)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bs)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Passed to each ConverterConfigForm this control opens. It stays null unless a host
		/// assigns it.
		/// </summary>
		IProjectNameProvider projNameProvider = null;
		public IProjectNameProvider ProjNameProvider
		{
			get { return projNameProvider; }
			set { this.projNameProvider = value; }
		}

		/// <summary>
		/// Raised from dgvFiles_RowsAdded with the freshly computed flag each time rows are added
		/// or a side's configuration is edited.
		/// </summary>
		public delegate void ReadyForStructuralAlignmentHandler(bool readyForStr);
		public event ReadyForStructuralAlignmentHandler ReadyForStructuralAlignment;

		/// <summary>
		/// Supplied by the host through ShowImportFolderFolderStructureDialog. AddItems calls it
		/// for folder imports, so it has to be set before the folder commands are used. Returning
		/// null cancels the import.
		/// </summary>
		public delegate SortableBindingList<ImportableFile> ShowImportFolderStructureDialogDelegate();

		ContextMenuStrip gridContextMenu;
		ContextMenuStrip cmHeader;
		/// <summary>
		/// Holds the last value computed by dgvFiles_RowsAdded; the constructor starts it at false.
		/// </summary>
		bool readyForStructuralAlignment;

		/* Run-time properties. */
		SortableBindingList<ImportableFilePair> importableFilePairs;
		SortableBindingList<ImportableFilePair> unrecognizedImportableFilePairs;

		ShowImportFolderStructureDialogDelegate showImportFolderStructureDialog;

		/// <summary>
		/// Read only in the constructor, when it decides which list is bound first.
		/// </summary>
		private bool displayRecognizedFiles = true;

		public ShowImportFolderStructureDialogDelegate ShowImportFolderFolderStructureDialog
		{
			set
			{
				this.showImportFolderStructureDialog = value;
			}
		}

		/// <summary>
		/// BindingSource.Clear empties the list that is currently bound, so the pair list bound at
		/// that moment is emptied as well. Afterwards the grid is bound to a fresh empty list that
		/// the fields do not reference.
		/// </summary>
		public void ReleaseBinding()
		{
			this.DataBindings.Clear();
			this.bs.Clear();
			this.bs.DataSource = new List<ImportableFilePair>();
		}

		/// <summary>
		/// In the designer, base.OnLoad is skipped as well, so Load is not raised there. At run
		/// time the layout handlers are attached and one arrangeGrid call lays out the initial
		/// size.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			if (DesignHelper.IsDesigning())
				return;
			base.OnLoad(e);
			this.linkCommandControl.SizeChanged += new EventHandler(arrangeGrid);
			this.linkCommandControl.LocationChanged += new EventHandler(arrangeGrid);
			this.SizeChanged += new EventHandler(arrangeGrid);
			arrangeGrid(null, null);
		}

		/// <summary>
		/// The arrays run parallel to files, and a shorter array falls back to its first element.
		/// For example, with 3 files and one converter name, every file uses converterNames[0], so
		/// that array must not be empty when it is shorter. A null filterConfigs gives every file a
		/// null setting.
		/// </summary>
		public void LoadFiles(List<string> files, string[] converterNames, object[] filterConfigs, string rootPath, bool sourceSide)
		{
			this.bs.SuspendBinding();
			for (int i = 0; i < files.Count; i++)
			{
				string converterName;
				if (i < converterNames.Length)
					converterName = converterNames[i];
				else
					converterName = converterNames[0];
				object setting;
				if (filterConfigs == null)
					setting = null;
				else if (i < filterConfigs.Length)
					setting = filterConfigs[i];
				else
					setting = filterConfigs[0];

				// The file gets the setting when it is a converter, and otherwise the factory's
				// converter for that path.
				ImportableFile importableFile = new ImportableFile(files[i], converterName, setting as IDocumentConverter ?? DocumentConverterFactory.GetConverter(files[i]));
				importableFile.RootPath = rootPath;

				// When the factory has no converter for the path, or its filter name differs from
				// the requested name, the given setting is applied explicitly together with the
				// file's current import metadata.
				if (DocumentConverterFactory.GetConverter(files[i]) == null || converterName != DocumentConverterFactory.GetConverter(files[i]).FilterName)
					importableFile.SetDocumentConverterAndImportMetaData((IDocumentConverter)setting, importableFile.ImportMetaData);

				ImportableFilePair importableFilePair;
				if (sourceSide)
					importableFilePair = new ImportableFilePair(importableFile, null);
				else
					importableFilePair = new ImportableFilePair(null, importableFile);					
				importableFilePairs.Add(importableFilePair);
				// The same pair instance goes into both lists, so a change made through either
				// list is seen by the other.
				if (importableFile.Recognized == false || importableFile.HasMustConfigureConverter == true)
					unrecognizedImportableFilePairs.Add(importableFilePair);					
			}
			// Binding is resumed once for the whole batch and then sorted, so the grid redraws
			// once rather than once per file.
			this.bs.ResumeBinding();
			SortListAndRestoreSelection();
		}

		/// <summary>
		/// After the user picks a converter, each selected item gets that converter name, its
		/// converter is reset and SettingCount drops to zero. ListIsValid treats that as
		/// unconfigured whenever the converter must be configured. The row colors are reset to
		/// white so CellFormatting can recolor them.
		/// </summary>
		private void lnkChangeFilter_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			SelectConverterForm selForm = new SelectConverterForm();

			if (selForm.ShowDialog() == DialogResult.OK)
			{
				DataGridViewSelectedRowCollection selectedRows = dgvFiles.SelectedRows;
				for (int i = 0; i < selectedRows.Count; i++)
				{
					DataGridViewRow dr = (DataGridViewRow)selectedRows[i];
					ImportableFile importableFile = (ImportableFile)dr.DataBoundItem;
					importableFile.SetConverterName = selForm.SelectedConverter.FilterName;

					importableFile.SetDocumentConverterAndImportMetaData(null, importableFile.ImportMetaData);
					importableFile.SettingCount = 0;

					for (int k = 0; k < this.dgvFiles.ColumnCount; k++)
					{
						this.dgvFiles.SelectedRows[i].Cells[k].Style.BackColor = Color.White;
					}
				}
			}
			dgvFiles.Refresh();
		}

		/// <summary>
		/// The dialog is seeded from the first selected item only, and on OK the configured
		/// converter is applied to every selected item.
		/// </summary>
		private void lnkChangeImportSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			DataGridViewSelectedRowCollection selectedRows = dgvFiles.SelectedRows;

			ImportableFile fileInProcess = (ImportableFile)selectedRows[0].DataBoundItem;
			ConverterConfigForm importConfigForm = new ConverterConfigForm(fileInProcess.FullPath, fileInProcess.SetDocumentConverter, this.projNameProvider);
			if (importConfigForm.ShowDialog() == DialogResult.OK)
			{
				for (int i = 0; i < selectedRows.Count; i++)
				{
					ImportableFile importableFile = (ImportableFile)selectedRows[i].DataBoundItem;
					importableFile.SetDocumentConverterAndImportMetaData(importConfigForm.ConfiguredConverter, importableFile.ImportMetaData);
				}
				dgvFiles.Refresh();
			}
		}

		/* the default import configuration is changed */
		private void dgvFiles_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// A row index of -1 is the header row. Only column 0 (source configuration) and column
			// 4 (target configuration) open a dialog, and clicking the empty side of a one-sided
			// pair does nothing because that side is null.
			if (e.RowIndex > -1)
			{
				ImportableFile changedFile = null;

				if( e.ColumnIndex == 0)
				{
					changedFile = ((ImportableFilePair)dgvFiles.Rows[e.RowIndex].DataBoundItem).SourceSideFile;
				}

				if (e.ColumnIndex == 4)
				{
					changedFile = ((ImportableFilePair)dgvFiles.Rows[e.RowIndex].DataBoundItem).TargetSideFile;
				}

				if (changedFile != null)
				{
					// Seeded with the file's current converter and the project name provider, so
					// the dialog opens on the existing settings.
					ConverterConfigForm importConfigForm = new ConverterConfigForm(changedFile.FullPath, changedFile.SetDocumentConverter, this.projNameProvider);
					if (importConfigForm.ShowDialog() == DialogResult.OK)
					{
						changedFile.SetDocumentConverterAndImportMetaData(importConfigForm.ConfiguredConverter, changedFile.ImportMetaData);
						// CellFormatting only ever paints rows red or yellow, so this reset to
						// white is what clears a highlight. The refresh then formats the row again
						// and may repaint it.
						for (int num = 0; num < this.dgvFiles.ColumnCount; num++)
						{
							this.dgvFiles.Rows[e.RowIndex].Cells[num].Style.BackColor = Color.White;
						}
					}
					dgvFiles.Refresh();
					// Calls the RowsAdded handler directly so that ReadyForStructuralAlignment is
					// raised again after a configuration change. The handler does not read its
					// arguments, so dummy zero values are enough.
					DataGridViewRowsAddedEventArgs ev = new DataGridViewRowsAddedEventArgs(0, 0);
					dgvFiles_RowsAdded(sender, ev);				

				}
			}
		}

		// did all files get settings?
		public bool ListIsValid()
		{
			// Converter problems stop the check at once with a warning and return false.
			// Incomplete pairs only lead to a question at the end. For example, one good linked
			// pair plus a source-only pair passes the converter checks and returns the user's Yes
			// or No. An empty list returns true with no dialog.
			bool hasCompletePairs = true;
			
			for (int i = 0; i < this.importableFilePairs.Count; i++)
			{
				if (importableFilePairs[i].LinkType == AlignmLinkType.Invalid
					|| (importableFilePairs[i].LinkType == AlignmLinkType.TargetOnly || importableFilePairs[i].LinkType == AlignmLinkType.SourceOnly))
				{
					hasCompletePairs = false;				
				}

				bool anError = false;

				// Only sides that are present are checked: a TargetOnly pair skips its source side
				// and a SourceOnly pair skips its target side.
				if (importableFilePairs[i].LinkType != AlignmLinkType.TargetOnly)
				{
					ImportableFile currentFile = importableFilePairs[i].SourceSideFile;
					if (currentFile.ConverterName == null)
					{
						anError = true;
					}

					// A converter that must be configured counts as configured only once its
					// SettingCount is non-zero.
					if (currentFile.HasMustConfigureConverter && currentFile.SettingCount == 0)
					{
						// The converter ni sMust Configure, no setting in MultiAlign mode -- red
						anError = true;
					}
				}

				if (importableFilePairs[i].LinkType != AlignmLinkType.SourceOnly)
				{
					ImportableFile currentFile = importableFilePairs[i].TargetSideFile;
					if (currentFile.ConverterName == null)
					{
						anError = true;
					}

					if (currentFile.HasMustConfigureConverter && currentFile.SettingCount == 0)
					{
						// The converter ni sMust Configure, no setting in MultiAlign mode -- red
						anError = true;
					}
				}

				if (anError)
				{
				    string errMsg = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterConfigurationProblem");
					string errCaption = RentaZoResourceManager.Instance.GetString("Project.Import.DocImportSettings.ConverterConfigurationProblemHeader");
					MessageBox.Show(this.ParentForm, errMsg, errCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}					
			}

			// The user may accept unpaired documents. Yes returns true despite the incomplete
			// pairs.
			if (!hasCompletePairs)
			{
				string msg1 = RentaZoResourceManager.Instance.GetString("Corpus.AddMultipleAlignmentPair.NotAllDocumentsArePaired.Caption");
				string msg2 = RentaZoResourceManager.Instance.GetString("Corpus.AddMultipleAlignmentPair.NotAllDocumentsArePaired.Message");
				if (MessageBox.Show(this.ParentForm, msg2, msg1, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			return true;					
		}

		/// <summary>
		/// The flag ends up true only when every pair is linked (neither Invalid nor one-sided) and
		/// both converter names of every pair appear in the list below. For example, a single
		/// XML-to-XLSX pair gives true, one source-only pair gives false before converters are
		/// examined, and an empty list gives true.
		/// </summary>
		private void dgvFiles_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			bool readyForStructuralAlignment = true;
			for (int i = 0; i < this.importableFilePairs.Count; i++)
			{
				if (importableFilePairs[i].LinkType == AlignmLinkType.Invalid
					|| (importableFilePairs[i].LinkType == AlignmLinkType.TargetOnly || importableFilePairs[i].LinkType == AlignmLinkType.SourceOnly))
				{
					readyForStructuralAlignment = false;
				}
			}

			this.readyForStructuralAlignment = true;

			// Converter names are matched as exact strings against ImportableFile.ConverterName.
			List<string> filters = new List<string>();
			filters.Add("RentaZo.DocConverters.XML.XMLConverter");
			filters.Add("RentaZo.DocConverters.MSExcel.MSExcelConverter");
			filters.Add("RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter");
			filters.Add("RentaZo.DocConverters.AuthorIT.AuthorITConverter");
			filters.Add("RentaZo.DocConverters.DITA.DITAConverter");
			filters.Add("RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter");
			filters.Add("RentaZo.DocConverters.FreeMind.FreeMindConverter");
			filters.Add("RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter");
			filters.Add("RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter");
			filters.Add("RentaZo.DocConverters.RESXFlood.RESXConverter");
			filters.Add("RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter");
			filters.Add("RentaZo.DocConverters.Typo3.Typo3Converter");
			filters.Add("RentaZo.DocConverters.XLSX.XLSXConverter");

			if (readyForStructuralAlignment == false)
			{
				this.readyForStructuralAlignment = false;
			}
			else
			{
				for (int i = 0; i < this.importableFilePairs.Count; i++)
				{
					if (!filters.Contains(importableFilePairs[i].SourceSideFile.ConverterName) || !filters.Contains(importableFilePairs[i].TargetSideFile.ConverterName))
					{
						readyForStructuralAlignment = false;
						this.readyForStructuralAlignment = false;
					}
				}
			}

			this.ReadyForStructuralAlignment(this.readyForStructuralAlignment);
		}

		/// <summary>
		/// Lowercases both names first. It returns true only when every source name ends in ".xls"
		/// and every target name ends in "xls", so "Book.XLS" passes and "Book.xlsx" does not. An
		/// empty list gives true.
		/// </summary>
		public bool theFilesInTheListHasTheSameExtensions()
		{
			bool sameExtensions = true;
			for (int i = 0; i < this.importableFilePairs.Count; i++)
			{
				if (!this.importableFilePairs[i].SourceFileName.ToLower().EndsWith(".xls") ||
					!this.importableFilePairs[i].TargetFileName.ToLower().EndsWith("xls")
				)
				{
					sameExtensions = false;
				}
			}
			return sameExtensions;
		}

		/// <summary>
		/// Returns true unconditionally.
		/// </summary>
		public bool StructuralAlignemntIsAllowed()
		{
			return true;
		}

		/// <summary>
		/// Returns the live list. handleAutoAlign replaces it, so callers should read it again
		/// rather than keep the reference.
		/// </summary>
		public SortableBindingList<ImportableFilePair> ImportableFilePairs
		{
			get
			{
				return this.importableFilePairs;
			}
		}

		public SortableBindingList<ImportableFilePair> UnrecognizedImportableFilePairs
		{
			get
			{
				return this.unrecognizedImportableFilePairs;
			}
		}


		public bool DisplayRecognizedFiles
		{
			get
			{
				return this.displayRecognizedFiles;
			}
			set
			{
				this.displayRecognizedFiles = value;
			}
		}

		/// <summary>
		/// True once LoadFiles has put any unrecognized or must-configure pair into the second
		/// list.
		/// </summary>
		public bool HasUnrecognizedFile
		{
			get
			{
				return this.unrecognizedImportableFilePairs.Count > 0;
			}
		}

		// are there files with import settings required
		public bool HasMustConfigureConverter
		{
			// Checks both sides of every pair and stops at the first converter that must be
			// configured.
			get
			{
				foreach (ImportableFilePair ifp in this.importableFilePairs)
				{
					if (ifp.SourceSideFile.HasMustConfigureConverter)
						return true;
					if (ifp.TargetSideFile.HasMustConfigureConverter)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The first source extension becomes the reference, and every source and target extension
		/// is compared with it using a case-sensitive string comparison, so ".DOCX" and ".docx"
		/// count as different. An empty list gives true.
		/// </summary>
		public bool FilesWithSameFileType()
		{
			string currentExt = null;
			foreach (ImportableFilePair pair in this.importableFilePairs)
			{
				if (currentExt == null)
					currentExt = Path.GetExtension(pair.SourceSideFile.FullPath);

				if (currentExt != Path.GetExtension(pair.SourceSideFile.FullPath))
					return false;

				if (currentExt != Path.GetExtension(pair.TargetSideFile.FullPath))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Red marks an Invalid pair or a present side with no converter name. Yellow marks a
		/// present side whose converter must be configured, whatever its SettingCount, and red
		/// takes precedence through the early return. The handler runs for each cell, so the whole
		/// row is recolored each time.
		/// </summary>
		private void dgvFiles_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			ImportableFilePair currentFile = (ImportableFilePair)dgvFiles.Rows[e.RowIndex].DataBoundItem;

			bool anExclamaation = false;
			bool anError = false;

			if (currentFile.LinkType == AlignmLinkType.Invalid)
			{
				anError = true;
			}
			else
			{
				if (currentFile.LinkType != AlignmLinkType.TargetOnly)
				{
					if (currentFile.SourceSideFile.ConverterName == null)
					{
						anError = true;
					}

					if (currentFile.SourceSideFile.HasMustConfigureConverter)
					{
						// The converter ni sMust Configure, no setting in MultiAlign mode -- yellow
						anExclamaation = true;
					}
				}

				if (currentFile.LinkType != AlignmLinkType.SourceOnly)
				{
					if (currentFile.TargetSideFile.ConverterName == null)
					{
						anError = true;
					}

					if (currentFile.TargetSideFile.HasMustConfigureConverter)
					{
						// The converter ni sMust Configure, no setting in MultiAlign mode -- yellow
						anExclamaation = true;
					}
				}
			}

			if (anError)
			{
				for (int i = 0; i < this.dgvFiles.ColumnCount; i++)
				{
					this.dgvFiles.Rows[e.RowIndex].Cells[i].Style.BackColor = Color.OrangeRed;

				}
				return;
			}

			if (anExclamaation)
			{
				for (int i = 0; i < this.dgvFiles.ColumnCount; i++)
				{
					this.dgvFiles.Rows[e.RowIndex].Cells[i].Style.BackColor = Color.Yellow;
				}
			}
		}

		/// <summary>
		/// -1 means no sort has been chosen yet. SortListAndRestoreSelection then defaults to
		/// column 1 ascending and stores that choice.
		/// </summary>
		int sortedColumnIndex = -1;
		SortOrder sortOrder;
	
		/// <summary>
		/// Null when the bound list is empty, which is what disables Remove.
		/// </summary>
		protected ImportableFilePair CurrentRecord
		{
			get
			{
				return (ImportableFilePair)this.bs.Current;
			}
		}

		/// <summary>
		/// A one-shot override for the row to select. Link, unlink and remove set it, and
		/// SortListAndRestoreSelection uses it and clears it.
		/// </summary>
		protected ImportableFilePair forceLastselection = null;

		private void CurrentItemChanged(object sender, EventArgs e)
		{
			if (this.bs.IsBindingSuspended)
				return;

			UpdateLinkButtonActiveness();
		}

		/// <summary>
		/// For example, with 5 rows and Position 2 the next item is row 3. With Position 4, the
		/// candidate 5 equals Count and steps back to 4, the current row itself. An empty list
		/// clears the override.
		/// </summary>
		protected void MakeNextItemActiveAfterOperation()
		{
			if (this.bs.Count == 0)
			{
				this.forceLastselection = null;
				return;
			}
			int setNextActiveTo = this.bs.Position + 1;
			if (setNextActiveTo == this.bs.Count)
				setNextActiveTo--;
			this.forceLastselection = this.bs[setNextActiveTo] as ImportableFilePair;
		}

		/// <summary>
		/// The selection is captured before sorting and found again by reference afterwards. If
		/// that item is no longer in the list, Position stays as it was. It sorts
		/// importableFilePairs whichever list is bound, and ResetItem refreshes the current row's
		/// display.
		/// </summary>
		protected void SortListAndRestoreSelection()
		{
			ImportableFilePair selected = CurrentRecord;
			
			if (this.forceLastselection != null)
			{
				selected = this.forceLastselection;
				this.forceLastselection = null;
			}

			if (sortedColumnIndex != -1)
				this.importableFilePairs.CustomSort(new ImportableFilePairComparer<ImportableFilePair>(this.sortedColumnIndex, this.sortOrder));
			else
			{
				this.importableFilePairs.CustomSort(new ImportableFilePairComparer<ImportableFilePair>(1, SortOrder.Ascending));				
				this.sortedColumnIndex = 1;
				this.sortOrder = SortOrder.Ascending;
			}
			// All glyphs are cleared first so that only the sorted column shows a direction arrow.
			for (int n = 0; n < dgvFiles.ColumnCount; n++)
				dgvFiles.Columns[n].HeaderCell.SortGlyphDirection = SortOrder.None;

			dgvFiles.Columns[this.sortedColumnIndex].HeaderCell.SortGlyphDirection = this.sortOrder;

			if (selected != null)
			{
				for (int n = 0; n < this.bs.Count; n++)
				{
					if ((ImportableFilePair)this.bs[n] == selected)
					{
						this.bs.Position = n;
						break;
					}
				}
			}
			this.bs.ResetItem(this.bs.Position);
		}

		
		#region bottun handlers

		/// <summary>
		/// Returns null when the dialog is cancelled or nothing is chosen. Otherwise it stores the
		/// first file's folder as the document path, so the next dialog opens there.
		/// </summary>
		private List<string> getFileNamesFromUser()
		{			
			OpenFileDialog ofd = new OpenFileDialog();

			ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;

			// Multi-selection depends on the value the activation handler reports. When it is off,
			// the returned list holds one name.
			if (ActivationHandler.GetAuthCode(27) == 202)
				ofd.Multiselect = false;
			else
				ofd.Multiselect = true;
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			ofd.RestoreDirectory = true;
			ofd.ShowHelp = false;
			ofd.DereferenceLinks = true;
			int filterIndex;
			// The converter factory supplies both the filter string and the filter that starts
			// selected.
			ofd.Filter = DocumentConverterFactory.GetFileFilters(true, false, out filterIndex);
			ofd.FilterIndex = filterIndex;
				
			if (ofd.ShowDialog() != DialogResult.OK || ofd.FileNames.Length == 0)
			{
				return null;
			}

			if (ofd.FileNames.Length > 0)
			{
				UserApplicationData.Instance.DocumentPath = Path.GetDirectoryName( ofd.FileNames[ 0 ] );
			}
			List<string> files = new List<string>();

			foreach (string fileName in ofd.FileNames)
			{
				files.Add(fileName);
			}

			return files;
		}

		/* Import documents (both sides) with builtin filter being top - developers settings */
		private bool AddItems(bool isSourceSide, RefDocImportModeEnum importMode)		
		{
			// Returns false when a dialog is cancelled and true otherwise, including when the file
			// dialog yields nothing. After any load, the pairs are realigned when the checkbox is
			// set and CanAutoAlign allows it.
			string[] converterNames = null;
			object[] converterConfigurations = null;
			List<string> files = null;

			// The folder dialog's files become parallel arrays of names, converters and paths. The
			// root path of the first entry is applied to every file.
			if (importMode == RefDocImportModeEnum.ImportFolder)
			{
				SortableBindingList<ImportableFile> resultList = this.showImportFolderStructureDialog();
				if (resultList != null)
				{
					converterNames = new string[resultList.Count];					
					converterConfigurations = new object[resultList.Count];
					files = new List<string>();					

					int invokeIterator = 0;
					foreach (ImportableFile importedFile in resultList)
					{
						converterNames[invokeIterator] = importedFile.ConverterName;
						converterConfigurations[invokeIterator] = importedFile.DocumentConverter;
						files.Add(importedFile.FullPath);
						invokeIterator++;
					}

					LoadFiles(files, converterNames, converterConfigurations, resultList[0].RootPath, isSourceSide);
				}
				else
					return false;
			}

			else
			{ 
				// choose file(s) with getFileNamesFromUser
				files = getFileNamesFromUser();
				if (files == null || files.Count == 0)			
					return true;

				converterNames = new string[files.Count];
				converterConfigurations = new object[files.Count];

				// Built before any decision is made, because its file-type and recognition checks
				// choose the path even when it is never shown.
				MultiDocImportSettingsForm mdis = new MultiDocImportSettingsForm(files, converterNames, converterConfigurations, importMode == RefDocImportModeEnum.ImportAs, null);

				// has been opened only when necessary
				if (importMode == RefDocImportModeEnum.ImportAs && mdis.FilesWithSameFileType())
				{
					// When ImportAs is chosen and all files share a type, one configuration dialog
					// is opened for the first file. On OK, the same configured converter and its
					// filter name are assigned to every file.
					string fileToConfigure = files[0];
					// ATTENTION last parameter does not have correspondence in non-multi import
					using (ConverterConfigForm importConfigForm = new ConverterConfigForm(fileToConfigure, null, null, files.ToArray()))
					{
						if (importConfigForm.ShowDialog() == DialogResult.OK)
						{
							for (int i = 0; i < files.Count; i++)
							{
								converterNames[i] = importConfigForm.ConfiguredConverter.FilterName;
								converterConfigurations[i] = importConfigForm.ConfiguredConverter;
							}

							LoadFiles(files, converterNames, converterConfigurations, null, isSourceSide);
						}
						else
							return false;
					}
				}
				else
				{	// different file types, or added documents are needed to be reqognized					
					// The settings form opens for ImportAs with mixed types, or when any file is
					// unrecognized or needs configuration. When it is skipped, including in a
					// non-interactive environment, the arrays keep their null entries and
					// LoadFiles falls back to the factory converter for each path.
					if (importMode == RefDocImportModeEnum.ImportAs || mdis.HasUnrecognizedFile || mdis.HasMustConfigureConverter)
					{
						if ( !GlobalApplicationData.RunningInNonInteractiveEnvironment )
						{
							if (mdis.ShowDialog() == DialogResult.OK)
							{
								int n = 0;
								foreach (ImportableFile importedFile in mdis.ImportableFiles)
								{
									converterNames[n] = importedFile.ConverterName;
									converterConfigurations[n] = importedFile.DocumentConverter;
									n++;
								}
							}
							else
								return false;
						}
					}
					LoadFiles(files, converterNames, converterConfigurations, null, isSourceSide);
				}							
			} // end: files from available from OpenFileDialog
			
			// Runs after the files are loaded, so the realignment includes the new one-sided
			// pairs.
			if (cbAutomaticRealign.Checked && CanAutoAlign())
			{
				this.handleAutoAlign();
			}

			return true;
		}

		#endregion

		#region sorting

		/// <summary>
		/// The two configuration link columns keep the default NotSortable mode, so clicks on them
		/// return here. A column that was not ascending sorts ascending and an ascending one flips
		/// to descending, so the first click always sorts ascending. The column and order are
		/// stored so later list changes keep this sort.
		/// </summary>
		private void dgvFiles_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (dgvFiles.Columns[e.ColumnIndex].SortMode == DataGridViewColumnSortMode.NotSortable)
				return;

			SortOrder pendingSortOrder = dgvFiles.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
			if (pendingSortOrder == SortOrder.Ascending)
				pendingSortOrder = SortOrder.Descending;
			else
				pendingSortOrder = SortOrder.Ascending;
			for (int n = 0; n < dgvFiles.ColumnCount; n++)
				dgvFiles.Columns[n].HeaderCell.SortGlyphDirection = SortOrder.None;

			this.importableFilePairs.CustomSort(new ImportableFilePairComparer<ImportableFilePair>(e.ColumnIndex, pendingSortOrder));
			dgvFiles.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = pendingSortOrder;

			this.sortedColumnIndex = e.ColumnIndex;
			this.sortOrder = pendingSortOrder;
		}

		#endregion

		/// <summary>
		/// The preference is saved as soon as the box is toggled, so new instances of the control
		/// start with it.
		/// </summary>
		private void cbAutomaticRealign_CheckedChanged(object sender, EventArgs e)
		{
			UserApplicationData.Instance.AutoRealignWhenDocsAreAdded = this.cbAutomaticRealign.Checked;
		}
	}
}
