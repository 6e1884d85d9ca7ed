using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Specialized;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Security;
using RentaZo.Activator.Common;
using RentaZo.ApplicationFramework;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using HorizontalLine = RentaZo.Utils.Gui.CommonControls.HorizontalLine;
using SegmentSearcher = RentaZo.Alignment.SegmentSearcher;
using Language = RentaZo.Languages.Language;
using TMCompositException = RentaZo.Common.Application.TMIdentifiedException;
using TMImporter = RentaZo.TranslationMemory.GUI.Import.TMImportExecuter;
using WindowManager = RentaZo.ApplicationFramework.MainWindowManager;

namespace RentaZo.TMDirectEdit 
{
  /// <summary>
  /// Represents a TM editor document.
  /// </summary>
  [RentaZoLocalized]
	public partial class TMDirectEditControl : DocumentControl, ISearchableControl, IEditableContainer
	{
    #region Data

		private ITMDirectEditHandler tmDirectEditHandler = null;
    private SegmentSearcher segmentSearcher = null;
    public TranslationMemoryManager TranslationMemoryManager;
    private int preferredWindowSize;

    private GroupBox grpEntry;
    private Label lblID;
    private TextBox txtID;
    private Label lblModAt;
    private TextBox txtModAt;
    private Label lblModBy;
    private TextBox txtModBy;
    private CheckBox chkIsCor;
    private CheckBox chkFromAl;
    private Label lblSub;
    private TextBox txtSub;
    private Label lblDom;
    private TextBox txtDom;
    private Label lblPid;
    private TextBox txtPid;
    private Label lblCid;
    private TextBox txtCid;
    private Button btnNew;
    private Button btnDelete;
    private Button btnCommit;
    private Button btnExport;
    private Button btnImport;
    private Button btnProperties;
    private Button btnSettings;
    private HorizontalLine horizontalLine1;
    private HorizontalLine horizontalLine2;
    private Panel panelGrid;
    private TMDirectEditGrid tmDirectEditGrid;
    private Button button3;
    private Button button5;
    private Button btnHelp;
    private HorizontalLine horizontalLine3;
    
    private bool disposed;
    private int virtualSize;

    private SegmentCollection sourceSegments;
    private SegmentCollection targetSegments;
    private ArrayList indices;
    private EntryTagList tags;
    private int oldWindowBeginIndex;
    private History history = new History();
    /// <summary>
    /// Starts true, so TextChanged events raised before the first row is selected are ignored.
    /// </summary>
    private bool blockTextChanged = true;
    public bool ReplaceAll;
    private bool showNoConnectionMessageBox = true;

    private delegate void SimpleDelegate();

    #endregion
    #region overhead methods, properties

    public string UserName
    {
      get
      {
        return tmDirectEditHandler.UserName;
      }
    }

    /// <summary>
    /// The page size never goes below 10. For example, setting 4 stores 10.
    /// </summary>
    private static int minPreferredWindowSize = 10;
    private static int thePreferredWindowSize = minPreferredWindowSize;
    public static int PreferredWindowSize
    {
      get
      {
        return thePreferredWindowSize;
      }
      set 
      {
        if (value >= minPreferredWindowSize)
          thePreferredWindowSize = value;
        else
          thePreferredWindowSize = minPreferredWindowSize;
      }
    }
    #endregion

    #region Ctor, UI init

    public TMDirectEditControl()
		{
      // The static size is copied per control, so changing it later affects only controls created
      // afterwards.
      preferredWindowSize = PreferredWindowSize;

      InitializeComponent();
			RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

      //We have to call this method after the InitializeComponents method call
      InitCommandTable();
      
      tmDirectEditGrid.Updating += new UpdatingEventHandler(tmDirectEditGrid_Updating);
      tmDirectEditGrid.SegmentChanged += new SegmentChangedEventHandler(Modify);
      tmDirectEditGrid.ActiveRowChanged += new ActiveRowChangedEventHandler(tmDirectEditGrid_ActiveRowChanged);
      txtSub.TextChanged += new EventHandler(this.txt_TextChanged);
      txtDom.TextChanged += new EventHandler(this.txt_TextChanged);
      txtPid.TextChanged += new EventHandler(this.txt_TextChanged);
      txtCid.TextChanged += new EventHandler(this.txt_TextChanged);
      tmDirectEditGrid.Enter += new EventHandler(UpdateEditAndFormatMenuStates);
      tmDirectEditGrid.Leave += new EventHandler(UpdateEditAndFormatMenuStates);
      tmDirectEditGrid.TextboxAction += new TextboxActionEventHandler(UpdateEditAndFormatMenuStates);
		}
    
    private void InitializeComponent()
    {
      this.grpEntry = new System.Windows.Forms.GroupBox();
      this.horizontalLine3 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.txtCid = new System.Windows.Forms.TextBox();
      this.txtPid = new System.Windows.Forms.TextBox();
      this.lblCid = new System.Windows.Forms.Label();
      this.lblPid = new System.Windows.Forms.Label();
      this.txtDom = new System.Windows.Forms.TextBox();
      this.txtSub = new System.Windows.Forms.TextBox();
      this.lblDom = new System.Windows.Forms.Label();
      this.lblSub = new System.Windows.Forms.Label();
      this.lblModBy = new System.Windows.Forms.Label();
      this.txtModBy = new System.Windows.Forms.TextBox();
      this.lblModAt = new System.Windows.Forms.Label();
      this.txtModAt = new System.Windows.Forms.TextBox();
      this.chkIsCor = new System.Windows.Forms.CheckBox();
      this.txtID = new System.Windows.Forms.TextBox();
      this.lblID = new System.Windows.Forms.Label();
      this.chkFromAl = new System.Windows.Forms.CheckBox();
      this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
      this.btnSettings = new System.Windows.Forms.Button();
      this.btnNew = new System.Windows.Forms.Button();
      this.btnDelete = new System.Windows.Forms.Button();
      this.btnCommit = new System.Windows.Forms.Button();
      this.btnExport = new System.Windows.Forms.Button();
      this.btnImport = new System.Windows.Forms.Button();
      this.btnProperties = new System.Windows.Forms.Button();
      this.panelGrid = new System.Windows.Forms.Panel();
      this.tmDirectEditGrid = new RentaZo.Controls.TMDirectEditGrid();
      this.button3 = new System.Windows.Forms.Button();
      this.button5 = new System.Windows.Forms.Button();
      this.btnHelp = new System.Windows.Forms.Button();
      this.grpEntry.SuspendLayout();
      this.panelGrid.SuspendLayout();
      this.SuspendLayout();
      // 
      // grpEntry
      // 
      this.grpEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.grpEntry.Controls.Add(this.horizontalLine3);
      this.grpEntry.Controls.Add(this.horizontalLine1);
      this.grpEntry.Controls.Add(this.txtCid);
      this.grpEntry.Controls.Add(this.txtPid);
      this.grpEntry.Controls.Add(this.lblCid);
      this.grpEntry.Controls.Add(this.lblPid);
      this.grpEntry.Controls.Add(this.txtDom);
      this.grpEntry.Controls.Add(this.txtSub);
      this.grpEntry.Controls.Add(this.lblDom);
      this.grpEntry.Controls.Add(this.lblSub);
      this.grpEntry.Controls.Add(this.lblModBy);
      this.grpEntry.Controls.Add(this.txtModBy);
      this.grpEntry.Controls.Add(this.lblModAt);
      this.grpEntry.Controls.Add(this.txtModAt);
      this.grpEntry.Controls.Add(this.chkIsCor);
      this.grpEntry.Controls.Add(this.txtID);
      this.grpEntry.Controls.Add(this.lblID);
      this.grpEntry.Controls.Add(this.chkFromAl);
      this.grpEntry.Location = new System.Drawing.Point(516, 36);
      this.grpEntry.Name = "grpEntry";
      this.grpEntry.Size = new System.Drawing.Size(280, 240);
      this.grpEntry.TabIndex = 9;
      this.grpEntry.TabStop = false;
      this.grpEntry.Text = "Entry properties";
      // 
      // horizontalLine3
      // 
      this.horizontalLine3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.horizontalLine3.Location = new System.Drawing.Point(4, 120);
      this.horizontalLine3.Name = "horizontalLine3";
      this.horizontalLine3.Size = new System.Drawing.Size(272, 4);
      this.horizontalLine3.TabIndex = 17;
      // 
      // horizontalLine1
      // 
      this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.horizontalLine1.Location = new System.Drawing.Point(4, 64);
      this.horizontalLine1.Name = "horizontalLine1";
      this.horizontalLine1.Size = new System.Drawing.Size(272, 4);
      this.horizontalLine1.TabIndex = 16;
      // 
      // txtCid
      // 
      this.txtCid.Location = new System.Drawing.Point(136, 96);
      this.txtCid.Name = "txtCid";
      this.txtCid.Size = new System.Drawing.Size(136, 20);
      this.txtCid.TabIndex = 7;
      // 
      // txtPid
      // 
      this.txtPid.Location = new System.Drawing.Point(136, 72);
      this.txtPid.Name = "txtPid";
      this.txtPid.Size = new System.Drawing.Size(136, 20);
      this.txtPid.TabIndex = 5;
      // 
      // lblCid
      // 
      this.lblCid.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblCid.Location = new System.Drawing.Point(8, 96);
      this.lblCid.Name = "lblCid";
      this.lblCid.Size = new System.Drawing.Size(128, 20);
      this.lblCid.TabIndex = 6;
      this.lblCid.Text = "C&lient ID";
      this.lblCid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblPid
      // 
      this.lblPid.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblPid.Location = new System.Drawing.Point(8, 72);
      this.lblPid.Name = "lblPid";
      this.lblPid.Size = new System.Drawing.Size(128, 20);
      this.lblPid.TabIndex = 4;
      this.lblPid.Text = "P&roject ID";
      this.lblPid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtDom
      // 
      this.txtDom.Location = new System.Drawing.Point(136, 40);
      this.txtDom.Name = "txtDom";
      this.txtDom.Size = new System.Drawing.Size(136, 20);
      this.txtDom.TabIndex = 3;
      // 
      // txtSub
      // 
      this.txtSub.Location = new System.Drawing.Point(136, 16);
      this.txtSub.Name = "txtSub";
      this.txtSub.Size = new System.Drawing.Size(136, 20);
      this.txtSub.TabIndex = 1;
      // 
      // lblDom
      // 
      this.lblDom.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblDom.Location = new System.Drawing.Point(8, 40);
      this.lblDom.Name = "lblDom";
      this.lblDom.Size = new System.Drawing.Size(128, 20);
      this.lblDom.TabIndex = 2;
      this.lblDom.Text = "D&omain";
      this.lblDom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblSub
      // 
      this.lblSub.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblSub.Location = new System.Drawing.Point(8, 16);
      this.lblSub.Name = "lblSub";
      this.lblSub.Size = new System.Drawing.Size(128, 20);
      this.lblSub.TabIndex = 0;
      this.lblSub.Text = "&Subject";
      this.lblSub.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // lblModBy
      // 
      this.lblModBy.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblModBy.Location = new System.Drawing.Point(8, 128);
      this.lblModBy.Name = "lblModBy";
      this.lblModBy.Size = new System.Drawing.Size(128, 20);
      this.lblModBy.TabIndex = 8;
      this.lblModBy.Text = "Modified by";
      this.lblModBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtModBy
      // 
      this.txtModBy.Location = new System.Drawing.Point(136, 128);
      this.txtModBy.Name = "txtModBy";
      this.txtModBy.ReadOnly = true;
      this.txtModBy.Size = new System.Drawing.Size(136, 20);
      this.txtModBy.TabIndex = 9;
      this.txtModBy.TabStop = false;
      // 
      // lblModAt
      // 
      this.lblModAt.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblModAt.Location = new System.Drawing.Point(8, 152);
      this.lblModAt.Name = "lblModAt";
      this.lblModAt.Size = new System.Drawing.Size(128, 20);
      this.lblModAt.TabIndex = 10;
      this.lblModAt.Text = "Modified at";
      this.lblModAt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtModAt
      // 
      this.txtModAt.Location = new System.Drawing.Point(136, 152);
      this.txtModAt.Name = "txtModAt";
      this.txtModAt.ReadOnly = true;
      this.txtModAt.Size = new System.Drawing.Size(136, 20);
      this.txtModAt.TabIndex = 11;
      this.txtModAt.TabStop = false;
      // 
      // chkIsCor
      // 
      this.chkIsCor.Enabled = false;
      this.chkIsCor.ImeMode = System.Windows.Forms.ImeMode.On;
      this.chkIsCor.Location = new System.Drawing.Point(8, 200);
      this.chkIsCor.Name = "chkIsCor";
      this.chkIsCor.Size = new System.Drawing.Size(128, 20);
      this.chkIsCor.TabIndex = 14;
      this.chkIsCor.TabStop = false;
      this.chkIsCor.Text = "Corrected";
      // 
      // txtID
      // 
      this.txtID.Location = new System.Drawing.Point(136, 176);
      this.txtID.Name = "txtID";
      this.txtID.ReadOnly = true;
      this.txtID.Size = new System.Drawing.Size(136, 20);
      this.txtID.TabIndex = 13;
      this.txtID.TabStop = false;
      // 
      // lblID
      // 
      this.lblID.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lblID.Location = new System.Drawing.Point(8, 176);
      this.lblID.Name = "lblID";
      this.lblID.Size = new System.Drawing.Size(128, 20);
      this.lblID.TabIndex = 12;
      this.lblID.Text = "ID";
      this.lblID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // chkFromAl
      // 
      this.chkFromAl.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.chkFromAl.Enabled = false;
      this.chkFromAl.ImeMode = System.Windows.Forms.ImeMode.On;
      this.chkFromAl.Location = new System.Drawing.Point(136, 200);
      this.chkFromAl.Name = "chkFromAl";
      this.chkFromAl.Size = new System.Drawing.Size(128, 36);
      this.chkFromAl.TabIndex = 15;
      this.chkFromAl.TabStop = false;
      this.chkFromAl.Text = "Aligned";
      this.chkFromAl.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      // 
      // horizontalLine2
      // 
      this.horizontalLine2.Location = new System.Drawing.Point(0, 0);
      this.horizontalLine2.Name = "horizontalLine2";
      this.horizontalLine2.Size = new System.Drawing.Size(100, 2);
      this.horizontalLine2.TabIndex = 0;
      // 
      // btnSettings
      // 
      this.btnSettings.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnSettings.Location = new System.Drawing.Point(600, 0);
      this.btnSettings.Name = "btnSettings";
      this.btnSettings.Size = new System.Drawing.Size(100, 32);
      this.btnSettings.TabIndex = 8;
      this.btnSettings.Text = "&Filter/sort";
      this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
      // 
      // btnNew
      // 
      this.btnNew.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnNew.Location = new System.Drawing.Point(0, 0);
      this.btnNew.Name = "btnNew";
      this.btnNew.Size = new System.Drawing.Size(100, 32);
      this.btnNew.TabIndex = 1;
      this.btnNew.Text = "&New";
      this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
      // 
      // btnDelete
      // 
      this.btnDelete.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnDelete.Location = new System.Drawing.Point(100, 0);
      this.btnDelete.Name = "btnDelete";
      this.btnDelete.Size = new System.Drawing.Size(100, 32);
      this.btnDelete.TabIndex = 2;
      this.btnDelete.Text = "&Delete";
      this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
      // 
      // btnCommit
      // 
      this.btnCommit.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnCommit.Location = new System.Drawing.Point(200, 0);
      this.btnCommit.Name = "btnCommit";
      this.btnCommit.Size = new System.Drawing.Size(100, 32);
      this.btnCommit.TabIndex = 3;
      this.btnCommit.Text = "Co&mmit";
      this.btnCommit.Click += new System.EventHandler(this.btnCommit_Click);
      // 
      // btnExport
      // 
      this.btnExport.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnExport.Location = new System.Drawing.Point(300, 0);
      this.btnExport.Name = "btnExport";
      this.btnExport.Size = new System.Drawing.Size(100, 32);
      this.btnExport.TabIndex = 4;
      this.btnExport.Text = "&Export";
      this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
      // 
      // btnImport
      // 
      this.btnImport.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnImport.Location = new System.Drawing.Point(400, 0);
      this.btnImport.Name = "btnImport";
      this.btnImport.Size = new System.Drawing.Size(100, 32);
      this.btnImport.TabIndex = 5;
      this.btnImport.Text = "&Import";
      this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
      // 
      // btnProperties
      // 
      this.btnProperties.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnProperties.Location = new System.Drawing.Point(500, 0);
      this.btnProperties.Name = "btnProperties";
      this.btnProperties.Size = new System.Drawing.Size(100, 32);
      this.btnProperties.TabIndex = 6;
      this.btnProperties.Text = "&Properties";
      this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
      // 
      // panelGrid
      // 
      this.panelGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.panelGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelGrid.Controls.Add(this.tmDirectEditGrid);
      this.panelGrid.Location = new System.Drawing.Point(0, 32);
      this.panelGrid.Name = "panelGrid";
      this.panelGrid.Size = new System.Drawing.Size(512, 424);
      this.panelGrid.TabIndex = 10;
      // 
      // tmDirectEditGrid
      // 
      this.tmDirectEditGrid.ActiveColumn = 1;
      this.tmDirectEditGrid.ActiveRow = -1;
      this.tmDirectEditGrid.BackColor = System.Drawing.Color.Silver;
      this.tmDirectEditGrid.BlockLayout = false;
      this.tmDirectEditGrid.ColorIndexActive = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
      this.tmDirectEditGrid.ColorIndexInactive = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
      this.tmDirectEditGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tmDirectEditGrid.ForceLayoutFromTop = false;
      this.tmDirectEditGrid.Location = new System.Drawing.Point(0, 0);
      this.tmDirectEditGrid.Name = "tmDirectEditGrid";
      this.tmDirectEditGrid.NewFirstVisibleRow = 0;
      this.tmDirectEditGrid.NewLastVisibleRow = 0;
      this.tmDirectEditGrid.ScrollToActiveRow = false;
      this.tmDirectEditGrid.Size = new System.Drawing.Size(508, 420);
      this.tmDirectEditGrid.TabIndex = 0;
      this.tmDirectEditGrid.VirtualSize = 0;
      // 
      // button3
      // 
      this.button3.Location = new System.Drawing.Point(0, 0);
      this.button3.Name = "button3";
      this.button3.Size = new System.Drawing.Size(75, 23);
      this.button3.TabIndex = 11;
      // 
      // button5
      // 
      this.button5.Location = new System.Drawing.Point(0, 0);
      this.button5.Name = "button5";
      this.button5.Size = new System.Drawing.Size(75, 23);
      this.button5.TabIndex = 12;
      // 
      // btnHelp
      // 
      this.btnHelp.ImeMode = System.Windows.Forms.ImeMode.On;
      this.btnHelp.Location = new System.Drawing.Point(700, 0);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(100, 32);
      this.btnHelp.TabIndex = 13;
      this.btnHelp.Text = "&Help";
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // TMDirectEditControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(800, 320);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.panelGrid);
      this.Controls.Add(this.btnProperties);
      this.Controls.Add(this.btnCommit);
      this.Controls.Add(this.btnImport);
      this.Controls.Add(this.btnExport);
      this.Controls.Add(this.btnDelete);
      this.Controls.Add(this.btnNew);
      this.Controls.Add(this.btnSettings);
      this.Controls.Add(this.grpEntry);
      this.Controls.Add(this.button3);
      this.Controls.Add(this.button5);
      this.Name = "TMDirectEditControl";
      this.Size = new System.Drawing.Size(800, 456);
      this.grpEntry.ResumeLayout(false);
      this.grpEntry.PerformLayout();
      this.panelGrid.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    #region document-related methods

    public TMDirectEditDocument Document
    {
       get { return (TMDirectEditDocument) document; }
    }

    protected override void OnDocumentAttached()
    {
      // The handler must be set before the document is attached. The searcher needs the memory's
      // language pair.
      tmDirectEditHandler = Document.TMDirectEditHandler;
      if (tmDirectEditHandler == null)
      {
        throw new ApplicationException("The direct edit handler has not been set.");
      }

      segmentSearcher = new SegmentSearcher(Document.TMGLobalInfo.LanguagePair.Source.LangCode, Document.TMGLobalInfo.LanguagePair.Target.LangCode);

      createWindow();
    }

    protected override bool OnClose(bool closeApp)
    {
      try
      {
        // On close, pending edits are committed after the user confirms. A failure is reported,
        // and the control is disposed anyway.
        this.OnCommit(true);
      }
      catch (Exception e)
      {
        ExceptionHandler.Instance.Process(TMCompositException.CreateFromTM(this.Document.Name, "Saving back to the translation memory failed.", e));
      }
      this.Dispose(true);
      return true;
    }

    protected override void Dispose(bool disposing)
    {
      // The guard makes repeated Dispose calls, such as the one from OnClose, run only once.
      if (disposed)
        return;

      disposed = true;
      // UnInit is skipped when release already disconnected the handler.
      if (tmDirectEditHandler != null)
      {
        // Let the server clean-up.
        Document.UnInit();
      }
      base.Dispose (disposing);
    }

    #endregion

    #region Command-related methods

    protected override void InitCommandTable()
    {
      //File Menu
      commandBindingTable["TMNew"] = 
        new CommandBinding("TMNew", new CommandBinding.CommandHandler(handled(OnNew)));
      commandBindingTable["TMDelete"] = 
        new CommandBinding("TMDelete", new CommandBinding.CommandHandler(handled(OnDelete)));
      commandBindingTable["TMCommit"] = 
        new CommandBinding("TMCommit", new CommandBinding.CommandHandler(handled(OnCommit)));
      //Edit Menu
      commandBindingTable["Cut"] = 
        new CommandBinding("Cut", new CommandBinding.CommandHandler(handled(OnCut)));
      commandBindingTable["Copy"] = 
        new CommandBinding("Copy", new CommandBinding.CommandHandler(handled(OnCopy)));
      commandBindingTable["Paste"] = 
        new CommandBinding("Paste", new CommandBinding.CommandHandler(handled(OnPaste)));
      //Format
      commandBindingTable["Bold"] = 
        new CommandBinding("Bold", new CommandBinding.CommandHandler(handled(this.OnBold)));
      commandBindingTable["Italic"] = 
        new CommandBinding("Italic", new CommandBinding.CommandHandler(handled(this.OnItalic)));
      commandBindingTable["Underline"] = 
        new CommandBinding("Underline", new CommandBinding.CommandHandler(handled(this.OnUnderline)));
      commandBindingTable["InsertNextFormatTag"] =
        new CommandBinding("InsertNextFormatTag", new CommandBinding.CommandHandler(handled(this.OnInsertNextFormatTag)));
      commandBindingTable["InsertAllFormatTag"] =
        new CommandBinding("InsertAllFormatTag", new CommandBinding.CommandHandler(handled(this.OnInsertAllFormatTags)));
      commandBindingTable["CopySelectionToTarget"] =
        new CommandBinding("CopySelectionToTarget", new CommandBinding.CommandHandler(handled(this.OnCopySelectionToTarget)));
      commandBindingTable["CopySourceToTarget"] =
        new CommandBinding("CopySourceToTarget", new CommandBinding.CommandHandler(handled(this.OnCopySourceToTarget)));
      //Actions
      commandBindingTable["TMImport"] = 
        new CommandBinding("TMImport", new CommandBinding.CommandHandler(handled(OnImport)));
      commandBindingTable["TMExport"] = 
        new CommandBinding("TMExport", new CommandBinding.CommandHandler(handled(OnExport)));
      commandBindingTable["TMProperties"] = 
        new CommandBinding("TMProperties", new CommandBinding.CommandHandler(handled(OnProperties)));
      //Misc: menu commands for non-editor docs that we have to handle here too...
      addCommandBindingWithHandler("ExportActiveDocument", new CommandBinding.CommandHandler(handled(OnDummy)));
      addCommandBindingWithHandler("ExportActiveDocAsText", new CommandBinding.CommandHandler(handled(OnDummy)));
      //Not supported menu commands
      addCommandBindingWithHandler("PinEditedSegmentToTheMiddle", new CommandBinding.CommandHandler(handled(OnDummy)));

      addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.Concordance);
      addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.AddTerm);
      addCommandBindingWithDefaultHandler(RentaZo.ApplicationFramework.AppCommands.QuickAddTerm);
      // Quick add term stays disabled in this document.
      commandBindingTable[RentaZo.ApplicationFramework.AppCommands.QuickAddTerm].IsEnabled = false;
    }

    /// <summary>
    /// Registered so that the command has a handler and can be shown as disabled.
    /// </summary>
    private void OnDummy()
    {
      //Do nothing. For some reason the menu item does not get disabled
      //without this handler.
    }

    /// <summary>
    /// Updates the state of the toolbar/menu/statusbar controls for this document type.
    /// </summary>
    protected override void handleUpdateCommandUI()
    {
      commandBindingTable["Copy"].IsEnabled = false;
      commandBindingTable["Cut"].IsEnabled = false;
      commandBindingTable["Paste"].IsEnabled = false;
      commandBindingTable["Bold"].IsEnabled = true;
      commandBindingTable["Italic"].IsEnabled = true;
      commandBindingTable["Underline"].IsEnabled = true;
      commandBindingTable["ExportActiveDocument"].IsEnabled = false;
      commandBindingTable["ExportActiveDocAsText"].IsEnabled = false;
      commandBindingTable["PinEditedSegmentToTheMiddle"].IsEnabled = false;
      
      UpdateTMMenuStates();
    }

    protected void OnMouseWheelEvent(MouseEventArgs e)
    {
      tmDirectEditGrid.OnMouseWheelEvent(e);
    }

    protected void  OnPaste() 
    {
      //Not Tm specific, only how we handle text 
      System.Windows.Forms.RichTextBox rtb = null;
      if (tmDirectEditGrid.ContainsFocus) 
      {
        rtb = tmDirectEditGrid.ActiveTextBox;
      }
      if (rtb != null) 
      {
        if (rtb.ReadOnly) 
        {
          return;
        }
        
        System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
        if (iData.GetDataPresent(DataFormats.UnicodeText)) 
        {
          string pastestring = iData.GetData(DataFormats.UnicodeText).ToString();
          {
            // The caret is placed after the pasted text, because rewriting Rtf resets the
            // selection.
            int orgpos=rtb.SelectionStart;
            // Column 1 means the source language is used for rendering.
            this.InsertTextToRTF(rtb, tmDirectEditGrid.ActiveColumn == 1, true, rtb.SelectionStart, rtb.SelectionLength,  pastestring);
            rtb.SelectionStart = orgpos + pastestring.Length;
          }
          rtb.Focus();
          ((TMDirectEditRow)tmDirectEditGrid.GetActiveRow()).RTFTextChanged(rtb);
          UpdateEditMenuStates();
        }
      }
    }

    private void OnCopySourceToTarget()
    {
      // A clone is passed, so later edits to the target do not change the source segment.
      tmDirectEditGrid.SetActualRowSegments(null,((TMDirectEditRow)tmDirectEditGrid.GetActiveRow()).SourceSegment.Clone());
    }

    private void OnCopySelectionToTarget()
    {
      System.Windows.Forms.RichTextBox rtb = null;
      System.Windows.Forms.RichTextBox rtb2 = null;
      if (tmDirectEditGrid.ContainsFocus) 
      {
        rtb = tmDirectEditGrid.ActiveTextBox;
        rtb2 = tmDirectEditGrid.InactiveTextBox;
      }
      if (rtb!=null && rtb2!=null) 
      {
        // This uses the clipboard, so its previous content is replaced.
        rtb.Copy();
        rtb2.Paste();
        ((TMDirectEditRow)tmDirectEditGrid.GetActiveRow()).RTFTextChanged(rtb2);
        tmDirectEditGrid.UpdateLayout(true);
      }
    }
 
    protected void OnBold() 
    {
      if (!tmDirectEditGrid.ContainsFocus) 
      {
        return;
      }

      bool turnon = !commandBindingTable["Bold"].IsChecked;
      commandBindingTable["Bold"].IsChecked = turnon;

      UpdateStyleInCurrentControl(CharFormatType.Bold, turnon);
    }

    protected void OnItalic() 
    {
      if (!tmDirectEditGrid.ContainsFocus) 
      {
        return;
      }

      bool turnon = !commandBindingTable["Italic"].IsChecked;
      commandBindingTable["Italic"].IsChecked = turnon;
      
      UpdateStyleInCurrentControl(CharFormatType.Italic, turnon);
    }

    protected void OnUnderline() 
    {
      if (!tmDirectEditGrid.ContainsFocus) 
      {
        return;
      }
      bool turnon = !commandBindingTable["Underline"].IsChecked;
      commandBindingTable["Underline"].IsChecked = turnon;

      UpdateStyleInCurrentControl(CharFormatType.Underline, turnon);
    }

    protected void OnInsertNextFormatTag() 
    {
      if (!tmDirectEditGrid.ContainsFocus) 
      {
        return;
      }
      insertFormatTags(1);
    }

    public void UpdateTMDirectEditGrid()
    {
      tmDirectEditGrid.UpdateRows();
    }

    protected void OnInsertAllFormatTags() 
    {
      if (!tmDirectEditGrid.ContainsFocus) 
      {
        return;
      }
      
      TMDirectEditRow activeRow = (TMDirectEditRow)tmDirectEditGrid.GetActiveRow();
      if (activeRow==null) 
      {
        return;
      }
      
#pragma warning disable 219
      System.Windows.Forms.RichTextBox inactiveRTB = tmDirectEditGrid.ActiveTextBox;
#pragma warning restore
      activeRow.SaveData();
      
      // Format tags are counted per side as segment parts that have a following object.
      int srcTagsNum=0;
      int trgTagsNum=0;

      for(int i=0; i<2; i++)
      {
        Segment seg = (i==0)?activeRow.SourceSegment:activeRow.TargetSegment;
        int currentPartTagsNum=0;
        for(int j=0; j<seg.SegmentParts.Length; j++) 
        {
          if (seg.SegmentParts[j].HasFollowingObject) 
          {
            currentPartTagsNum++;
          }
        }
        if (i==0) 
        {
          srcTagsNum=currentPartTagsNum;
        } 
        else 
        {
          trgTagsNum=currentPartTagsNum;
        }
      }

      int numToInsert;
      // With the source column active (1), the target's surplus of tags is inserted into the
      // source, and the other way round. For example, source 1 and target 3 with the source active
      // inserts 2. Zero or a negative value inserts nothing.
      if (tmDirectEditGrid.ActiveColumn == 1) 
      {
        numToInsert = trgTagsNum-srcTagsNum;
      } 
      else 
      {
        numToInsert = srcTagsNum-trgTagsNum;
      }

      insertFormatTags(numToInsert);
    }

    /// <summary>
    /// Inserts n format tags at the caret of the active box. Selection, character offset and the
    /// Bold, Italic and Underline toggles are restored after the row is redrawn, because redrawing
    /// resets them.
    /// </summary>
    private void insertFormatTags(int n) 
    {
      if (n <= 0) 
      {
        return;
      }

      TMDirectEditRow activerow = (TMDirectEditRow)tmDirectEditGrid.GetActiveRow();
      if (activerow==null) 
      {
        return;
      }
      RentaZoRichTextBox activertb=(RentaZoRichTextBox)tmDirectEditGrid.ActiveTextBox;
      // Toggle states are read before the insert and reapplied at the end.
      bool isOnBold=commandBindingTable["Bold"].IsChecked;
      bool isOnItalic=commandBindingTable["Italic"].IsChecked;
      bool isOnUnderline=commandBindingTable["Underline"].IsChecked;

      int origCharOffset = activertb.SelectionCharOffset;
      activertb.InsertSegmentPart(n);
      // The selection is captured after InsertSegmentPart, so it includes the inserted tags.
      int origSelectionStart=activertb.SelectionStart;
      int origSelectionLength=activertb.SelectionLength;
      activerow.RTFTextChanged(activertb);
      activerow.SaveData();
      
      activerow.UpdateActiveGUIRow();
      tmDirectEditGrid.UpdateLayout(false);
      activertb.SelectionStart=origSelectionStart;
      activertb.SelectionLength=origSelectionLength;
      activertb.SelectionCharOffset = origCharOffset;
      
      UpdateStyleInCurrentControl(CharFormatType.Bold, isOnBold);
      UpdateStyleInCurrentControl(CharFormatType.Italic, isOnItalic);
      UpdateStyleInCurrentControl(CharFormatType.Underline, isOnUnderline);
    }

    /// <param name="mergeFormat">merge "current" with selected format</param>
    /// <param name="turnon">turn on or turn off current format, only if nonselected</param>
    protected void UpdateStyleInCurrentControl(CharFormatType mergeFormat, bool turnon) 
    {
      TMDirectEditRow activerow = (TMDirectEditRow)tmDirectEditGrid.GetActiveRow();
      if (activerow==null) 
      {
        return;
      }
      System.Windows.Forms.RichTextBox rtb=tmDirectEditGrid.ActiveTextBox;
      int rtbSelectionStart = rtb.SelectionStart;
      int rtbSelectionLength = rtb.SelectionLength;
      
      if (rtbSelectionLength == 0) 
      {
        FontStyle fstyle = FontStyle.Regular;
        if (mergeFormat == CharFormatType.Bold) 
        {
          fstyle = FontStyle.Bold;
        } 
        if (mergeFormat == CharFormatType.Italic) 
        {
          fstyle = FontStyle.Italic;
        } 
        if (mergeFormat == CharFormatType.Underline) 
        {
          fstyle = FontStyle.Underline;
        } 
        FontStyle origStyle = rtb.SelectionFont.Style;
        // The style is a bit set. Turning on ORs the bit in, turning off clears it. For example,
        // Bold|Italic with Bold off leaves Italic.
        int newStyle = turnon?(int)origStyle|(int)fstyle: (int)origStyle & ~(int)fstyle;
        rtb.SelectionFont = RichTextAdapter.Fonts[newStyle];
        return;
      } 
      else 
      {
        // SaveData first, so the segment reflects the text box before positions are converted.
        activerow.SaveData();
        // Column 1 is the source side and column 2 the target side.
        Segment seg = tmDirectEditGrid.ActiveColumn == 1 ? activerow.SourceSegment : activerow.TargetSegment;
        // The selection is given in RTF positions, while CharFormats use plain-text positions, so
        // both ends are converted.
        int plainTextSelectionStart = seg.RTFPosiotion2PlainTextPosition(rtbSelectionStart);
        int plainTextSelectionLength = seg.RTFPosiotion2PlainTextPosition(rtbSelectionStart+rtbSelectionLength) - plainTextSelectionStart;
        
        CharFormat cf = new CharFormat(mergeFormat);
        cf.Start = plainTextSelectionStart;
        cf.Length= plainTextSelectionLength;

        if (seg.CharFormats==null) 
        {
          seg.CharFormats = new CharFormat[1];
          seg.CharFormats[0]=cf;
        } 
        else 
        {
          ArrayList al=new ArrayList();
        
          // Only ranges of the same format type are touched. Ranges that do not overlap the
          // selection are kept as they are.
          foreach(CharFormat icf in seg.CharFormats) 
          {
            if (icf.FormatType!=mergeFormat) 
            {
              al.Add(icf);
              continue;
            }
            if (icf.Start+icf.Length <= cf.Start) 
            {
              al.Add(icf);
            } 
            else if (icf.Start >= cf.Start+cf.Length) 
            {
              al.Add(icf);
            } 
            else if (turnon) 
            {
              //merge
              int nStart = icf.Start;
              if (cf.Start < nStart) 
              {
                nStart = cf.Start;
              }
              int nEnd = icf.Start+icf.Length;
              if (cf.Start+cf.Length > nEnd) 
              {
                nEnd = cf.Start+cf.Length;
              }
              cf.Start = nStart;
              cf.Length = nEnd-nStart;
            } 
            else 
            {
              //split
              if (icf.Start < cf.Start) 
              {
                if (icf.Start+icf.Length > cf.Start+cf.Length) 
                {
                  // CharFormat is copied here by assignment. The split pieces are added as
                  // separate elements to the new list.
                  CharFormat wcf = icf;
                  wcf.Length = cf.Start-icf.Start;
                  al.Add(wcf);
                  wcf = new CharFormat(icf.FormatType);
                  wcf.Start = cf.Start+cf.Length;
                  wcf.Length = icf.Start+icf.Length-wcf.Start;
                  al.Add(wcf);
                } 
                else 
                {
                  CharFormat wcf = icf;
                  wcf.Length = cf.Start-icf.Start;
                  al.Add(wcf);
                }
              } 
              else 
              {
                if (icf.Start+icf.Length > cf.Start+cf.Length) 
                {
                  CharFormat wcf = icf;
                  wcf.Start = cf.Start+cf.Length;
                  wcf.Length = icf.Start+icf.Length-wcf.Start;
                  al.Add(wcf);
                }
              }
            }
          }
          // The merged range is inserted before the first range that starts after it, keeping the
          // list ordered by Start.
          if (turnon) 
          {
            int n = 0;
            foreach(CharFormat icf in al) 
            {
              if (icf.Start > cf.Start) 
              {
                break;
              }
              ++n;
            }
            al.Insert(n, cf);
          }
          seg.CharFormats=(CharFormat[])al.ToArray(typeof(CharFormat));
        }
        activerow.RTFTextChanged(rtb);
        activerow.UpdateActiveGUIRow();
        tmDirectEditGrid.UpdateLayout(false);
        // Redrawing the row resets the selection, so the original selection is restored.
        rtb.Select(rtbSelectionStart, rtbSelectionLength);
      }
      this.UpdateFormatMenuStates();
    }
 
    protected void UpdateEditMenuStates() 
    {
      bool cut = false;
      bool copy = false;
      bool paste = false;

      System.Windows.Forms.RichTextBox rtb=tmDirectEditGrid.ActiveTextBox;
      if (tmDirectEditGrid.ContainsFocus && rtb!=null) 
      {
        if (rtb.SelectionLength > 0) 
        {
          cut = true;
          copy = true;
        }
        System.Windows.Forms.IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
        if (iData.GetDataPresent(DataFormats.Text)) 
        {
          paste = true;
        }
      }
      commandBindingTable["Cut"].IsEnabled = cut;
      commandBindingTable["Copy"].IsEnabled = copy;
      commandBindingTable["Paste"].IsEnabled = paste;
    }

    protected void UpdateEditAndFormatMenuStates(object sender, EventArgs e) 
    {
      UpdateEditMenuStates();
      this.UpdateFormatMenuStates();
    }

    protected void  OnCut() 
    {
      System.Windows.Forms.RichTextBox rtb=null;
      if (tmDirectEditGrid.ContainsFocus) 
      {
        rtb = tmDirectEditGrid.ActiveTextBox;
      }
      if (rtb!=null) 
      {
        int orgpos = rtb.SelectionStart;
        rtb.Cut();
        rtb.SelectionStart = orgpos;
        rtb.Focus();
        ((TMDirectEditRow)tmDirectEditGrid.GetActiveRow()).RTFTextChanged(rtb);
        UpdateEditMenuStates();
      }
    }

    protected void  OnCopy() 
    {
      System.Windows.Forms.RichTextBox rtb=null;
      if (tmDirectEditGrid.ContainsFocus) 
      {
        rtb = tmDirectEditGrid.ActiveTextBox;
      }
      if (rtb!=null)
      {
        rtb.Copy();
        UpdateEditMenuStates();
      }
    }

    /// <summary>
    /// Edits through a Segment instead of the box's text, so format tags and formatting survive the
    /// insert. The box is then re-rendered with the direction and script settings of that side's
    /// language.
    /// </summary>
    private void InsertTextToRTF(System.Windows.Forms.RichTextBox rtb, bool source, bool rtfpos, int startpos, int length, string newstring) {
      Segment seg = RichTextAdapter.RTF2Segment(rtb.Rtf);
      if (rtfpos) 
      {
        // startpos is converted to a plain-text position when it is an RTF position. length is
        // used unconverted.
        startpos = seg.RTFPosiotion2PlainTextPosition(startpos);
      }

      seg.RemoveString(startpos, length);
      seg.InsertString(startpos, newstring, false, false, false);

      TranslationSegmentStatus tss = new TranslationSegmentStatus();
      Language lang = source ? Document.TMGLobalInfo.LanguagePair.Source : Document.TMGLobalInfo.LanguagePair.Target;
      bool isRtl = RentaZo.Languages.LanguageData.IsRTL(lang);
      bool isCJK = RentaZo.Languages.LanguageData.IsCCJK(lang);
      rtb.Rtf = RichTextAdapter.Segment2RTF(seg, tss, isRtl, isCJK, lang , false, true, false);
    }
    #endregion

    #region TMexport import methods
    /// <summary>
    /// Import needs the memory released first, and reconnects afterwards, which reloads the grid.
    /// </summary>
    protected void OnImport()
    {
      release();
      if (tmDirectEditHandler != null)
      {
        return;
      }
      
      TMGlobalInfo curTMGInfo = Document.TMGLobalInfo;

      if (curTMGInfo == null)
      {
        string mes = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationMemory.TMGlobalSettingsControl.lblTMXImport_LinkClicked.Message");
        MessageBox.Show(mes);
        return;
      }

      TranslationMemoryManager curTranslationMemoryManager = TranslationMemoryManager;
      TMImporter.Import(this.ParentForm, curTMGInfo, RentaZo.TranslationMemory.Import.TMImportSourceFormat.Any, true, false); 

      this.connect();

      UpdateTMMenuStates();
    }
    
    /// <summary>
    /// The filter counts as active if any text criterion is non-empty or the date range is narrower
    /// than the bounds checked below.
    /// </summary>
    private bool isFiltered() 
    {
      QueryFilter QF = Document.QueryFilter;
      if (QF.Authors != null && QF.Authors.Length != 0 )
      {
        return true;
      }
      if (QF.ClientID != null && QF.ClientID.Length != 0 )
      {
        return true;
      }
      if (QF.ProjectID != null && QF.ProjectID.Length != 0 )
      {
        return true;
      }
      if (QF.Domain != null && QF.Domain.Length != 0 )
      {
        return true;
      }
      if (QF.Subject != null && QF.Subject.Length != 0 )
      {
        return true;
      }
      if (QF.SourceWords != null && QF.SourceWords.Length != 0 )
      {
        return true;
      }
      if (QF.TargetWords != null && QF.TargetWords.Length != 0 )
      {
        return true;
      }
      if (QF.ModifiedAfter.Year > 1755
        || QF.ModifiedBefore.Year < 9900)
      {
        return true;
      }
      return false;
    }

    protected void OnExport()
    {
      // Pending edits are committed (with a prompt) before export, so the exported data includes
      // them.
      this.OnCommit(true);

      if(isFiltered()) 
      {
        string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.OnExport.caption");
        // With a remote server at version 3.6.2 or lower, a different warning is shown while a
        // filter is active. The export may then not honor the filter.
        if (!Document.TMGLobalInfo.IsLocal() && ClientSessionManager.Instance.GetServerVersion(Document.TMGLobalInfo.Url).IsVersionEqualOrLess(new RentaZoVersion(3, 6, 2)))
        {
          //the remote server is too old to apply the filter on export
          string bodyNonFiltered = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.OnExport.nonfiltered");
          if (MessageBox.Show(bodyNonFiltered, 
            caption, 
            MessageBoxButtons.OKCancel, 
            MessageBoxIcon.Exclamation, 
            MessageBoxDefaultButton.Button1) != DialogResult.OK)
          {
            return;
          }
        }
        else
        {
          //if the filter is on
          string bodyFiltered = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.OnExport.filtered");
          if (MessageBox.Show(bodyFiltered, 
            caption, 
            MessageBoxButtons.OKCancel, 
            MessageBoxIcon.Exclamation, 
            MessageBoxDefaultButton.Button1) != DialogResult.OK)
          {
            return;
          }        
        }
      }

      TMGlobalInfo curTMGInfo = Document.TMGLobalInfo;

      if (curTMGInfo == null)
      {
        string mes = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.OnExport.message");
        string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.OnExport.caption");
        MessageBox.Show(mes, caption);
        return;
      }

      TranslationMemoryManager curTranslationMemoryManager = TranslationMemoryManager; 
      
      // A local export uses the open query window. A remote export releases the connection and
      // passes the sort and filter so the exporter opens its own window, and then reconnects.
      if (Document.TMGLobalInfo.IsLocal())
      {
        TMXExporter.ExportTMX(this.ParentForm, curTMGInfo, Document.TMDirectEditHandler.QueryWindow, true);
      }
      else
      {
        QueryWindowSortDimension QWSortDim = Document.SortDimension;
        QueryWindowSortOrder QWSortOrder = Document.SortOrder;
        QueryFilter QF = Document.QueryFilter;
        release();
        TMXExporter.ExportTMX(this.ParentForm, curTMGInfo, null, true, preferredWindowSize, QWSortDim, QWSortOrder, QF );

        connect();
        
        UpdateTMMenuStates();
      }
      // Assigns the current begin index back through the setter after export.
      Document.TMDirectEditHandler.QueryWindowBeginIndex = Document.TMDirectEditHandler.QueryWindowBeginIndex;
    }
    #endregion

    #region TM properties methods
    protected void OnProperties()
    {
      TMGlobalInfo curTMGInfo = TMFunctions.Registry.GetInfo(Document.TMGLobalInfo.Guid) ?? Document.TMGLobalInfo;

      // Only local memories can be edited here. Other types only get a message naming their type.
      if(curTMGInfo.TMType == TMType.Local)
      {
        TMCreateForm TMCreateForm = new TMCreateForm(TMCreateFormType.Properties, true);
        StringCollection currentLanguages = new StringCollection();
        currentLanguages.Add(curTMGInfo.LanguagePair.Source.LangCode);
        currentLanguages.Add(curTMGInfo.LanguagePair.Target.LangCode);
        
        TMCreateForm.SourceLanguages = currentLanguages.Cast<string>().ToArray();
        TMCreateForm.TargetLanguages = currentLanguages.Cast<string>().ToArray();
       
        TMCreateForm.LanguagePair = curTMGInfo.LanguagePair;
        TMCreateForm.AuthorInfo = curTMGInfo.AuthorInfo;      
        TMCreateForm.ClientID = curTMGInfo.ClientID;
        TMCreateForm.DefaultDomain = curTMGInfo.DefaultDomain;
        TMCreateForm.DefaultSubject = curTMGInfo.DefaultSubject;
        TMCreateForm.Description = curTMGInfo.Description;
        TMCreateForm.Directory = curTMGInfo.Directory;
        TMCreateForm.TMName = curTMGInfo.Name;
        TMCreateForm.AllowMultipleTranslations = curTMGInfo.MultipleTranslationSetting.AllowForMultipleTranslation;
#if TMCREATEFORM_OLDER_OPTIONS // 136's TMCreateForm has no preferred-author, use-existing or store-formatting field (the memory's TMGlobalInfo keeps no preferred author and always stores formatting)
        TMCreateForm.PreferredAuthor = curTMGInfo.MultipleTranslationSetting.PreferredAuthor;
        TMCreateForm.UseExisting = curTMGInfo.MultipleTranslationSetting.UseExisting;
#endif
        TMCreateForm.ProjectID = curTMGInfo.ProjectID;
#if TMCREATEFORM_OLDER_OPTIONS
        TMCreateForm.StoreFormatting = curTMGInfo.StoreFormatting;
#endif
        TMCreateForm.EntryNumber= curTMGInfo.EntryNumber;

        // Only these six fields are written back. Languages, name, directory and the
        // multiple-translation settings are shown but not saved.
        if(TMCreateForm.ShowDialog(true) == DialogResult.OK)
        {
          curTMGInfo.AuthorInfo = TMCreateForm.AuthorInfo;
          curTMGInfo.ClientID = TMCreateForm.ClientID;
          curTMGInfo.ProjectID = TMCreateForm.ProjectID;
          curTMGInfo.DefaultDomain = TMCreateForm.DefaultDomain;
          curTMGInfo.DefaultSubject = TMCreateForm.DefaultSubject;
          curTMGInfo.Description = TMCreateForm.Description;
          TMFunctions.UpdateLocal(curTMGInfo);
        }

        return;
      }
      else
      {
        string mes = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TranslationMemory.PropertyEditorAssigned.Text");
        string caption = AppDefines.AppName;
        MessageBox.Show(string.Format(mes, curTMGInfo.TMType), caption);
      }
    }
    #endregion

    #region Virtual item methods
    /// <summary>
    /// Opens a new query window on the handler with the document's sort order and filter, then
    /// reloads the grid around the previously active row.
    /// </summary>
    private void createWindow()
    {
      // Opening the query window can take long on large memories, hence the long-operation
      // remoting timeout.
      using (RemotingInvocationContext context = new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.TMLongOperation)) // somebody opened this to view, edit
      {
        tmDirectEditHandler.CreateQueryWindow(preferredWindowSize, Document.SortDimension, Document.SortOrder, Document.QueryFilter, Document.DuplicateRemovalOptions);
      }
      // Determine the first visible row.
      int visibleRowNum = tmDirectEditGrid.ActiveRow >= 0 ? tmDirectEditGrid.ActiveRow : 0;
      int firstVisibleRow = visibleRowNum;
      tmDirectEditGrid.Clear();

      tmDirectEditGrid.VirtualSize = virtualSize = tmDirectEditHandler.AllCount;
      int gridSize = 30;
      // Adjust for the case when the end of the list comes in sight.
      if (firstVisibleRow + gridSize > virtualSize)
      {
        firstVisibleRow = virtualSize - gridSize;
        if (firstVisibleRow < 0)
        {
          firstVisibleRow = 0;
          gridSize = virtualSize;
        }
      }
      setInterval(firstVisibleRow, gridSize, true);
      tmDirectEditGrid.SetWindow(firstVisibleRow, gridSize, sourceSegments, targetSegments, indices, tags);
      
      // Restores the active row that was in place before the window was reloaded.
      tmDirectEditGrid.ActiveRow = visibleRowNum;      
    }

    /// <summary>
    /// Fills sourceSegments, targetSegments, indices and tags with count rows starting at virtual
    /// row beginIdx, walking forward or backward. Local changes kept in history override what the
    /// handler returns. All four lists are rebuilt from empty on every call, so callers must use
    /// them before calling this method again.
    /// </summary>
    private void setInterval(int beginIdx, int count, bool goForward)
    {
      sourceSegments = new SegmentCollection();
      targetSegments = new SegmentCollection();
      indices = new ArrayList();
      tags = new EntryTagList();

      // With no rows at all there is nothing to read, and the four lists stay empty.
      if (virtualSize == 0)
      {
        return;
      }

      // history maps virtual grid rows to real query-window positions, accounting for rows added
      // or deleted locally.
      int realIndex = history.Virtual2Real(beginIdx, tmDirectEditHandler.AllCount);
      int step = goForward ? 1 : -1;

      // A negative result is the complement of the insertion point. Going forward, the next
      // history item is at that point. Going backward, it is the one just before it, which may be
      // -1 and then means no item.
      int historyIndex = history.BinarySearch(realIndex);
      if (historyIndex < 0)
      {
        if (goForward)
        {
          historyIndex = ~historyIndex;
        } else {
          historyIndex = ~historyIndex - 1;
        }
      }

      HistoryItem historyItem = historyIndex >= 0 && historyIndex < history.Count ? history[historyIndex] : null;

      // Each screen row may consume several real positions, because deleted history items and
      // positions past AllCount are skipped until a row is filled.
      for (int i = 0; i < count; i++) // for each screen row
      {
        bool rowFilled = false;
        while (!rowFilled)
        {
          // A history item at this position takes precedence over the handler's stored entry.
          if (historyItem != null && historyItem.Index == realIndex)
          {
            // State -1 marks an item that must not be shown. The position is consumed without
            // filling the row.
            if (historyItem.State != -1)
            {
              rowFilled = true;
              insertEntry(realIndex, historyItem.Key, historyItem.Entry, goForward);
            }
            // not in list, too
            historyIndex += step;
            historyItem = historyIndex >= 0 && historyIndex < history.Count ? history[historyIndex] : null;
          }
          else
          {
            // Positions past AllCount exist only as locally added history items. Without a
            // matching history item they are skipped here.
            if (realIndex < tmDirectEditHandler.AllCount)
            {
              rowFilled = true;
              IQueryWindowItem queryWindowItem = TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, realIndex, goForward);
              insertEntry(realIndex, queryWindowItem.Key, queryWindowItem.Entry, goForward);
            }
          }
          realIndex += step;
        }
      }
    }

    /// <summary>
    /// Going backward prepends, so the four lists stay in ascending row order whichever way they
    /// were filled.
    /// </summary>
    private void insertEntry(int index, int key, TMEntry entry, bool goForward)
    {
      if (goForward)
      {
        sourceSegments.Add(TMEntrySegments.ToGridSegment(entry.SourceSegment));
        targetSegments.Add(TMEntrySegments.ToGridSegment(entry.TargetSegment));
        indices.Add(index);
        tags.Add(key, entry);
      }
      else
      {
        sourceSegments.Insert(0, TMEntrySegments.ToGridSegment(entry.SourceSegment));
        targetSegments.Insert(0, TMEntrySegments.ToGridSegment(entry.TargetSegment));
        indices.Insert(0, index);
        tags.Insert(0, key, entry);
      }
    }

    /// <summary>
    /// Handles the Updating event of the RTF grid.
    /// </summary>
    private void tmDirectEditGrid_Updating(object sender, int layoutStartIndex, bool layoutFromTop)
    {
      // topGridSize and bottomGridSize are how many rows must already be loaded past the layout
      // start in the layout direction. reserve is the extra margin loaded on the opposite side
      // when a new window is requested.
      const int topGridSize = 30;
      const int bottomGridSize = 30;
      const int reserve = 10;
      int windowBeginIndex = tmDirectEditGrid.WindowBeginIndex; // index of first displayed virtual line
      int windowSize = tmDirectEditGrid.WindowSize; // no. of fully visible lines
      // For example, with windowBeginIndex 100, windowSize 20 and layoutStartIndex 105: belowTop
      // is 6 and aboveBot is 15. The start lies inside the loaded window, so only missing rows are
      // appended.
      int belowTop = layoutStartIndex - windowBeginIndex + 1; // number of virtual lines below first displayed line
      int aboveBot = windowSize - belowTop + 1; // number of virtual line above last displayed line
      bool below = belowTop > 0 && aboveBot > 0; // layoutStartIndex visible
      if (below)
      {
        // Enough rows are already loaded when 30 lie in the layout direction, or when the window
        // already reaches the end (laying out from the top) or row 0 (laying out from the bottom).
        if (layoutFromTop ? aboveBot >= topGridSize || aboveBot == virtualSize - layoutStartIndex : belowTop >= bottomGridSize || belowTop == layoutStartIndex + 1) // enough lines
        {
          return;
        }

      }
      int newBeginIndex; // beginning of grid request
      int wantedGridSize;
      if (below)
      {
        if (layoutFromTop)
        {
          // In the example above, laying out from the top requests 15 rows starting at row 120.
          newBeginIndex = layoutStartIndex + aboveBot; // first necessary index
          wantedGridSize = topGridSize - aboveBot; // number of lines needed
          if (newBeginIndex + wantedGridSize > virtualSize) // request limited at end of grid requested
          {
            // Clamps the request so it never reads past virtualSize.
            wantedGridSize = virtualSize - newBeginIndex;
          }
        }
        else
        {
          newBeginIndex = layoutStartIndex - belowTop;
          wantedGridSize = bottomGridSize - belowTop;
          // Going backward from newBeginIndex, at most newBeginIndex + 1 rows exist (rows 0
          // through newBeginIndex).
          if (wantedGridSize > newBeginIndex + 1) // request limited at beginning of grid requested
          {
            wantedGridSize = newBeginIndex + 1;
          }
        }
        // setInterval is called with layoutFromTop as its direction, so rows are appended after or
        // prepended before the current window.
        setInterval(newBeginIndex, wantedGridSize, layoutFromTop); // insert more lines
        tmDirectEditGrid.AddRows(layoutFromTop, wantedGridSize, sourceSegments, targetSegments, indices, tags);
        return;
      } 
      // not below
      int requestBeginIndex = layoutStartIndex - (layoutFromTop ? reserve : bottomGridSize - 1); //extend request to cover window size, if above 0
      int requestEndIndex = layoutStartIndex + (layoutFromTop ? topGridSize : reserve + 1); //similarly at the end, if below virtualSize - 1
      if (requestBeginIndex < 0) // it can be
      {
        requestBeginIndex = 0; // if it happens, request is limited
      }
      if (requestEndIndex > virtualSize)
      {
        requestEndIndex = virtualSize;
      }
      int firstVisibleIndex = windowBeginIndex;
      int lastVisibleIndex = firstVisibleIndex + windowSize;
      // The request ends before the current window, so the whole window is replaced. It is filled
      // backward from requestEndIndex - 1.
      if (requestEndIndex < firstVisibleIndex) // all new rows 
      {
        setInterval(requestEndIndex - 1, requestEndIndex - requestBeginIndex, false); // grid from beginning
        tmDirectEditGrid.SetWindow(requestBeginIndex, requestEndIndex - requestBeginIndex, sourceSegments, targetSegments, indices, tags);
        return;
      }
      if (requestBeginIndex > lastVisibleIndex) // all new rows at the end
      {
        setInterval(requestBeginIndex, requestEndIndex - requestBeginIndex, true);
        tmDirectEditGrid.SetWindow(requestBeginIndex, requestEndIndex - requestBeginIndex, sourceSegments, targetSegments, indices, tags);
        return;
      }
      // The request overlaps the window. Only the parts sticking out above or below it are loaded
      // and added.
      if (requestBeginIndex < firstVisibleIndex) // new row(s) above beginning
      {
        setInterval(firstVisibleIndex - 1, firstVisibleIndex - requestBeginIndex, false); // new lines at beginning
        tmDirectEditGrid.AddRows(false, firstVisibleIndex - requestBeginIndex, sourceSegments, targetSegments, indices, tags);
      }
      if (requestEndIndex > lastVisibleIndex) // new row(s) at end
      {
        setInterval(lastVisibleIndex, requestEndIndex - lastVisibleIndex, true); // new lines at end
        tmDirectEditGrid.AddRows(true, requestEndIndex - lastVisibleIndex, sourceSegments, targetSegments, indices, tags);
      }
    }

    public void MoveToRow(int keyOfEntry)
    {
      // Determine the first visible row.
      int visibleRowNum = tmDirectEditHandler.GetQueryWindowKeyPosition(keyOfEntry);
      tmDirectEditGrid.ScrollToRow(visibleRowNum, true);
    }
    #endregion
    #region File menu methods

    #region New
    
    protected void OnNew()
    {
      // virtualSize counts the rows the grid shows, including uncommitted additions and excluding
      // uncommitted deletions.
      virtualSize++;

      HistoryItem historyItem = new HistoryItem();

      TMGlobalInfo curTMGInfo = Document.TMGLobalInfo;
      historyItem.Entry = new TMEntry(TMEntrySegments.ToEntrySegment(new Segment("")), TMEntrySegments.ToEntrySegment(new Segment("")), false, true,
        Document.Role, DateTime.UtcNow, UserName, curTMGInfo.DefaultSubject, curTMGInfo.DefaultDomain,
        curTMGInfo.ClientID, curTMGInfo.ProjectID);

      // A new entry gets the next position after AllCount, or after the last locally added item if
      // that is already beyond AllCount. This keeps history sorted by Index. For example, with
      // AllCount 50 and one item already added at 50, the next one gets 51.
      historyItem.Index = history.Count > 0 && history[history.Count - 1].Index >= tmDirectEditHandler.AllCount ? history[history.Count - 1].Index + 1 : tmDirectEditHandler.AllCount;
      // Key -1 marks an entry that the memory has not stored yet. It is sent as a New operation at
      // commit.
      historyItem.Key = -1;
      historyItem.State = TokenState.New;

      history.Add(historyItem);

      tmDirectEditGrid.VirtualSize = virtualSize;
      tmDirectEditGrid.ActiveRow = virtualSize - 1;

      UpdateTMMenuStates();
    }
    #endregion
    #region Delete
    
    protected void OnDelete()
    {
      int tmenRow = tmDirectEditGrid.ActiveRow;
      if (tmenRow < 0)
      {
        string msg = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.NoEntrySelected");
        string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.Caption");
        MessageBox.Show(msg, caption);
        return;
      }
      // The history item is marked first, then the grid row is removed. The grid's tag for tmenRow
      // is still needed by Modify.
      this.Modify(this, tmenRow, null, null, DateTime.Now, true);

      tmDirectEditGrid.DeleteRow(tmenRow);
      UpdateTMMenuStates();
    }

    public void Modify(object sender, int sourceIndex, Segment newSourceSegment, Segment newTargetSegment, DateTime modified) 
    {
      TMEntry entry = this.Modify(sender, sourceIndex, newSourceSegment, newTargetSegment, modified, false).Entry;
      
      if (sourceIndex == tmDirectEditGrid.ActiveRow) 
      {
        // update ModifiedAt, ModifiedWho, isCorrected
        chkIsCor.Checked = entry.IsCorrected;
        txtModAt.Text = entry.Modified.ToString();
        txtModBy.Text = entry.UserName;
      }
    }

    /// <summary>
    /// Records a change to the row at grid index sourceIndex in history and returns its item.
    /// Returns null when the row was deleted. A null segment leaves that side unchanged.
    /// </summary>
    private HistoryItem Modify(object sender, int sourceIndex, Segment newSourceSegment, Segment newTargetSegment, DateTime modified, bool doDelete)
    {
      int realIndex = tmDirectEditGrid.GetDisplayedIndex(sourceIndex);
      EntryTag tag = (EntryTag)tmDirectEditGrid.GetTag(sourceIndex);
      
      // retrieve and manage entry in the history
      HistoryItem historyItem;
      int index = history.BinarySearch(realIndex);
      if (index >= 0)
      {
        historyItem = history[index];
      }
      else
      {
        // Inserting at the complement of the search result keeps history sorted by Index, which
        // BinarySearch and setInterval rely on.
        history.Insert(index = ~index, historyItem = new HistoryItem());
        historyItem.Index = realIndex;
        historyItem.Key = tag.Key;

        historyItem.Entry = tag.Entry;
        // Resetting Modified to MinValue makes the check below always stamp the first change with
        // the new time and the current user.
        historyItem.Entry.Modified = DateTime.MinValue;        
      }

      historyItem.Entry.IsCorrected = true;
      // A later time always wins, so an older timestamp never overwrites a newer one.
      if (modified.ToUniversalTime() > historyItem.Entry.Modified)
      {                
        historyItem.Entry.Modified = modified.ToUniversalTime();
        historyItem.Entry.UserName = UserName;

      }    
      if (newSourceSegment != null)
      {
        historyItem.SourceChanged = true;
        historyItem.Entry.ChangeSource(newSourceSegment);
      }
      if (newTargetSegment != null)
      {
        historyItem.Entry.ChangeData(newTargetSegment);
      }
      // A delete passes both segments as null. Only then is the row removed from the count.
      if (doDelete && newSourceSegment == null && newTargetSegment == null)
      {
        virtualSize--;
        // An entry that was added and then deleted before commit never reached the memory, so its
        // history item is simply dropped.
        if (historyItem.State == TokenState.New)
        {
          history.RemoveAt(index);
        } else {
          historyItem.State = TokenState.Deleted;
        }
        // Callers must not touch the deleted row afterwards. The public overload dereferences the
        // result, so it is only used for non-deletes.
        historyItem = null; // row is already deleted
      }
      UpdateTMMenuStates();
      return historyItem;
    }
    
    /// <summary>
    /// blockTextChanged suppresses this handler while the row-change handler fills the boxes.
    /// Otherwise, merely selecting a row would record a modification.
    /// </summary>
    private void txt_TextChanged(object sender, EventArgs e)
    {
      if (blockTextChanged)
      {
        return;
      }
      int tmenRow = tmDirectEditGrid.ActiveRow;
      if (tmenRow == -1)
      {
        return;
      }

      // logically, ModifiedAt is to be modified
      TMEntry entry = Modify(this, tmenRow, null, null, DateTime.Now, false).Entry;
      
      // Update the GUI and the item
      // save Subject, Domain, ProjectID, ClientID
      if (sender == txtSub)
      {
        entry.Subject = txtSub.Text;
      }
      else if (sender == txtDom)
      {
        entry.Domain = txtDom.Text;
      }
      else if (sender == txtPid)
      {
        entry.ProjectID = txtPid.Text;
      }
      else if (sender == txtCid)
      {
        entry.ClientID = txtCid.Text;
      }
      chkIsCor.Checked = true;
      txtModAt.Text = entry.Modified.ToString();
      txtModBy.Text = entry.UserName;        
    }
    #endregion

    #region Commit

    public void OnCommit()
    {
      OnCommit(false);
    }
  
    /// <summary>
    /// Without the prompt, a commit is always carried out.
    /// </summary>
    private bool commitRequired(bool showMessageBox)
    {
      if (!showMessageBox) return true;
      string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.Caption");
      string markMessage = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.CommitChanges");
      return MessageBox.Show(markMessage, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes;      
    }

    /// <summary>
    /// Writes every history item to the memory, then clears history and reloads the window from the
    /// memory. If showMessageBox is true, the user is asked first and may decline.
    /// </summary>
    public void OnCommit(bool showMessageBox)
    {
      if (tmDirectEditHandler == null)
      {
        if (this.showNoConnectionMessageBox)
        {
          string msg = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.NoConnection");
          string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.Caption");
          MessageBox.Show(msg, caption);
        }
        return;
      }
      // Edits still held in the grid's text boxes are pushed into history first, so the emptiness
      // check below sees them.
      tmDirectEditGrid.SaveData();

      if (history.Count == 0 || !commitRequired(showMessageBox))
        return;
    
      // Changes are written in a modification session. The query session is restored after the
      // loop.
      if (!TMDirectEditHelper.SwitchToTMBuildSession(tmDirectEditHandler, Document.Name))
        return;

      try
      {        
        TMEntry entry;
        ArrayList deletedItemKeys = new ArrayList();
        foreach (HistoryItem historyItem in history)
        {          
          entry = historyItem.Entry;

          if (historyItem.State == TokenState.Unchanged)
          {
            tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Modify, entry, historyItem.Index));
          } else if (historyItem.State == TokenState.New)
          {
            tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.New, entry));
          } else if (historyItem.State == TokenState.Deleted)
          {
            // Deletions are collected and sent in one Delete operation (of their rows) after all
            // changes and additions.
            deletedItemKeys.Add(historyItem.Index);
          } else
          {
            throw new Exception("TMDirectEdit: Invalid value of HistoryItem.State");
          }
          
        }
        if (deletedItemKeys.Count > 0)
        {
          int[] keysToDelete = new int[deletedItemKeys.Count];
          for (int i = 0; i < deletedItemKeys.Count; i++)
          {
            keysToDelete[i] = (int) deletedItemKeys[i];
          }
          tmDirectEditHandler.AddOperation(new TMOperation(TMOperation.OpTypes.Delete, keysToDelete, tmDirectEditHandler.AllCount));
        }
        tmDirectEditHandler.CommitOperations(TMOperation.CommitDupeMode.Default);   
      }
      catch (Exception e)
      {
        ExceptionHandler.Instance.Process(TMCompositException.CreateFromTM(Document.Name, RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.ErrorSave"), e));
      }

      tmDirectEditHandler.SwitchToQuerySession(Document.RoleFilterMask);
      history.Clear();
      
      // Keys, AllCount and positions change after a commit, so the grid is rebuilt from a fresh
      // query window.
      createWindow();
      UpdateTMMenuStates();
    }
    #endregion

    #endregion
    #region Grid event handler methods
    
    private void tmDirectEditGrid_ActiveRowChanged(object sender, EventArgs e)
    {
      // The flag stays set while the boxes are filled, so their TextChanged events are ignored.
      blockTextChanged = true;
      if (tmDirectEditGrid.ActiveRow == -1)
      {
        txtID.Text = txtModAt.Text = txtModBy.Text = txtSub.Text = txtDom.Text = txtPid.Text = txtCid.Text = "";
        chkFromAl.Checked = chkIsCor.Checked = false;
      }
      else
      {
        EntryTag curTag = (EntryTag)tmDirectEditGrid.GetTag(tmDirectEditGrid.ActiveRow);
        TMEntry entry = curTag.Entry;
        txtID.Text = curTag.Key.ToString();
        txtModAt.Text = entry.Modified.ToString();
        txtModBy.Text = entry.UserName;
        txtSub.Text = entry.Subject;
        txtDom.Text = entry.Domain;
        txtPid.Text = entry.ProjectID;
        txtCid.Text = entry.ClientID;
        chkFromAl.Checked = entry.FromAlignment;
        chkIsCor.Checked = entry.IsCorrected;
      }
      blockTextChanged = false;
      UpdateEditAndFormatMenuStates(this, null);
    }
    #endregion

    #region Help methods

    /// <summary>
    /// Delete needs an active row, Commit needs pending history, and Properties needs a local
    /// memory.
    /// </summary>
    private void UpdateTMMenuStates()
    {
      bool connected = (tmDirectEditHandler != null);
      bool isLocal =  Document.TMGLobalInfo.IsLocal();

      commandBindingTable["TMNew"].IsEnabled = btnNew.Enabled = connected;
      commandBindingTable["TMDelete"].IsEnabled = btnDelete.Enabled = connected && !(tmDirectEditGrid.ActiveRow < 0);
      commandBindingTable["TMCommit"].IsEnabled = btnCommit.Enabled = connected && history.Count > 0;
      commandBindingTable["TMProperties"].IsEnabled = btnProperties.Enabled = Document.TMGLobalInfo.TMType == TMType.Local;

      // The document's modified count is the number of pending history items.
      Document.CommitNumber = history.Count;
    }

    private void settings()
    {
      try
      {
        TMQuerySettingsDialog tmQuerySettingsDialog = new TMQuerySettingsDialog();

        tmQuerySettingsDialog.SortOrder = Document.SortOrder;
        tmQuerySettingsDialog.SortDimension = Document.SortDimension;
        tmQuerySettingsDialog.QueryFilter = Document.QueryFilter;

        DialogResult dialogResult = tmQuerySettingsDialog.ShowDialog();
        if (dialogResult == DialogResult.Cancel)
        {
          return;
        }
        Document.SortOrder = tmQuerySettingsDialog.SortOrder;
        Document.SortDimension = tmQuerySettingsDialog.SortDimension;
        Document.QueryFilter = tmQuerySettingsDialog.QueryFilter;

        string msg = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.NotSaved");
        string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.Caption");
        // With no pending changes, the window is reloaded at once with the new settings. Otherwise
        // it is reloaded only through a commit. If the user declines, the old window stays until
        // the next reload.
        if (history.Count == 0)
        {
          createWindow();
        }
        else if (MessageBox.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
        {
          OnCommit();
        }
      }
      catch (Exception e)
      {
        string message = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.TMDirectEditControl.settings.message");
        ExceptionHandler.Instance.WrapAndProcess(e, message);
      }
    }

    /// <summary>
    /// Does nothing while a handler is present. If Init fails, the document is closed, and the
    /// later no-connection message on commit is suppressed.
    /// </summary>
    private void connect()
    {
      if (tmDirectEditHandler != null)
        return;

      if (Document.Init(Document.RoleFilterMask, Document.Role))
      {
        tmDirectEditHandler = Document.TMDirectEditHandler;
        createWindow();
      }
      else
      {
        this.showNoConnectionMessageBox = false;
        WindowManager.Instance.OnCloseDocument(this.Document, false);
      }
    }

    /// <summary>
    /// Commits or discards pending changes and then disconnects from the memory. If the user
    /// cancels, the method returns before UnInit and the handler stays connected.
    /// </summary>
    private void release()
    {
      tmDirectEditGrid.SaveData();
      string msg = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.NotSaved2");
      string caption = RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "TMDirectEdit.Caption");
      if (history.Count > 0)
      {
        DialogResult res = MessageBox.Show(msg, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        if (res == DialogResult.Yes)
        {
          // OnCommit rebuilds the window, which is then emptied again below.
          OnCommit();
        }
        else if (res == DialogResult.No)
        {
          history.Clear();
        }
        else
        {
          return;
        }
      }
      Document.UnInit();
      tmDirectEditHandler = null;
      // Clear does not reset VirtualSize, so it is zeroed here to drop the scrollbar.
      tmDirectEditGrid.VirtualSize = 0; // remove vertical scrollbar, clear does not do that
      tmDirectEditGrid.SetWindow(0, 0, new SegmentCollection(), new SegmentCollection(), new ArrayList(), new ArrayList());
    }
    #endregion

    private void btnSettings_Click(object sender, EventArgs e)
    {
      settings();
    }

    private void btnNew_Click(object sender, EventArgs e)
    {
      OnNew();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
      OnDelete();
    }

    private void btnCommit_Click(object sender, EventArgs e)
    {
      OnCommit();
    }

    private void btnExport_Click(object sender, EventArgs e)
    {
      OnExport();
    }

    private void btnImport_Click(object sender, EventArgs e)
    {
      OnImport();
    }

    private void btnProperties_Click(object sender, EventArgs e)
    {
      OnProperties();
    }

    /// <summary>
    /// The position of this document. It should have the type <see cref="RentaZo.Common.DocumentEditPosition"/>,
    /// but pass it as an object to avoid referencing RentaZo.Common.dll.
    /// </summary>
    public object Position
    {
      get 
      {
        // The grid row is virtual, so it is converted to a real position for callers. The setter
        // converts back.
        return new DocumentEditPosition()
          {
            row = history.Virtual2Real(tmDirectEditGrid.ActiveRow, tmDirectEditHandler.AllCount),
            where = tmDirectEditGrid.ActiveColumn,
            charPos = tmDirectEditGrid.ActiveTextBox.SelectionStart
          };
      } 
      set 
      {
        DocumentEditPosition p = (DocumentEditPosition)value;
        tmDirectEditGrid.ActiveColumn = p.where;
        tmDirectEditGrid.ActiveRow = history.Real2Virtual(p.row, tmDirectEditHandler.AllCount);
        tmDirectEditGrid.ActiveTextBox.SelectionStart = p.charPos;
      }
    }

    /// <summary>
    /// Finds the text (in research mode) in this document, starting from the position specified.
    /// </summary>
    /// <param name="searchSettings">Settings for the search byond the starting position. The starting
    /// position itself is in the <see cref="SearchSettings.StartPosition"/> member of the structure.</param>
    /// <param name="text">The text to find.</param>
    /// <param name="from">The starting position of the search.</param>
    /// <param name="limit">The ending position of the search. If it is not given (null), it means
    /// that all translation units must be searched to the end.</param>
    /// <param name="side">0: both sides, 1: source search only, 2: target search only.</param>
    public DocumentEditPosition findNext(SearchSettings searchSettings, string text, 
      DocumentEditPosition from, 
      DocumentEditPosition limit,
      int side)
    {
      // Locally changed entries in history are searched first. Then the stored entries are
      // searched, leaving out positions held in history.
      SearchResult searchResult = null;
      int historyLimit;
      int historyCount; // from historyIndex to historyCount-1

      if (limit != null)
      {
        historyLimit = limit.row;
      }
      else
      {
        historyLimit = tmDirectEditHandler.AllCount;
        
      }

      int beginSegPos=searchSettings.StartSegment;
      int realRow = beginSegPos;

      // When starting in a target segment, the source of the first row was already passed and is
      // skipped.
      bool checkFirstRow = (from != null ? from.where == DocumentEditPosition.TargetSide : false);

      // Look for modified row in history.
      int historyIndex = history.ItemsBefore(realRow);
      if (historyIndex < history.Count && history[historyIndex].Index != realRow)
      {
        realRow = 0;
      }      
      
      historyCount = historyIndex;
      for (; historyCount < history.Count && searchResult == null; historyCount++)
      {
        HistoryItem historyItem = history[historyCount];
        if (historyItem.State != TokenState.Deleted)
        {
          if (side == DocumentEditPosition.SourceSide
            || side == BothSides && ! checkFirstRow)
          {            
            checkFirstRow = true;
            searchResult = this.segmentSearcher.FindTextInSegment(historyItem.Entry.SourceSegment, text, searchSettings, true);          
            if (searchResult == null && side != DocumentEditPosition.SourceSide)
            {
              checkFirstRow = false;
              searchSettings.StartPosition = 0;
              searchResult = this.segmentSearcher.FindTextInSegment(historyItem.Entry.TargetSegment, text, searchSettings, false);
            }
          }
          else
          {
            if (side != DocumentEditPosition.SourceSide)
            {
              checkFirstRow = false;
              searchResult = this.segmentSearcher.FindTextInSegment(historyItem.Entry.TargetSegment, text, searchSettings, false);
            }
          }
          // After the first row, later segments are searched from their start.
          if (searchResult == null)
            searchSettings.StartPosition = 0;
          else
            searchResult.ListPosition = historyItem.Index;
        }
      }

      if (searchResult != null)
      {
        return new DocumentEditPosition() { row = searchResult.ListPosition, charPos = searchResult.RangeStart,
          where=checkFirstRow ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide};
      }

      // In replace-all mode, a search that finds nothing in history restarts once from the top.
      // The flag is cleared first, so the restart happens only once.
      if (ReplaceAll)
      {
        // keep looping ad infintium - stop when we don't find any more replaceable strings.
        ReplaceAll = false;
        from.row = 0;
        from.charPos = 0;
        searchSettings.StartPosition = 0;
        searchSettings.StartSegment = 0;
        return findNext(searchSettings, text, from, limit, side);
      }

      // Search in all segments not in history.
      if (beginSegPos < tmDirectEditHandler.AllCount)
      {
        // Only changed or deleted stored positions are excluded. Added items get -1 in their slot.
        int[] historyList = new int[historyCount - historyIndex];
        for (int i = historyIndex; i < historyCount; i++)
        {
          if (history[i].State != TokenState.New)
          {
            historyList[i - historyIndex] = history[i].Index;
          }
          else
          {
            historyList[i - historyIndex] = -1;
          }
        }
        int historyReachLimit = searchResult == null ? tmDirectEditHandler.AllCount : searchResult.ListPosition;
        SearchResult searchResultAfter = null, searchResultBefore = null;

        //this SearchSetting includes an extra unit for the beginning or
        //end of the searching interval.
        if (side == BothSides || side == DocumentEditPosition.SourceSide)
        {          
          SearchSettings newAfterSearchSettings;
          newAfterSearchSettings = new SearchSettings();
          newAfterSearchSettings.CaseSensitive = searchSettings.CaseSensitive;
          newAfterSearchSettings.OnlyWholeWords= searchSettings.OnlyWholeWords;
          
          // The source search starts at the next row unless the search started in a source
          // segment. The target search starts at the same row.
          newAfterSearchSettings.StartSegment=(from.where == DocumentEditPosition.SourceSide ? searchSettings.StartSegment : searchSettings.StartSegment + 1);
          newAfterSearchSettings.StartPosition = (from.where == DocumentEditPosition.SourceSide ? searchSettings.StartPosition : 0);
          if (newAfterSearchSettings.StartSegment >= historyReachLimit)
          {
            searchResultAfter = null;
          }
          else
          {  
            searchResultAfter = tmDirectEditHandler.FindNext(newAfterSearchSettings, text, true, historyReachLimit, historyList);
          }
        }
        if (side == BothSides || side == DocumentEditPosition.TargetSide)
        {
          SearchSettings newBeforeSearchSettings;
          newBeforeSearchSettings = new SearchSettings();
          newBeforeSearchSettings.CaseSensitive = searchSettings.CaseSensitive;
          newBeforeSearchSettings.OnlyWholeWords = searchSettings.OnlyWholeWords;
          newBeforeSearchSettings.StartSegment = searchSettings.StartSegment;
          newBeforeSearchSettings.StartPosition = (from.where == DocumentEditPosition.TargetSide ? searchSettings.StartPosition : 0);

          searchResultBefore = tmDirectEditHandler.FindNext(newBeforeSearchSettings, text, false, historyReachLimit, historyList);
        }

        if (searchResultAfter != null)
        {
          // Hits before the start position or after the limit are discarded.
          if (searchResultAfter.ListPosition < from.row
            || searchResultAfter.ListPosition == from.row && searchResultAfter.RangeStart < from.charPos
              && from.where == DocumentEditPosition.SourceSide
            || limit != null
              && (searchResultAfter.ListPosition > limit.row
                || searchResultAfter.ListPosition == limit.row && searchResultAfter.RangeStart > limit.charPos))
          {
            searchResultAfter = null;
          }
        }

        if (searchResultBefore != null)
        {
          if (searchResultBefore.ListPosition < from.row
            || searchResultBefore.ListPosition == from.row && searchResultBefore.RangeStart < from.charPos
              && from.where == DocumentEditPosition.TargetSide
            || limit != null
              && (searchResultBefore.ListPosition > limit.row
                || searchResultBefore.ListPosition == limit.row && searchResultBefore.RangeStart > limit.charPos))
          {
            searchResultBefore = null;
          }
        }



        #region seekaac
        // outer segment
        if (searchResultBefore == null && searchResultAfter == null)
        {
          return null;
        }
        if (searchResultBefore == null || searchResultAfter == null)
        {
          DocumentEditPosition result=new DocumentEditPosition();
          result.row = searchResultAfter != null ? searchResultAfter.ListPosition : searchResultBefore.ListPosition;
          result.charPos = searchResultAfter != null ? searchResultAfter.RangeStart : searchResultBefore.RangeStart;
          result.where = (searchResultAfter != null ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide);

          // A hit on a position held in history is stale, so the search continues after it.
          if (Array.IndexOf(historyList, searchResultAfter != null ? ((SearchResult)searchResultAfter).ListPosition : ((SearchResult)searchResultBefore).ListPosition) != -1)
          {
            searchSettings.StartPosition = result.charPos;
            searchSettings.StartSegment = result.row;
            return findNext(searchSettings, text, result, limit, side);
          }
          return result;
        }
        if (searchResultBefore != null && searchResultAfter != null) 
        {
          bool one;
          if (searchResultBefore.ListPosition == searchResultAfter.ListPosition)
          {
            // If both hits are in the same row, the source hit comes first unless the search
            // started in the target of that row.
            one = searchResultAfter.ListPosition != from.row || from.where == DocumentEditPosition.SourceSide;
            //!(something in the same row)
          } else {
            one = Math.Min(((SearchResult) searchResultBefore).ListPosition, ((SearchResult) searchResultAfter).ListPosition) 
              == ((SearchResult)searchResultAfter).ListPosition;
          }

          DocumentEditPosition result=new DocumentEditPosition();
          result.row = one ? searchResultAfter.ListPosition : searchResultBefore.ListPosition;
          result.charPos = one ? searchResultAfter.RangeStart : searchResultBefore.RangeStart;
          result.where = (one ? DocumentEditPosition.SourceSide : DocumentEditPosition.TargetSide);

          if (Array.IndexOf(historyList, one ? searchResultAfter.ListPosition : searchResultBefore.ListPosition) != -1)
          {
            searchSettings.StartPosition = result.charPos;
            searchSettings.StartSegment = result.row;
            return findNext(searchSettings, text, result, limit, side);
          }
          return result;
        }
        #endregion
      }
      return null;
    }


    /// <summary>
    /// Replaces the "length" number of characters with "newValue", on the segment part indicated by "pos".
    /// If "dontSpoilForm" is set, the character count and the character formats remain untouched - the text
    /// is replaced only if the new string fits into its place. Use this option for plaintextish segment
    /// parts.
    /// </summary>
    /// <returns>Whether it was possible to replace, considering dontSpoilForm.</returns>
    /// <param name="askOrWarnIfProblem">Ask the user whether we have to try dontSpoilForm mode
    /// if simple replace failed, or not; and whether to warn if spoiled formatting.
    /// This will lead to a MessageBox in Post-Edit mode.</param>
    public bool Replace(DocumentEditPosition pos, int length, string newValue, bool dontSpoilFormatting, bool matchCase, bool askOrWarnIfProblem, out bool formattingSpoiled)
    {
      //Intentionally retrieve the row again, because we want to make sure that there is
      //no information duplication.
      IQueryWindowItem row = TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, pos.row, true);

      bool isSource = pos.where == DocumentEditPosition.SourceSide;

      Segment newSegment = TMEntrySegments.ToGridSegment(isSource ? row.Entry.SourceSegment : row.Entry.TargetSegment);
      HistoryItem historyItem = history.Find(pos.row);
      if (historyItem != null && historyItem.State != TokenState.Deleted)
      {
        if (isSource)
        {
          newSegment = TMEntrySegments.ToGridSegment(historyItem.Entry.SourceSegment);
        }
        else
        {
          newSegment = TMEntrySegments.ToGridSegment(historyItem.Entry.TargetSegment);
        }
      }

      
      bool replaceok = newSegment.ReplaceInTextWithFormattingAndCasing(newValue, pos.charPos, length, matchCase, dontSpoilFormatting, true, out formattingSpoiled, isRTL(isSource));
      
      if (!replaceok)
      {
        if (askOrWarnIfProblem)
        {
          if (MessageBox.Show(RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "FindReplace.SpoilFormattingQuestion"),
            RentaZo.Common.RentaZoResourceManager.Instance.GetString(System.Reflection.Assembly.GetExecutingAssembly(), "FindReplace.Caption"),
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            // The retry runs only if the user agrees. It passes false as the argument that was
            // true in the first attempt.
            replaceok = newSegment.ReplaceInTextWithFormattingAndCasing(newValue, pos.charPos, length, matchCase, dontSpoilFormatting, false, out formattingSpoiled, isRTL(isSource));
          }        
        }
      }

      SimpleDelegate scroller = delegate()
      {
        //In between findNext and Replace the row may be scrolled, so the grid is reset on
        //TMDirectEdit.
        tmDirectEditGrid.ActiveRow = history.Real2Virtual(pos.row, tmDirectEditHandler.AllCount);
        //TMDirectEditGrid does not refresh the segments if the grid has performed a full layout. We have
        //to refresh the segments to show the replacement.
        tmDirectEditGrid.SetActualRowSegments(isSource ? newSegment : null,
          isSource ? null : newSegment);
      };
      // The grid is updated through Invoke, because Replace may be called off the UI thread.
      this.Invoke(scroller);
      return replaceok;
    }

    public void StartSearch()
    {
      ((TMDirectEditRow)tmDirectEditGrid.GetActiveRow()).SaveData();
    }

    public void EndOfFindReplaceOperation()
    {
      //nothing to do for TM: no helper row to be deleted
    }

    /// <summary>
    /// Shows the "position" as found (setting tmDirectEditGrid.ActiveRow, -Column and -TextBox),
    /// selecting the "text" in sourceTextBox or targetTextbox depending on the information in "position".
    /// </summary>
    public void ShowMatch(DocumentEditPosition position, string text)
    {
      if (tmDirectEditGrid.ActiveTextBox!=null)
        tmDirectEditGrid.ActiveTextBox.SelectionLength=0;
      tmDirectEditGrid.ActiveColumn = position.where == DocumentEditPosition.SourceSide ? 1 : 2;
      // The match position is real, so it is converted to the grid's virtual row.
      tmDirectEditGrid.ActiveRow = history.Real2Virtual(position.row, tmDirectEditHandler.AllCount); //activerow vs real
      //Display the found item and select it.
      Segment seg = position.where == DocumentEditPosition.SourceSide ? tmDirectEditGrid.ActiveSourceSegment : tmDirectEditGrid.ActiveTargetSegment;
      int selectionStart = seg.PlainTextPosition2RTFPosition(position.charPos);
      // The end position uses a separate conversion from the start.
      int selectionLength = seg.PlainTextPosition2RTFPosition2(position.charPos + text.Length) - selectionStart;

      tmDirectEditGrid.ActiveTextBox.Select(selectionStart, selectionLength);
    }

    /// <summary>
    /// "Fills in" the QueryBeginIndex and -sortOrder and -dimension, -filter and -tmGlobalInfo items based
    /// on the TM's properties, and the current cursor position. Warns the user if there are unsaved changes.
    /// </summary>
    public void OnBeforeFindReplaceListing(out RentaZo.TranslationMemory.Common.QueryFilter queryFilter, out RentaZo.TranslationMemory.Common.QueryWindowSortDimension sortDimension, out RentaZo.TranslationMemory.Common.QueryWindowSortOrder sortOrder, out RentaZo.TranslationMemory.Common.TMGlobalInfo tmGlobalInfo)
    {
      try
      {
        // Changes are committed before listing, so the search runs on stored data.
        this.OnCommit(true);
      }
      catch (Exception e)
      {
        ExceptionHandler.Instance.Process(TMCompositException.CreateFromTM(this.Document.Name, "Saving back to the translation memory failed.", e));
      }
      queryFilter = Document.QueryFilter;
      sortDimension = Document.SortDimension;
      sortOrder = Document.SortOrder;
      tmGlobalInfo = Document.TMGLobalInfo;
    }

    public string SelectedText
    {
      get 
      {
        if (tmDirectEditGrid.ActiveTextBox==null)
          return null;
        if (tmDirectEditGrid.ActiveTextBox.SelectionLength == 0)
          return null;
        return tmDirectEditGrid.ActiveTextBox.SelectedText;
      }
    }

    /// <summary>
    /// Save the actual segment into the local copy - needed when only the source segment is changed using Find/Replace.
    /// </summary>
    public void SaveActualSegment()
    {
      tmDirectEditGrid.SaveData();
    }

    public RentaZo.Controls.IEditableControl DedicatedEditable
    {
      get
      {
        return tmDirectEditGrid;
      }
    }

    public override bool SupportsAddTerm
    {
      get
      {
        return true;
      }
    }

    public override bool SupportsBasicFormatting
    {
      get
      {
        return true;
      }
    }

    private void btnHelp_Click(object sender, System.EventArgs e)
    {
      RentaZo.Controls.HelpHelper.ShowHelp("en_x5.html");
    }
  }
}
