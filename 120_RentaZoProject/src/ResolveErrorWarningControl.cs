/*
 * Shows the document's list of segment check results (errors and warnings) and lets the user
 * inspect, edit and resolve each one, either against a translation document's rows or against
 * translation memory entries, depending on Document.IsTMResolve. Selecting a list row runs
 * OnSegmentInfoSelected, which loads the row or entry into segmentPairRow, snapshots it for undo
 * and fills the correction combos. Edits, auto corrections and reverts all end in
 * segmentPairRow_Row_SegmentChanged. In translation mode that handler saves straight to the
 * translation document. In translation memory mode it queues a modified entry and sets
 * NeedToCommitTM, which OnCommit or OnClose later commits. The fields translationDoc and
 * editedSegmentIndex are shared by the handlers and properties and point at the segment being
 * edited. The document must be attached, through OnDocumentAttached, before UpdateData fills the
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using RentaZo.Application;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Framework;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Activator;
using RentaZo.Activator.Common;
using RentaZo.Networking.Client;
// The current document of the same meaning (the older src/ResolveErrorWarningDocument.cs is out, a repeat of it)
using ResolveErrorWarningDocument = RentaZo.Project.TabDocuments.SegmentInfoListing.ResolveErrorWarningDocument;
using HorizontalLine = RentaZo.Utils.Gui.CommonControls.HorizontalLine;
// The current check model the list control hands on: the check info, the document's display info of it
// (document, row, name) and the localised texts, as ResolveErrorWarningControlEx reads them
using SegmentCheckInfo = RentaZo.CoreStructures.SegmentCheckInfo;
using SegmentCheckDisplayInfo = RentaZo.Project.LogicAndData.SegmentCheckDisplayInfo;
using LocalizationHelper = RentaZo.QA.LocalizationHelper;
// The row edits 105's older segment (Segment below) while the current rows, TM entries and corrections hold 071's:
// 147's GridSegmentConverter converts between the two
using CoreSegment = RentaZo.CoreStructures.Segment;
using TranslationSegmentStatus = RentaZo.Common.TranslationSegmentStatus;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for ResolveErrorWarningControl.
	/// </summary>
	[RentaZoLocalized]
	public class ResolveErrorWarningControl : DocumentControl, IEditableContainer, IXmlEditable, IActiveControlProvider
	{
		/// <summary>
		/// Index of the list row selected when the current check info was picked; later handlers
		/// mark or refresh this row even if they run after the selection moved.
		/// </summary>
		protected int selectedRowOfListControl = 0;
		/// <summary>
		/// Translation document holding the edited row; null in translation memory mode and
		/// whenever no check info is loaded.
		/// </summary>
		protected TranslationDocument translationDoc;
		/// <summary>
		/// Set when translationDoc had no DocumentControl at the time it was fetched, that is, it
		/// was opened only for this control.
		/// </summary>
		protected bool needToCloseTrDoc;

		/// <summary>
		/// Row index in translationDoc in translation mode, or the entry row in translation memory
		/// mode; -1 means nothing is loaded, and the active segment properties then return null.
		/// </summary>
		protected int editedSegmentIndex = -1;
		/// <summary>
		/// Copies of the segments as first shown for the current check info, with their Ids kept,
		/// which OnUndo puts back.
		/// </summary>
		protected Segment undoSourceSegment;
		protected Segment undoTargetSegment;

		// The corrections offered for the edited segments (the older Segment.autoCorrection/similarTranslations): the
		// selected check info's correction applied to the segment of its side; no part gives similar translations now.
		protected Segment sourceAutoCorrection;
		protected Segment targetAutoCorrection;
		/// <summary>
		/// OnAutocorrect's index arithmetic assumes these lists follow the placeholder entry and
		/// the optional auto correction entry in the combos.
		/// </summary>
		protected List<Segment> sourceSimilarTranslations;
		protected List<Segment> targetSimilarTranslations;

		protected HorizontalLine horizontalLine1;
		protected TextBox tbCode;
		protected Label lblCode;
		protected Label lblShortDescription;
		protected TextBox tbShortDescription;
		protected Label lblDocument;
		protected TextBox tbDocument;
		protected Label lblRow;
		protected TextBox tbRow;
		protected Label lblDetailedDescription;
		protected TextBox tbLongDescription;
		protected ErrorsWarningsListControl listControl;
		protected SegmentPairRow segmentPairRow;
		protected System.Windows.Forms.GroupBox groupBox1;
		protected System.Windows.Forms.Button btnTMCommit;
		protected System.Windows.Forms.Button btnRefresh;
		protected System.Windows.Forms.Button btnUndo;
		protected System.Windows.Forms.Button btnAutoCorrect;
		protected System.Windows.Forms.Button btnResolve;
		protected System.Windows.Forms.ComboBox autoSourceCorrections;
		protected System.Windows.Forms.ComboBox autoTargetCorrections;
		protected System.Windows.Forms.Label lblAutoCorrection;
		protected ContextMenu contextMenu;
		protected MenuItem m_GoToRow;
		protected MenuItem m_Copy;
		protected MenuItem m_Cut;
		protected MenuItem m_Paste;		
		protected MenuItem menuItem1;
		protected System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Designer hosting stops after InitializeComponent, so command registration and
		/// localisation run only at run time.
		/// </summary>
		public ResolveErrorWarningControl() : base()
		{
			InitializeComponent();

			if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
				return;

			// Registration must come before InitCommandTable, which fills the command binding
			// table this control exposes.
			CommandManager.Instance.CurrentWindowCommandManager.AddCommands(this); // (the older CommandManager.AddCommands: the current window's command manager, as SegmentInfoListingControlEx registers)

			InitCommandTable();

			// Runs last because it sets the texts of the controls InitializeComponent has just
			// created.
			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
		}

		/// <summary>
		/// Builds the layout and wires every event handler. segmentPairRow starts disabled and
		/// hidden, and the auto correct, commit, undo and resolve buttons start disabled until a
		/// check info is selected.
		/// </summary>
		protected void InitializeComponent()
		{
			this.listControl = new RentaZo.Controls.ErrorsWarningsListControl();
			this.horizontalLine1 = new HorizontalLine();
			this.tbCode = new System.Windows.Forms.TextBox();
			this.lblCode = new System.Windows.Forms.Label();
			this.lblShortDescription = new System.Windows.Forms.Label();
			this.tbShortDescription = new System.Windows.Forms.TextBox();
			this.lblDocument = new System.Windows.Forms.Label();
			this.tbDocument = new System.Windows.Forms.TextBox();
			this.lblRow = new System.Windows.Forms.Label();
			this.tbRow = new System.Windows.Forms.TextBox();
			this.lblDetailedDescription = new System.Windows.Forms.Label();
			this.tbLongDescription = new System.Windows.Forms.TextBox();
			this.segmentPairRow = new RentaZo.Controls.SegmentPairRow();
			this.btnAutoCorrect = new System.Windows.Forms.Button();
			this.btnTMCommit = new System.Windows.Forms.Button();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.btnUndo = new System.Windows.Forms.Button();
			this.btnResolve = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.autoSourceCorrections = new System.Windows.Forms.ComboBox();
			this.autoTargetCorrections = new System.Windows.Forms.ComboBox();
			this.lblAutoCorrection = new System.Windows.Forms.Label();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.m_GoToRow = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.m_Copy = new System.Windows.Forms.MenuItem();
			this.m_Cut = new System.Windows.Forms.MenuItem();
			this.m_Paste = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listControl
			// 
			this.listControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.listControl.DataSource = null;
			this.listControl.Location = new System.Drawing.Point(12, 280);
			this.listControl.Mode = RentaZo.Controls.ErrorsWarningsListControl.ErrorsWarningListMode.ResolveErrorsWarnings; // the older FilterExtended: the list's resolve mode
			this.listControl.Name = "listControl";
			this.listControl.Size = new System.Drawing.Size(738, 200);
			this.listControl.TabIndex = 0;
			this.listControl.SelectedSegmentInfoChanged += new RentaZo.Controls.ResolveErrorsWarnigsList_SelectedChangedEventHandler(this.OnSegmentInfoSelected);
			this.listControl.SegmentInfoIgnored += new RentaZo.Controls.ResolveErrorsWarnigsList_IgnoredOneSegmentInfo(this.OnIgnoreSegmentInfo);
			this.listControl.SegmentInfoDoubleClicked += new RentaZo.Controls.ResolveErrorsWarnigsList_DblClickEventHandler(this.OnSegmentInfoDoubleClicked);
			// 
			// horizontalLine1
			// 
			this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLine1.Location = new System.Drawing.Point(12, 270);
			this.horizontalLine1.Name = "horizontalLine1";
			this.horizontalLine1.Size = new System.Drawing.Size(736, 5);
			this.horizontalLine1.TabIndex = 1;
			// 
			// tbCode
			// 
			this.tbCode.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.tbCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbCode.Location = new System.Drawing.Point(80, 20);
			this.tbCode.Name = "tbCode";
			this.tbCode.ReadOnly = true;
			this.tbCode.Size = new System.Drawing.Size(152, 20);
			this.tbCode.TabIndex = 12;
			// 
			// lblCode
			// 
			this.lblCode.Location = new System.Drawing.Point(8, 20);
			this.lblCode.Name = "lblCode";
			this.lblCode.Size = new System.Drawing.Size(72, 20);
			this.lblCode.TabIndex = 13;
			this.lblCode.Text = "Code";
			this.lblCode.Click += new System.EventHandler(this.lblCode_Click);
			// 
			// lblShortDescription
			// 
			this.lblShortDescription.Location = new System.Drawing.Point(248, 20);
			this.lblShortDescription.Name = "lblShortDescription";
			this.lblShortDescription.Size = new System.Drawing.Size(116, 20);
			this.lblShortDescription.TabIndex = 15;
			this.lblShortDescription.Text = "Short description";
			// 
			// tbShortDescription
			// 
			this.tbShortDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbShortDescription.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.tbShortDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbShortDescription.Location = new System.Drawing.Point(364, 20);
			this.tbShortDescription.Name = "tbShortDescription";
			this.tbShortDescription.ReadOnly = true;
			this.tbShortDescription.Size = new System.Drawing.Size(247, 20);
			this.tbShortDescription.TabIndex = 14;
			// 
			// lblDocument
			// 
			this.lblDocument.Location = new System.Drawing.Point(8, 44);
			this.lblDocument.Name = "lblDocument";
			this.lblDocument.Size = new System.Drawing.Size(72, 20);
			this.lblDocument.TabIndex = 17;
			this.lblDocument.Text = "Document";
			// 
			// tbDocument
			// 
			this.tbDocument.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.tbDocument.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbDocument.Location = new System.Drawing.Point(80, 44);
			this.tbDocument.Name = "tbDocument";
			this.tbDocument.ReadOnly = true;
			this.tbDocument.Size = new System.Drawing.Size(152, 20);
			this.tbDocument.TabIndex = 16;
			// 
			// lblRow
			// 
			this.lblRow.Location = new System.Drawing.Point(248, 43);
			this.lblRow.Name = "lblRow";
			this.lblRow.Size = new System.Drawing.Size(116, 20);
			this.lblRow.TabIndex = 19;
			this.lblRow.Text = "Row";
			// 
			// tbRow
			// 
			this.tbRow.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.tbRow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbRow.Location = new System.Drawing.Point(364, 44);
			this.tbRow.Name = "tbRow";
			this.tbRow.ReadOnly = true;
			this.tbRow.Size = new System.Drawing.Size(88, 20);
			this.tbRow.TabIndex = 18;
			// 
			// lblDetailedDescription
			// 
			this.lblDetailedDescription.Location = new System.Drawing.Point(8, 69);
			this.lblDetailedDescription.Name = "lblDetailedDescription";
			this.lblDetailedDescription.Size = new System.Drawing.Size(136, 40);
			this.lblDetailedDescription.TabIndex = 21;
			this.lblDetailedDescription.Text = "Detailed description";
			// 
			// tbLongDescription
			// 
			this.tbLongDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbLongDescription.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.tbLongDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tbLongDescription.Location = new System.Drawing.Point(144, 68);
			this.tbLongDescription.Multiline = true;
			this.tbLongDescription.Name = "tbLongDescription";
			this.tbLongDescription.ReadOnly = true;
			this.tbLongDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbLongDescription.Size = new System.Drawing.Size(308, 40);
			this.tbLongDescription.TabIndex = 20;
			// 
			// segmentPairRow
			// 
			this.segmentPairRow.AllowExternalControlOfMaxHeight = false;
			this.segmentPairRow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.segmentPairRow.BackColor = System.Drawing.Color.Silver;
			this.segmentPairRow.BlockSegmentConfirmation = true;
			this.segmentPairRow.BlockTextChanged = false;
			this.segmentPairRow.ConsiderMaxHeight = true;
			this.segmentPairRow.Enabled = false;
			this.segmentPairRow.InTransDoc = false;
			this.segmentPairRow.IsReadonly = false;
			this.segmentPairRow.IsSourceReadonly = false;
			this.segmentPairRow.Location = new System.Drawing.Point(0, 0);
			this.segmentPairRow.MaxHeight = 100;
			this.segmentPairRow.Name = "segmentPairRow";
			this.segmentPairRow.RowNumber = 0;
			this.segmentPairRow.ShowStatus = true;
			this.segmentPairRow.Size = new System.Drawing.Size(734, 42);
			this.segmentPairRow.SourceAlwaysEditable = false;
			this.segmentPairRow.SourceIndex = -1;
			this.segmentPairRow.SourceSegment = null;
			this.segmentPairRow.Status = null;
			this.segmentPairRow.TabIndex = 0;
			this.segmentPairRow.TargetSegment = null;
			this.segmentPairRow.TextChanged = false;
			this.segmentPairRow.Visible = false;
			this.segmentPairRow.XmlITags = null;
			this.segmentPairRow.Row_ErrorWarningChanged += new RentaZo.Controls.Row_ErrorWarningChangedEventHandler(this.segmentPairRow_Row_ErrorWarningChanged);
			this.segmentPairRow.Row_SegmentChanged += new RentaZo.Controls.Row_SegmentChangedEventHandler(this.segmentPairRow_Row_SegmentChanged);
			this.segmentPairRow.Resize += new System.EventHandler(this.segmentPairRow_Resize);
			this.segmentPairRow.Row_TextboxAction += new RentaZo.Controls.Row_TextboxActionEventHandler(this.segmentPairRow_Row_TextboxAction);
			this.segmentPairRow.Row_IndexLabelDblClicked += new System.EventHandler(this.segmentPairRow_Row_IndexLabelDblClicked);
			this.segmentPairRow.Row_TextChanged += new RentaZo.Controls.Row_TextChangedEventHandler(this.segmentPairRow_Row_TextChanged);
			// 
			// btnAutoCorrect
			// 
			this.btnAutoCorrect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAutoCorrect.Enabled = false;
			this.btnAutoCorrect.Location = new System.Drawing.Point(468, 112);
			this.btnAutoCorrect.Name = "btnAutoCorrect";
			this.btnAutoCorrect.Size = new System.Drawing.Size(144, 22);
			this.btnAutoCorrect.TabIndex = 13;
			this.btnAutoCorrect.Text = "Auto correct";
			this.btnAutoCorrect.UseVisualStyleBackColor = true;
			this.btnAutoCorrect.Click += new System.EventHandler(this.OnAutocorrect);
			// 
			// btnTMCommit
			// 
			this.btnTMCommit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTMCommit.Enabled = false;
			this.btnTMCommit.Location = new System.Drawing.Point(636, 130);
			this.btnTMCommit.Name = "btnTMCommit";
			this.btnTMCommit.Size = new System.Drawing.Size(114, 22);
			this.btnTMCommit.TabIndex = 15;
			this.btnTMCommit.Text = "Commit changes";
			this.btnTMCommit.UseVisualStyleBackColor = true;
			this.btnTMCommit.Click += new System.EventHandler(this.OnCommit);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRefresh.Location = new System.Drawing.Point(636, 16);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(114, 22);
			this.btnRefresh.TabIndex = 16;
			this.btnRefresh.Text = "Refresh data";
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnUndo
			// 
			this.btnUndo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUndo.Enabled = false;
			this.btnUndo.Location = new System.Drawing.Point(468, 84);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(144, 22);
			this.btnUndo.TabIndex = 14;
			this.btnUndo.Text = "Revert to original";
			this.btnUndo.UseVisualStyleBackColor = true;
			this.btnUndo.Click += new System.EventHandler(this.OnUndo);
			// 
			// btnResolve
			// 
			this.btnResolve.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnResolve.Enabled = false;
			this.btnResolve.Location = new System.Drawing.Point(468, 56);
			this.btnResolve.Name = "btnResolve";
			this.btnResolve.Size = new System.Drawing.Size(144, 22);
			this.btnResolve.TabIndex = 22;
			this.btnResolve.Text = "Set resolved";
			this.btnResolve.UseVisualStyleBackColor = true;
			this.btnResolve.Click += new System.EventHandler(this.OnResolve);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.lblDetailedDescription);
			this.groupBox1.Controls.Add(this.btnUndo);
			this.groupBox1.Controls.Add(this.tbLongDescription);
			this.groupBox1.Controls.Add(this.btnAutoCorrect);
			this.groupBox1.Controls.Add(this.btnResolve);
			this.groupBox1.Controls.Add(this.lblRow);
			this.groupBox1.Controls.Add(this.tbRow);
			this.groupBox1.Controls.Add(this.lblDocument);
			this.groupBox1.Controls.Add(this.tbDocument);
			this.groupBox1.Controls.Add(this.lblShortDescription);
			this.groupBox1.Controls.Add(this.tbShortDescription);
			this.groupBox1.Controls.Add(this.lblCode);
			this.groupBox1.Controls.Add(this.tbCode);
			this.groupBox1.Controls.Add(this.autoSourceCorrections);
			this.groupBox1.Controls.Add(this.autoTargetCorrections);
			this.groupBox1.Controls.Add(this.lblAutoCorrection);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(618, 140);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Information";
			// 
			// autoSourceCorrections
			// 
			this.autoSourceCorrections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.autoSourceCorrections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.autoSourceCorrections.FormattingEnabled = true;
			this.autoSourceCorrections.Location = new System.Drawing.Point(144, 112);
			this.autoSourceCorrections.Name = "autoSourceCorrections";
			this.autoSourceCorrections.Size = new System.Drawing.Size(157, 21);
			this.autoSourceCorrections.TabIndex = 23;
			this.autoSourceCorrections.SelectedIndexChanged += new System.EventHandler(this.autoSourceCorrections_SelectedIndexChanged);
			// 
			// autoTargetCorrections
			// 
			this.autoTargetCorrections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.autoTargetCorrections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.autoTargetCorrections.FormattingEnabled = true;
			this.autoTargetCorrections.Location = new System.Drawing.Point(304, 113);
			this.autoTargetCorrections.Name = "autoTargetCorrections";
			this.autoTargetCorrections.Size = new System.Drawing.Size(148, 21);
			this.autoTargetCorrections.TabIndex = 24;
			this.autoTargetCorrections.SelectedIndexChanged += new System.EventHandler(this.autoTargetCorrections_SelectedIndexChanged);
			// 
			// lblAutoCorrection
			// 
			this.lblAutoCorrection.Location = new System.Drawing.Point(8, 113);
			this.lblAutoCorrection.Name = "lblAutoCorrection";
			this.lblAutoCorrection.Size = new System.Drawing.Size(136, 20);
			this.lblAutoCorrection.TabIndex = 25;
			this.lblAutoCorrection.Text = "Auto correction";
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.m_GoToRow,
																						this.menuItem1,
																						this.m_Copy,
																						this.m_Cut,
																						this.m_Paste});
			// 
			// m_GoToRow
			// 
			this.m_GoToRow.Index = 0;
			this.m_GoToRow.Text = "Jump to this row";
			this.m_GoToRow.Click += new System.EventHandler(this.m_GoToRow_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// m_Copy
			// 
			this.m_Copy.Index = 2;
			this.m_Copy.Text = "Copy\tCtrl+C";
			// 
			// m_Cut
			// 
			this.m_Cut.Index = 3;
			this.m_Cut.Text = "Cut\tCtrl+X";
			// 
			// m_Paste
			// 
			this.m_Paste.Index = 4;
			this.m_Paste.Text = "Paste\tCtrl+V";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this.segmentPairRow);
			this.panel1.Location = new System.Drawing.Point(12, 156);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(738, 109);
			this.panel1.TabIndex = 13;
			// 
			// ResolveErrorWarningControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.horizontalLine1);
			this.Controls.Add(this.listControl);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnTMCommit);
			this.Controls.Add(this.btnRefresh);
			this.Name = "ResolveErrorWarningControl";
			this.Size = new System.Drawing.Size(762, 513);
			this.Resize += new System.EventHandler(this.ResolveErrorWarningControl_Resize);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The row's error state changed, so the list row recorded at selection is redrawn.
		/// </summary>
		protected void segmentPairRow_Row_ErrorWarningChanged(object sender, EventArgs e)
		{
			listControl.UpdateGridAtRow(selectedRowOfListControl);
		}

		protected void segmentPairRow_Resize(object sender, EventArgs e)
		{
			UpdateLayout();		
		}

		private void ResolveErrorWarningControl_Resize(object sender, EventArgs e)
		{
			UpdateLayout();		
		}

		/// <summary>
		/// A text box action counts as an edit: command states are refreshed, and in translation
		/// memory mode the pending-commit flag is raised so closing the tab asks to commit.
		/// </summary>
		protected void segmentPairRow_Row_TextboxAction(object sender, EventArgs e)
		{
			UpdateCommandUI();
			if( this.Document.IsTMResolve )
			{
				Document.NeedToCommitTM = true;
			}
		}

		private void segmentPairRow_Row_IndexLabelDblClicked(object sender, EventArgs e)
		{
			OnGoToRow( listControl.SelectedSegmentInfo );
		}

		private void m_GoToRow_Click(object sender, EventArgs e)
		{
			OnGoToRow( listControl.SelectedSegmentInfo );
		}

		/// <summary>
		/// Raised by the document when its check data changes; the list and fields are rebuilt from
		/// scratch.
		/// </summary>
		protected void ResolveErrorWarningControl_ResolveDocument_DataChanged(object sender, EventArgs e)
		{
			UpdateData();
		}

		#region -=== Document ===-
		public ResolveErrorWarningDocument Document
		{
			get { return (ResolveErrorWarningDocument)document; }
		}
		#endregion

		#region CommandHandling
		/// <summary>
		/// Binds the standard editing, tag and formatting commands to their default handlers, plus
		/// a custom EditSource binding that runs OnEditSource.
		/// </summary>
		protected override void InitCommandTable()
		{
			// Command handling
			addCutCopyPasteDefaultCommandBindings();
			addFormatDefaultCommandBindings();
			addCommandBindingWithDefaultHandler(AppCommands.InsertSymbol);
			addCommandBindingWithDefaultHandler(AppCommands.ToggleCase);
			addCommandBindingWithDefaultHandler(AppCommands.Undo);
			addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence); // (the older InsertNextFormatTag: the current command copying the source's next tags, format and inline alike)
			addCommandBindingWithDefaultHandler(AppCommands.InsertAllTag);
			addCommandBindingWithDefaultHandler(AppCommands.RemoveAllTags);
			addCommandBindingWithDefaultHandler(AppCommands.InsertNewInlineTag);
			addCommandBindingWithDefaultHandler(AppCommands.ShortInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.MediumInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.FilteredInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.LongInlineTags);
			addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence); // (the older CopyNextInlineTag: the same current command)
			addCommandBindingWithDefaultHandler(AppCommands.CopyNextTagSequence);
			addCommandBindingWithDefaultHandler(AppCommands.EditInlineTag);
									
			// The handler returns true to report that it ran, even when OnEditSource returns
			// without doing anything.
			CommandBinding.CommandHandler editSourceTarget = new CommandBinding.CommandHandler(() => { OnEditSource(); return true; }); // the current command handler reports whether it ran			
			commandBindingTable["EditSource"] = new CommandBinding("EditSource", editSourceTarget);
		}
		#endregion

		/// <summary>
		/// Subscribes before the first UpdateData so later document changes also refresh the view.
		/// </summary>
		protected override void OnDocumentAttached()
		{	
			Document.ResolveDocument_DataChanged += new ResolveErrorWarningDocument_DataChanged(ResolveErrorWarningControl_ResolveDocument_DataChanged);
			UpdateData();
		}

		/// <summary>
		/// In translation memory mode with uncommitted edits the user is asked whether to commit;
		/// answering No discards nothing here but skips the commit. A failed commit shows an error,
		/// and the close goes on in every case.
		/// </summary>
		protected override bool OnClose(bool closeApp)
		{
			if( this.Document.IsTMResolve && Document.NeedToCommitTM )
			{
				string s = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "TMDirectEdit.CommitChanges" );
				if( MessageBox.Show( s, Document.DisplayName, MessageBoxButtons.YesNo, 
					MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes)
				{
					// Commit the changes
					if( !this.Document.CommitTMChanges() )
					{
						MessageBox.Show( this.Document.Name,
							RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.ErrorSave" ),
							MessageBoxButtons.OK, MessageBoxIcon.Error );
					}
				}
			}
			
			return base.OnClose (closeApp);
		}

		protected bool disposed = false;
		/// <summary>
		/// The disposed flag keeps the cleanup to a single run. When a translation memory
		/// direct-edit handler exists, it is uninitialised and the shared error, warning and
		/// history collections are emptied so no stale results remain on the service singleton.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposed)
				return;
			disposed = true;

			base.Dispose (disposing);			
			if ( Document.tmDirectEditHandler != null )
			{
				// Clear the event handler list of tmDirectEditHandler
				TMDirectEditHelper.UnInitTMDirectEditHandler( Document.tmInfo, Document.tmDirectEditHandler );

				// Clear the errors and warnings
				if( SegmentInfoProviderService.Instance.TMErrors != null )
					SegmentInfoProviderService.Instance.TMErrors.Clear();
				if( SegmentInfoProviderService.Instance.TMWarnings != null )
					SegmentInfoProviderService.Instance.TMWarnings.Clear();
				if( Document.TMHistory != null ) // (the TM history is the document's)
					Document.TMHistory.Clear();
			}
		}

		#region -=== IEditableContainer implementation ===-
		/// <summary>
		/// On tab activation the grid is rebuilt (translation mode only) and the row is reloaded
		/// from the document through the active segment properties, so it shows the segments as
		/// they are stored now.
		/// </summary>
		public override void TabPageChanged()
		{
			if( Document != null && !Document.IsTMResolve ) listControl.UpdateGrid();
			segmentPairRow.SourceSegment = this.activeSourceSegment;
			segmentPairRow.TargetSegment = this.activeTargetSegment;
			segmentPairRow.XmlITags = this.SupportedInlineTags;
			segmentPairRow.UpdateActiveGUIRow();
		}

		/// <summary>
		/// Reads and writes the loaded row's source through translationDoc, converting between the
		/// row control's segment type and the document's; the getter returns null when no row is
		/// loaded.
		/// </summary>
		public RentaZo.Common.Segment activeSourceSegment
		{
			get
			{
				if (translationDoc == null || editedSegmentIndex == -1)
					return null;

				return GridSegmentConverter.ToGridSegment( translationDoc.Accessor[editedSegmentIndex].Source ); // (the older Source indexer: the row's source as the grid's segment)
			}
			set 
			{
				// The write goes through setRowSource, which skips unchanged values and records a
				// single undo step.
				this.setRowSource( value );
			}
		}

		public RentaZo.Common.Segment activeTargetSegment
		{
			get
			{
				if (translationDoc == null || editedSegmentIndex == -1)
					return null;

				return GridSegmentConverter.ToGridSegment( translationDoc.Accessor[editedSegmentIndex].Target );
			}
			set 
			{		
				// Converts the control's segment with the row's current target passed to the
				// converter, then stores it with SetTarget; unlike the source, no undo bracket is
				// opened here.
				translationDoc.Accessor.SetTarget( editedSegmentIndex, GridSegmentConverter.ToCoreSegment( value, translationDoc.Accessor[editedSegmentIndex].Target ) );
			}
		}
		#endregion

		#region -=== Command implementation ===-
		/// <summary>
		/// Source editing needs a focused text box and is not offered for translation memory
		/// entries.
		/// </summary>
		protected void OnEditSource()
		{
			if( segmentPairRow.ActiveTextBox == null )
				return;

			if( !Document.IsTMResolve )
				segmentPairRow.OnEditSource();
		}
		#endregion

		#region -=== Event handling ===-
		#region Event handling - INFORMATION
		/// <summary>
		/// A double click jumps to the row of the check info at that list index.
		/// </summary>
		protected void OnSegmentInfoDoubleClicked(object sender, int rowIndex)
		{
			OnGoToRow( listControl.GetRowByIndex(rowIndex) );			
		}

		/// <summary>
		/// Opens the document of the check info and moves its editor to the checked row. The list
		/// is disabled with a wait cursor during the lookup and restored on each exit path. Nothing
		/// happens in translation memory mode.
		/// </summary>
		protected void OnGoToRow( SegmentCheckInfo i )
		{
			// (the list hands on the current check info; its document and row are those of the document's display info for it)
			SegmentCheckDisplayInfo shown = this.displayInfoOf( i );
			if( Document.IsTMResolve )
				return;

			// Go to this segment
			listControl.Enabled = false;
			listControl.Cursor = Cursors.WaitCursor;
			TranslationDocument td = RentaZoApp.Instance.CurrentProject.GetDocumentOrViewById( shown.DocumentId, true, true );
			if( td == null )
			{
				listControl.Cursor = Cursors.Default;
				listControl.Enabled = true;
				return;
			}

			// The segment id is mapped to a row index; -1 means the row no longer exists in the
			// document.
			int index = td.GetSegmentIndexBySegmentId( shown.RowId );
			if( index == -1 )
			{
				listControl.Cursor = Cursors.Default;
				listControl.Enabled = true;
				return;
			}

			// scroll to the segment
			// (the older position's row/where/charPos and TranslationControl.Position are the current Row/Side/CharPos and EditPosition)
			DocumentEditPosition position = new DocumentEditPosition();
			position.Row = index;
			position.Side = DocumentEditPosition.TargetSide;
			int charPos = 0;
			// The caret goes to the start of the problem range only for target-side checks with a
			// non-empty range; source-side checks and empty ranges leave it at 0.
			if( i.Length > 0 && !i.IsSourceSideRelated )
			{
				// find the error position in the target
				// (the older CustomInfo held the problem's text to look up; the current check info holds its range)
				charPos = i.StartPosition.Value;
			}

			// A start of -1 is clamped to 0 so the caret position is never negative.
			if( charPos == -1 ) charPos = 0;
			position.CharPos = new RentaZo.CoreStructures.CharIndex(charPos);

			((TranslationControl)td.DocumentControl).EditPosition = position;

			listControl.Cursor = Cursors.Default;
			listControl.Enabled = true;
		}

		/// <summary>
		/// Loads the selected check info into the detail fields and the row editor. Everything is
		/// first reset to an empty state with a "not found" description, so any early return leaves
		/// a blank but consistent view. Then the translation row or the translation memory entry is
		/// looked up, the undo snapshot is taken, and the correction combos are refilled.
		/// </summary>
		protected virtual void OnSegmentInfoSelected(object sender, SegmentCheckInfo i)
		{
			SegmentCheckDisplayInfo shown = this.displayInfoOf( i );
			// Update information
			tbCode.Text = "";
			tbDocument.Text = "";
			tbShortDescription.Text = "";
			tbRow.Text = "";
			tbLongDescription.Text = RentaZoResourceManager.Instance.GetString(
				Assembly.GetExecutingAssembly(), "ResolveErrorsWarnings.SelectedErrorNotFound");

			// Update the SegmentPairRow control
			segmentPairRow.Enabled = false;
			segmentPairRow.Visible = false;
			translationDoc = null;			
			undoSourceSegment = null;
			undoTargetSegment = null;
			this.setAutoCorrections( null, null, null );
			editedSegmentIndex = -1;
			autoSourceCorrections.Enabled  = false;
			autoTargetCorrections.Enabled  = false;
			btnUndo.Enabled				   = false;
			btnResolve.Enabled			   = true;

			// The row's block flags stay raised while its segments are replaced and are lowered
			// near the end of the method, after the row has been redrawn.
			segmentPairRow.BlockTextChanged = true;
			segmentPairRow.BlockEvents = true;
			segmentPairRow.BlockLayout = true;
			segmentPairRow.SourceSegment = null;
			segmentPairRow.TargetSegment = null;
			segmentPairRow.Status = null;
			segmentPairRow.RowNumber = 0;

			// field the selected row in the listcontrol
			selectedRowOfListControl = listControl.SelectedRowIndex;

			if( i != null && Document != null)
			{
				if( !Document.IsTMResolve )
				{
					if( needToCloseTrDoc )
					{
						RentaZoApp.Instance.CurrentProject.CloseDocument( translationDoc );
					}
					translationDoc = RentaZoApp.Instance.CurrentProject.GetDocumentOrViewById( shown.DocumentId, false, false );
					if( translationDoc == null )
						return;
					// Remembers whether the document was opened only for this lookup, which
					// decides whether it is closed on the next selection.
					needToCloseTrDoc = (translationDoc.DocumentControl == null);

					Segment sourceSegment = null;
					Segment targetSegment = null;
					TranslationSegmentStatus status = null; // (the current rows keep no 105 status: the row shows none)
					// (the older GetSegmentPairBySegmentId: the current row of the segment id, its segments as the grid's)
					int index;
					// index receives the row's position in the document; trRow is null when the
					// segment id is not found.
					RentaZo.CoreStructures.TranslationRow trRow = translationDoc.GetRowBySegmentId( shown.RowId, out index );
					if( trRow != null )
					{
						sourceSegment = GridSegmentConverter.ToGridSegment( trRow.Source );
						targetSegment = GridSegmentConverter.ToGridSegment( trRow.Target );
						this.setAutoCorrections( i, trRow.Source, trRow.Target );
					}
					// The fields are filled only when the row and both its segments exist;
					// otherwise the reset state stays.
					if( index > -1 && sourceSegment!=null && targetSegment!=null )
					{
						// Save the editedSegmentIndex
						editedSegmentIndex = index;

						// Show the information of the selected segment
						tbCode.Text = i.GeneratorAndCode;
						tbDocument.Text	= shown.DocumentName;
						tbShortDescription.Text = LocalizationHelper.GetLocalizedShortText( i );
						tbLongDescription.Text = LocalizationHelper.GetLocalizedLongText( i );
						// The row is shown 1-based, so document index 4 displays as "5".
						tbRow.Text = (index + 1).ToString();

						// Fill the segment pair
						segmentPairRow.SourceSegment = sourceSegment;
						segmentPairRow.TargetSegment = targetSegment;
						segmentPairRow.Status = status;
						segmentPairRow.XmlITags = this.SupportedInlineTags;

						// Select the row index
						segmentPairRow.RowNumber = index + 1;                        
					}
				}
				else
				{
					// Get the index of the segmentpair in the tmEntries list
					byte[] ba = shown.RowId.ToByteArray();
					int row = Convert.ToInt32( ba[1] )*256 + Convert.ToInt32( ba[0] );

					TMEntry entry = Document.GetTMEntry( row )?.Entry; // (the document hands on the edited entry)

					if( entry != null )
					{
						// Save the editedSegmentIndex
						editedSegmentIndex = row;

						// Show the information of the selected segment
						tbCode.Text = i.GeneratorAndCode;
						tbDocument.Text	= shown.DocumentName;
						tbShortDescription.Text = LocalizationHelper.GetLocalizedShortText( i );
						tbLongDescription.Text = LocalizationHelper.GetLocalizedLongText( i );						
						// Unlike translation mode, the text box shows the raw row number while
						// RowNumber below shows row + 1.
						tbRow.Text = row.ToString();

						// Fill the segment pair
						segmentPairRow.SourceSegment = GridSegmentConverter.ToGridSegment( entry.SourceSegment );
						segmentPairRow.TargetSegment = GridSegmentConverter.ToGridSegment( entry.TargetSegment );							
						this.setAutoCorrections( i, entry.SourceSegment, entry.TargetSegment );
						// Translation memory entries get no inline tag definitions.
						segmentPairRow.XmlITags = null;

						// Select the row index
						segmentPairRow.RowNumber = row +1;
					}
				}	
				// Make a backup of the initial segments
				if( segmentPairRow.SourceSegment != null && segmentPairRow.TargetSegment != null )
				{
					undoSourceSegment = segmentPairRow.SourceSegment.Clone();
					undoSourceSegment.Id = segmentPairRow.SourceSegment.Id;
					undoTargetSegment = segmentPairRow.TargetSegment.Clone();
					undoTargetSegment.Id = segmentPairRow.TargetSegment.Id;
				}
			}
						
			// The row is shown and enabled even when nothing was loaded, in which case it is
			// empty.
			segmentPairRow.Enabled = true;
			segmentPairRow.Visible = true;
			segmentPairRow.BlockEvents = false;
			segmentPairRow.BlockLayout = true;
			segmentPairRow.UpdateActiveGUIRow();
			segmentPairRow.Invalidate();
			segmentPairRow.Update();
			segmentPairRow.BlockTextChanged = false;

			// Update the combobox for autocorrecting
			string noAutoCorrectionAvailable = RentaZoResourceManager.Instance.GetString( 
				Assembly.GetExecutingAssembly(), "ResolveErrorsWarnings.NoCorrectionOfSegment");
			// Each combo gets entries only when its side has a correction. Index 0 is always the
			// "no correction" placeholder, index 1 is the auto correction when there is one, and
			// any similar translations follow. OnAutocorrect relies on this order.
			autoSourceCorrections.Items.Clear();
			if( segmentPairRow.SourceSegment != null )
			{
				if( (this.sourceAutoCorrection != null ) || 
					( this.sourceSimilarTranslations != null && this.sourceSimilarTranslations.Count > 0 ) )
				{
					autoSourceCorrections.Enabled = true;
					autoSourceCorrections.Items.Add( noAutoCorrectionAvailable );
					if( this.sourceAutoCorrection != null )
					{
						autoSourceCorrections.Items.Add( this.sourceAutoCorrection.Text );
					}
					if( this.sourceSimilarTranslations != null )
					{
						foreach( Segment s in this.sourceSimilarTranslations )
						{
							autoSourceCorrections.Items.Add( s.Text );
						}
					}
				}

			}
			autoTargetCorrections.Items.Clear();
			if( segmentPairRow.TargetSegment != null )
			{
				if( (this.targetAutoCorrection != null ) || 
					( this.targetSimilarTranslations != null && this.targetSimilarTranslations.Count > 0 ) )
				{
					autoTargetCorrections.Enabled = true;
					autoTargetCorrections.Items.Add( noAutoCorrectionAvailable );
					if( this.targetAutoCorrection != null )
					{
						autoTargetCorrections.Items.Add( this.targetAutoCorrection.Text );
					}
					if( this.targetSimilarTranslations != null )
					{
						foreach( Segment s in this.targetSimilarTranslations )
						{
							autoTargetCorrections.Items.Add( s.Text );
						}
					}
				}
			}

			// Runs last so the buttons reflect the row, the list resolve state and the freshly
			// cleared combo selections.
			UpdateButtonStates();
		}
		#endregion

		#region Event handling - SEGMENTPAIRROW
		/// <summary>
		/// Common save path for typed edits, reverts and auto corrections. It marks the list row
		/// resolved, then either writes the row to the translation document or builds a modified
		/// copy of the translation memory entry.
		/// </summary>
		protected void segmentPairRow_Row_SegmentChanged(object sender, Segment source, Segment target, TranslationSegmentStatus status)
		{
			// set the status of the row dirty
			if( status != null )
				status.dirty = true;

			// update the resolvedStatus of the row
			listControl.SetStatusResolved( selectedRowOfListControl );

			if( !Document.IsTMResolve )
			{
				// Save the segment to the translation document
				SaveSegmentPairToTranslationDoc( source, target, status );
			}
			else
			{
				Document.NeedToCommitTM = true;
				// Fetched by editedSegmentIndex, so this relies on an entry having been loaded for
				// the current selection.
				TMEntry entryOld = Document.GetTMEntry( editedSegmentIndex ).Entry;
				// The new entry keeps all metadata of the old one except the timestamp, which
				// becomes the current time. entryOld is assumed to be non-null at this point.
				// (the older 10-argument TMEntry: a clone of the entry with the row's segments, tags the entry held kept)
				TMEntry entryNew = entryOld.Clone();
				entryNew.SourceSegment = GridSegmentConverter.ToCoreSegment( source, entryOld.SourceSegment );
				entryNew.TargetSegment = GridSegmentConverter.ToCoreSegment( target, entryOld.TargetSegment );
				// The copy keeps the entry's data apart from its segments and its Modified time,
				// which becomes the current local time.
				entryNew.Modified = DateTime.Now;

				// The change is only queued in the document; it reaches the translation memory
				// when CommitTMChanges runs.
				this.Document.TMEntryModified( entryNew, this.editedSegmentIndex );
			}

			UpdateButtonStates();
		}

		/// <summary>
		/// Any typing makes a revert possible, and in translation memory mode also a commit.
		/// </summary>
		protected void segmentPairRow_Row_TextChanged(object sender, EventArgs e)
		{
			btnUndo.Enabled = true;
			if( Document.IsTMResolve )
			{
				btnTMCommit.Enabled = true;
			}
		}

		/// <summary>
		/// The property setters write source and target into translationDoc at editedSegmentIndex,
		/// and the project then saves the whole document. The status argument is not stored.
		/// </summary>
		protected void SaveSegmentPairToTranslationDoc(Segment source, Segment target, TranslationSegmentStatus status)
		{
			// save the segmentpair
			// (the older Source/Target indexers and TranslationStatusCollection: the current row takes the segments; its
			// state is kept by the document, the row's 105 status is not stored)
			this.activeSourceSegment = source;
			this.activeTargetSegment = target;

			RentaZoApp.Instance.CurrentProject.SaveDocument( translationDoc );
		}

		#endregion

		#region Event handling - BUTTONS
		/// <summary>
		/// A list row whose ignored flag is set counts as resolved; un-ignoring leaves the resolve
		/// state as it is.
		/// </summary>
		protected void OnIgnoreSegmentInfo(object sender, int rowIndex)
		{
			SegmentCheckInfo s = listControl.GetRowByIndex( rowIndex );
			if( listControl.DataSource[rowIndex].Ignored ) // (the older SegmentInfo.Ignore: the list row's ignored flag)
			{
				listControl.SetStatusResolved( rowIndex );
			}

			UpdateButtonStates();
		}

		/// <summary>
		/// Restores the snapshot taken at selection and then saves it through the common handler,
		/// so a revert is stored like any other edit and also marks the row resolved.
		/// </summary>
		protected virtual void OnUndo(object sender, EventArgs e)
		{
			// Set the undo segments
			if( undoSourceSegment != null )
			{
				segmentPairRow.SourceSegment	= this.undoSourceSegment;
				
			}
			if( undoTargetSegment != null )
			{
				segmentPairRow.TargetSegment = this.undoTargetSegment;
			}
			segmentPairRow.UpdateActiveGUIRow();			

			// Disable the undo button
			btnUndo.Enabled = false;
			UpdateButtonStates();

			// Call the 'Save segment' function
			segmentPairRow_Row_SegmentChanged( this, segmentPairRow.SourceSegment, 
				segmentPairRow.TargetSegment, segmentPairRow.Status );

			segmentPairRow.Focus();
		}

		/// <summary>
		/// Marks the recorded row resolved and moves the selection on, which fires
		/// OnSegmentInfoSelected for the next row.
		/// </summary>
		protected void OnResolve(object sender, System.EventArgs e)
		{
			// resolve the segment
			// update the resolvedStatus of the row
			listControl.SetStatusResolved( selectedRowOfListControl );
			
			// automatically select the next row
			listControl.SelectNextRow();
			
			// update the buttons
			UpdateButtonStates();
		}

		/// <summary>
		/// Acts only in translation memory mode with pending changes; UpdateLayout then
		/// re-evaluates the button states.
		/// </summary>
		protected void OnCommit(object sender, System.EventArgs e)
		{
			if( !this.Document.IsTMResolve )
				return;
			if( !this.Document.NeedToCommitTM )
				return;
			
			// Commit the changes
			this.Document.CommitTMChanges();	

			UpdateLayout();	
		}

		/// <summary>
		/// Maps each combo's selection back to the segment it was built from. The offset is -1
		/// without an auto correction (similar translations start at combo index 1) and -2 with one
		/// (they start at index 2). For example, with an auto correction, combo index 3 gives list
		/// index 3 - 2 = 1. An applied auto correction takes the Id of the row's segment and is
		/// then cleared, so it can be applied only once.
		/// </summary>
		protected void OnAutocorrect(object sender, System.EventArgs e)
		{			
			// Autocorrect source
			int sourceIndex = autoSourceCorrections.SelectedIndex;
			int sourceComboAddition = -1;
			if( this.sourceAutoCorrection != null )
				sourceComboAddition = -2;
			if( this.sourceAutoCorrection != null && sourceIndex == 1 )
			{
				this.sourceAutoCorrection.Id = segmentPairRow.SourceSegment.Id;
				segmentPairRow.SourceSegment = this.sourceAutoCorrection;
				this.sourceAutoCorrection = null;
			}
			else if(  this.sourceSimilarTranslations != null &&
				sourceIndex >= -sourceComboAddition && this.sourceSimilarTranslations[sourceIndex+sourceComboAddition] != null )
			{
				this.sourceSimilarTranslations[sourceIndex + sourceComboAddition].Id = segmentPairRow.SourceSegment.Id;
				segmentPairRow.SourceSegment = this.sourceSimilarTranslations[sourceIndex + sourceComboAddition];
			}

			// Autocorrect target
			int targetIndex = autoTargetCorrections.SelectedIndex;
			int targetComboAddition = -1;
			if( this.targetAutoCorrection != null )
				targetComboAddition = -2;
			if( this.targetAutoCorrection != null && targetIndex == 1 )
			{
				this.targetAutoCorrection.Id = segmentPairRow.TargetSegment.Id;
				segmentPairRow.TargetSegment = this.targetAutoCorrection;
				this.targetAutoCorrection = null;
			}
			else if(  this.targetSimilarTranslations != null &&
				targetIndex >= -targetComboAddition && this.targetSimilarTranslations[targetIndex+targetComboAddition] != null )
			{
				this.targetSimilarTranslations[targetIndex + targetComboAddition].Id = segmentPairRow.TargetSegment.Id;
				segmentPairRow.TargetSegment = this.targetSimilarTranslations[targetIndex + targetComboAddition];
			}
			
			segmentPairRow.UpdateActiveGUIRow();
			UpdateButtonStates();

			// Call the 'Save segment' function
			segmentPairRow_Row_SegmentChanged( this, segmentPairRow.SourceSegment, 
				segmentPairRow.TargetSegment, segmentPairRow.Status );

			segmentPairRow.Focus();
		}

		/// <summary>
		/// Rebuilds the results tab using the scope and filter options stored on the document.
		/// </summary>
		protected void btnRefresh_Click(object sender, System.EventArgs e)
		{
			ResolveErrorsWarningsController.UpdateResolveErrorsWarningsTab( this.Document.ScopeForRefresh, this.Document.OnlyErrors, this.Document.IncludeLockedRows );
		}
		#endregion

		#endregion

		#region -=== Misc functions ===-
		/// <summary>
		/// Centres the row editor between the group box and the horizontal line. With the designer
		/// values, groupBox1.Bottom = 152 and horizontalLine1.Top = 270. That gives middle = 118/2
		/// + 152 + 4 = 215 and MaxHeight = 270 - 152 - 16 = 102. A 42-pixel row then puts
		/// panel1.Top at 215 - 21 - 4 = 190.
		/// </summary>
		protected void UpdateLayout()
		{
			// define the center between the top of the first sgroupbox
			// and the 5th line
			int middle = (horizontalLine1.Top - groupBox1.Bottom) / 2 + groupBox1.Bottom + 4;

			// Update the segmentPair
			segmentPairRow.MaxHeight = horizontalLine1.Top - groupBox1.Bottom - 16;
			panel1.Top = middle - segmentPairRow.Height / 2 - 4;
			panel1.ClientSize = new Size( segmentPairRow.Width, segmentPairRow.Height );
			segmentPairRow.Left = panel1.ClientRectangle.Left;
			segmentPairRow.Top = panel1.ClientRectangle.Top;

			// Update the list control
			listControl.Height = this.Height - listControl.Top - 5;

			// Update the first groupbox
			tbShortDescription.Left = lblShortDescription.Right;
			tbShortDescription.Width = groupBox1.Width - tbShortDescription.Left - 15;
			tbRow.Left = lblRow.Right;
			// The description and the two combos share the width left of the right-aligned
			// buttons; the combos split it roughly in half, with 10 pixels between them.
			tbLongDescription.Width = groupBox1.Width - tbLongDescription.Left - 30 - btnAutoCorrect.Width;
			btnAutoCorrect.Left = groupBox1.Width - 15 - btnAutoCorrect.Width;
			btnUndo.Left = groupBox1.Width - 15 - btnUndo.Width;
			btnResolve.Left = groupBox1.Width - 15 - btnUndo.Width;
			autoSourceCorrections.Width = (groupBox1.Width - autoSourceCorrections.Left - 30 - btnAutoCorrect.Width)/2 - 5;
			autoTargetCorrections.Left = autoSourceCorrections.Left + autoSourceCorrections.Width + 10;
			autoTargetCorrections.Width = groupBox1.Width - autoTargetCorrections.Left - 30 - btnAutoCorrect.Width;

			UpdateButtonStates();
		}

		/// <summary>
		/// Commit is visible only in translation memory mode and enabled only while edits are
		/// pending. Resolve follows the list's resolve state. Auto correct needs a correction for a
		/// side together with a combo selection above 0, which skips the placeholder entry.
		/// </summary>
		protected virtual void UpdateButtonStates()
		{			
			btnTMCommit.Visible = ( document != null && this.Document.IsTMResolve );			

			btnTMCommit.Enabled = ( document != null && this.Document.IsTMResolve && this.Document.NeedToCommitTM );
			btnResolve.Enabled  = !listControl.IsSelectedInfoResolved(); 
			btnAutoCorrect.Enabled = ( segmentPairRow.SourceSegment != null && segmentPairRow.TargetSegment != null &&
				(((this.sourceAutoCorrection != null) || (this.sourceSimilarTranslations != null))
				&& autoSourceCorrections.SelectedIndex > 0) ||
				(((this.targetAutoCorrection != null) || (this.targetSimilarTranslations != null))
				&& autoTargetCorrections.SelectedIndex > 0) );
		}

		/// <summary>
		/// Clears the detail view and applies the mode-specific settings. In translation mode the
		/// row shows its status, Refresh is available and the context menu is attached. In
		/// translation memory mode the source stays editable. The list is then rebuilt from the
		/// document.
		/// </summary>
		protected virtual void UpdateData()
		{
			segmentPairRow.Visible = false;
			btnAutoCorrect.Enabled = false;
			btnUndo.Enabled = false;

			tbCode.Text = "";
			tbDocument.Text = "";
			tbLongDescription.Text = "";
			tbRow.Text = "";
			tbShortDescription.Text = "";

			segmentPairRow.ShowStatus = !this.Document.IsTMResolve;
			btnRefresh.Visible = btnRefresh.Enabled = !this.Document.IsTMResolve;
			segmentPairRow.SourceAlwaysEditable = this.Document.IsTMResolve;

			listControl.DataSource = this.shownInfosForList(); // (the older SegmentInfoCollection: the document's shown check infos with their ignored flags)

			if( !Document.IsTMResolve )
				this.segmentPairRow.ContextMenu = this.contextMenu;

			// Warns once per refresh when the document holds more results than it displays.
			if( this.Document.MoreUndisplayed )
			{
				MessageBox.Show( 
					RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), 
						"ResolveErrorsWarnings.DisplayLimitReached" ),
					Document.DisplayName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Exclamation );
			}
		}

		private void autoTargetCorrections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateButtonStates();
		}

		private void autoSourceCorrections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateButtonStates();
		}
		#endregion

		/// <summary>
		/// The document's display info of a check info the list hands on (its document, row and name), as
		/// ResolveErrorWarningControlEx reads them; null when the document lists no such info.
		/// </summary>
		protected SegmentCheckDisplayInfo displayInfoOf( SegmentCheckInfo i )
		{
			// The document's display infos are compared by reference and the first match is
			// returned.
			if( i == null || this.Document == null )
				return null;
			foreach( SegmentCheckDisplayInfo shown in this.Document.SegmentCheckDiplayInfos )
			{
				if( shown.SegmentCheckInfo == i )
					return shown;
			}
			return null;
		}

		/// <summary>
		/// The list's rows: the check infos the document shows, each with its ignored flag.
		/// </summary>
		protected List<ErrorsWarningsListControl.SCIWithIgnoredflag> shownInfosForList()
		{
			// Keeps the document's order, so list row indexes line up with ShownSegmentInfos.
			List<ErrorsWarningsListControl.SCIWithIgnoredflag> rows = new List<ErrorsWarningsListControl.SCIWithIgnoredflag>();
			foreach( SegmentCheckDisplayInfo shown in this.Document.ShownSegmentInfos )
			{
				rows.Add( new ErrorsWarningsListControl.SCIWithIgnoredflag( shown.SegmentCheckInfo, shown.Ignore ) );
			}
			return rows;
		}

		/// <summary>
		/// The source of the edited row takes the grid's segment when it changed (the source is edited only with the
		/// EditSource command); the document's undo keeps the change.
		/// </summary>
		protected void setRowSource( Segment value )
		{
			// The converter gets the row's current source, and an equal result is skipped, so
			// re-saving an unchanged source adds no undo step.
			CoreSegment current = translationDoc.Accessor[editedSegmentIndex].Source;
			CoreSegment changed = GridSegmentConverter.ToCoreSegment( value, current );
			if( changed.Equals( current ) )
				return;
			// OpenFullCopy and CloseFullCopy bracket the change so it becomes a single undo step,
			// labelled with the localised message.
			translationDoc.Accessor.OpenFullCopy();
			translationDoc.Accessor.SetSource( editedSegmentIndex, changed, true );
			translationDoc.Accessor.CloseFullCopy( RentaZoResourceManager.Instance.GetTrickyString( "UndoMessage.RowEditedInResolve" ) );
		}

		/// <summary>
		/// The corrections offered for the selected check info: its correction (SegmentCheckInfo.Correction, the text
		/// for its range) applied to the segment of its side, when the segment is still the one checked.
		/// </summary>
		protected void setAutoCorrections( SegmentCheckInfo i, CoreSegment source, CoreSegment target )
		{
			// All four fields are cleared first, so a missing correction or a stale check leaves
			// no old suggestion behind.
			sourceAutoCorrection = null;
			targetAutoCorrection = null;
			sourceSimilarTranslations = null;
			targetSimilarTranslations = null;
			if( i == null || i.Correction == null )
				return;
			CoreSegment checkedSegment = i.IsSourceSideRelated ? source : target;
			// The check's stored hash must equal the segment's current hash; once the segment has
			// been edited since the check, no correction is offered.
			if( checkedSegment == null || i.SegmentHash != checkedSegment.GetHashCode() )
				return;
			RentaZo.CoreStructures.SegmentBuilder builder = new RentaZo.CoreStructures.SegmentBuilder();
			// The corrected segment is the prefix before the range, then the correction, then the
			// rest after the range. For example, "abcdef" with start 2, length 2 and correction
			// "XY" gives "abXYef".
			builder.AppendSubsegment( checkedSegment, new RentaZo.CoreStructures.CharIndex( 0 ), i.StartPosition.Value );
			builder.AppendSegment( i.Correction );
			builder.AppendSubsegment( checkedSegment, i.StartPosition + i.Length );
			Segment corrected = GridSegmentConverter.ToGridSegment( builder.ToSegment() );
			if( i.IsSourceSideRelated )
				sourceAutoCorrection = corrected;
			else
				targetAutoCorrection = corrected;
		}

		#region IXmlEditable Members

		public override bool SupportsBasicFormatting
		{
			get
			{
				// With no document loaded, basic formatting is reported as supported so the
				// formatting commands stay available.
				// (the current document tells it for a row: the edited one)
				return translationDoc == null || editedSegmentIndex == -1 || translationDoc.SupportsBasicFormatting( editedSegmentIndex );
			}
		}

		/// <summary>
		/// Needs both a loaded document and an import filter configuration; the answer is then per
		/// row, and false when no row is loaded.
		/// </summary>
		public override bool SupportsXmlCommands
		{
			get
			{
				if (translationDoc == null)
				{
					return false;
				}

				if (translationDoc.FilterConfigUsedDuringImport == null)
				{
					return false;
				}

				// (the older filter configuration's SupportsXmlCommands: the current document tells it for a row, the edited one)
				return editedSegmentIndex != -1 && translationDoc.SupportsXmlCommands( editedSegmentIndex );
			}
		}

		public override bool SupportsAddTerm
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Commands are routed to segmentPairRow itself instead of each being declared on this
		/// control.
		/// </summary>
		public IEditableControl DedicatedEditable
		{
			get
			{
				// don't want to re-declare all commands to the segment pair, so
				// just return it
				return this.segmentPairRow;
			}
		}

		/// <summary>
		/// Re-reads both segments from the document and runs them through the common save path,
		/// which also marks the list row resolved.
		/// </summary>
		public void ActiveSegmentPairChanged()
		{
			segmentPairRow_Row_SegmentChanged(
				this, this.activeSourceSegment, this.activeTargetSegment, this.segmentPairRow.Status);
		}

		// The rest of the current IEditableContainer and IActiveControlProvider: the segment pair row edits the segment.
		public TextBoxBase ActiveTextBox
		{
			get { return segmentPairRow.ActiveTextBox; }
		}

		public Segment ActiveSegment
		{
			// Column 1 is the source; any other column is treated as the target.
			get { return segmentPairRow.ActiveColumn == 1 ? activeSourceSegment : activeTargetSegment; }
		}

		public void UpdateAllShownValues()
		{
			UpdateData();
		}

		public Control ActiveControlForCommands
		{
			get { return segmentPairRow; }
		}

		#endregion

		/// <summary>
		/// Returns null in translation memory mode, without a project, without an import filter
		/// configuration, and when the loaded row does not support XML commands. Otherwise it turns
		/// each tag definition of the filter configuration into an XmlITag, together with its
		/// attributes and their required and translatable flags.
		/// </summary>
		public XmlITag[] SupportedInlineTags
		{
			get
			{
				if (Document.IsTMResolve)
				{
					return null;
				}

				if (RentaZoApp.Instance.CurrentProject == null)
				{
					return null;
				}

				if (translationDoc == null || translationDoc.FilterConfigUsedDuringImport == null)
				{
					return null;
				}

				// Inline tag info is offered only for documents imported with the XML v2 filter;
				// every other case returns null.
				// (the current document tells whether the edited row's tag definition is an XML filter's: SupportsXmlCommands)
				if (editedSegmentIndex == -1 || !translationDoc.SupportsXmlCommands(editedSegmentIndex))
				{
					return null;
				}

				// (the older filter configuration's GetInlineTagsInfo: the document's tag definition's tags, which tell no
				// placeholder)
				List<XmlITag> tags = new List<XmlITag>();
				foreach (RentaZo.CoreStructures.TagDefinitionElement e in translationDoc.FilterConfigUsedDuringImport.GetSingle().TagList)
				{
					List<XmlIAttribute> attributes = new List<XmlIAttribute>();
					foreach (RentaZo.CoreStructures.TagDefinitionAttribute a in e.Attributes)
						attributes.Add(new XmlIAttribute(a.Name, a.Required, a.Translatable));
					tags.Add(new XmlITag(e.Name, false, attributes.ToArray()));
				}
				return tags.ToArray();
			}
		}

		private void lblCode_Click(object sender, EventArgs e)
		{

		}
	}
}
