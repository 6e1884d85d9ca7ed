/*
 * Edits a two-level list of translation pairs. mainList1 and mainList2 hold, for each named group,
 * a container of source strings and a matching container of destination strings at the same
 * positions. lstMain shows the group names sorted, and each handler maps the selected name back to
 * its position with FindName. Selecting a group fills the grid from its pair of inner lists. The
 * add, change and delete handlers for groups and for pairs keep both containers, the list box and
 * dataTable1 in step, then raise ListChanged. MainList1 must be set before MainList2, because
 * setting MainList2 selects a row and that runs changeMainList against mainList1.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using System.Globalization;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Framework;

namespace RentaZo.TranslationEnvironment.GUI
{
	[RentaZoLocalized]
	public class SettingsControlEx : UserControl
	{
        
		#region Private members
        private System.ComponentModel.Container components;
        private System.Windows.Forms.TextBox txtMain;
        private System.Windows.Forms.Button btnMainDel;
        private System.Windows.Forms.Button btnMainAdd;
        private System.Windows.Forms.Label childLabel;
        private System.Windows.Forms.Label mainLabel;
        
        private System.Windows.Forms.ListBox lstMain;
        
        /// <summary>
        /// Parallel group containers: the group at index i of mainList1 holds the sources and the
        /// group at index i of mainList2 holds their destinations, so every edit applies the same
        /// index to both.
        /// </summary>
        private ListContainer mainList1;
        private ListContainer mainList2;
        /// <summary>
        /// Passed back unchanged with every ListChanged event, so one handler can tell which
        /// instance raised it.
        /// </summary>
        private int controlNumber;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Button btnMainChange;
        private int maxChildElement;
        #endregion
        #region Events and delegates
        /// <summary>
        /// signalListChanged ignores the returned bool; mainList is true for group edits and false
        /// for edits of pairs inside a group.
        /// </summary>
        public delegate bool ListChangedEventHandler(object sender,bool mainList,int controlNumber);
        public delegate void PreviewRequestHandler(object sender);
        public event ListChangedEventHandler ListChanged;
        public event PreviewRequestHandler PreviewRequested;
        #endregion
        #region Public properties
        public ListContainer MainList1
        {
            set
            {
                // A null value is ignored and the previous container stays in place.
                if(value!=null)
                    mainList1=value;
            }
            get
            {
                return mainList1;
            }
        }
        public ListContainer MainList2
        {
            set
            {
                // A null value is ignored, and the list box is left as it was.
                if(value!=null)
                {
                    mainList2=value;
                    lstMain.Items.Clear();
                    foreach(object ob in value.Names)
                        lstMain.Items.Add(ob);
                    // Selecting index 0 fires SelectedIndexChanged, which runs changeMainList;
                    // because lstMain is sorted, this is the alphabetically first name, not
                    // necessarily the first stored group.
                    if(lstMain.Items.Count>0)
                        lstMain.SelectedIndex=0;
                    else
                    {
                        // With no groups there is nothing to edit, so every edit button except
                        // group Add is disabled and all text boxes and the grid are emptied.
                        btnMainDel.Enabled=false;
                        btnMainChange.Enabled=false;
                        btnAdd.Enabled=false;
                        btnChange.Enabled=false;
                        btnDel.Enabled=false;
                        txtMain.Text=null;
                        dataSet1.Tables[0].Clear();
                        txtSource.Text="";
                        txtDest.Text="";
                        
                    }
                }
            }
            get
            {
                return mainList2;
            }
        }
        
        #endregion
       
        #region Public functions
        public Label ChildLabel 
		{ 
			get {return childLabel;} 
            set {childLabel=value;}
		}
		public Label MainLabel 
		{ 
			get {return mainLabel;} 
            set {mainLabel=value;}
		} 
	
		/// <summary>
		/// Reads and writes only the Enabled state of the Preview button.
		/// </summary>
		public bool BtnPreview 
		{ 
			get {return btnPreview.Enabled;} 
            set {btnPreview.Enabled=value;}
		}
        public int ControlNumber
        {
            set{controlNumber=value;}
            get{return controlNumber;}
        }
        public int MaxChildElement
        {
            set{maxChildElement=value;}
        }
        /// <summary>
        /// Zero means no limit in addMain; any other value caps the number of groups.
        /// </summary>
        public int MaxMainElement
        {
            set{maxMainElement=value;}
        }
        
        #endregion

        /// <summary>
        /// Read-only grid bound to dataTable1; its row order must match the order of the selected
        /// group's inner lists, because row indexes are used directly as list indexes.
        /// </summary>
        public System.Windows.Forms.DataGrid dataGrid;
        private System.Data.DataSet dataSet1;
        private System.Data.DataTable dataTable1;
        private System.Data.DataColumn dataColumn1;
        private System.Data.DataColumn dataColumn2;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        /// <summary>
        /// The group limit set through MaxMainElement; 0 lets addMain add without limit.
        /// </summary>
        private int maxMainElement;
        private System.Windows.Forms.Label lblSource;
        private System.Windows.Forms.Label lblDestination;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnChange;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.TextBox txtSource;
        private System.Windows.Forms.TextBox txtDest;

        #region Constructor
        public SettingsControlEx()
		{
			InitializeComponent();
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );
           

            // The cast assumes the grid's second child control is its vertical scroll bar. Showing
            // or hiding that bar changes the usable width without resizing the grid, so its
            // VisibleChanged event also reruns the column sizing.
            this.vs = (System.Windows.Forms.VScrollBar)this.dataGrid.Controls[1];
            this.vs.VisibleChanged += new EventHandler(this.dataGrid_SizeChanged);

		}
        #endregion

        /// <summary>
        /// Places controls from the bottom up using the control's current size, then sets anchors
        /// so later resizes keep those distances. With the designer height 376, txtMain goes to
        /// 376-56-16 = 304 and the group buttons to 304-24-8 = 272, the same as the designer
        /// layout. It is public, so a host can run it before Load; OnLoad then skips it.
        /// </summary>
        public void InitNastyLayout()
        {
            this.txtMain.Top = this.Height - this.txtMain.Height - 16;
            this.btnMainAdd.Top = this.txtMain.Top - this.btnMainAdd.Height - 8;
            this.btnMainChange.Top = this.txtMain.Top - this.btnMainChange.Height - 8;
            this.btnMainDel.Top = this.txtMain.Top - this.btnMainDel.Height - 8;
            // The list fills the gap between its top and the button row, keeping a 16 pixel
            // margin.
            this.lstMain.Height = this.btnMainAdd.Top - this.lstMain.Top - 16;

            this.txtDest.Top = this.Height - this.txtDest.Height - 16;
            this.txtDest.Width = this.Width - this.txtDest.Left - 8;
            this.txtSource.Top = this.txtDest.Top - this.txtSource.Height - 14;
            this.txtSource.Width = this.Width - this.txtSource.Left - 8;
            this.lblDestination.Top = this.Height - this.lblSource.Height - 17;
            this.lblSource.Top = this.lblDestination.Top - this.lblSource.Height - 9;

            this.btnAdd.Top = this.txtSource.Top - this.btnAdd.Height - 8;
            this.btnChange.Top = this.txtSource.Top - this.btnChange.Height - 8;
            this.btnDel.Top = this.txtSource.Top - this.btnDel.Height - 8;
            // The grid gets the height left above the pair buttons, with a 24 pixel gap.
            this.dataGrid.Height = this.btnAdd.Top - this.dataGrid.Top - 24;
            this.dataGrid.Width = this.Width - this.dataGrid.Left - 8;

            this.btnPreview.Left = this.Width - this.btnPreview.Width - 8;

            this.lstMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnMainAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnMainChange.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnMainDel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtMain.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnPreview.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnDel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnChange.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblSource.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDestination.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtDest.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.txtSource.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            // Enables the column sizing in dataGrid_SizeChanged and stops OnLoad from running the
            // layout a second time.
            anchorsReady = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs only when the host has not already called InitNastyLayout.
            if (!anchorsReady)
            {
                InitNastyLayout();
            }
        }

        /// <summary>
        /// Splits the grid's inner width evenly between the two columns. It does nothing until the
        /// layout has run. For example, width 280 with a 17 pixel scroll bar and a row header width
        /// of 0 gives (280-4-17-0)/2 = 129 for each column, using integer division.
        /// </summary>
        private void dataGrid_SizeChanged(object sender, EventArgs e)
        {
            if (anchorsReady)
            {
                int vswid = 0;
                if (vs.Visible)
                {
                    vswid = this.vs.Width;
                }

                this.dataGridTextBoxColumn1.Width = (int)((this.dataGrid.Size.Width-4-vswid-this.dataGrid.RowHeaderWidth) / 2);
                this.dataGridTextBoxColumn2.Width = (int)((this.dataGrid.Size.Width-4-vswid-this.dataGrid.RowHeaderWidth) / 2);
                // When the grid's first child control is visible, the first column width is raised
                // and restored, leaving it unchanged, and Update is called so the grid redraws
                // with the new widths.
                if (this.dataGrid.Controls[0].Visible)
                {
                    this.dataGrid.TableStyles[0].GridColumnStyles[0].Width += 1;
                    this.dataGrid.TableStyles[0].GridColumnStyles[0].Width -= 1;
                    this.dataGrid.Update();
                }

            }
        }

        private VScrollBar vs;
        /// <summary>
        /// Set by txtMain_TextChanged after it removes a line break, so the next Leave of txtMain
        /// skips the apply prompt once.
        /// </summary>
        private bool dontHandleFocusLost;
        private bool anchorsReady;
        #region Dispose method
        protected override void Dispose( bool disposing ) 
		{
			if( disposing ) 
			{
				if(components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
        #endregion
      
        #region Win Desinger Code
        /// <summary>
        /// The DataGrid's table style has MappingName "Table1", the same as dataTable1's TableName,
        /// so its two text-box columns apply to the Source and Destination columns. Both data
        /// columns reject DBNull and default to "". lstMain has Sorted set, which is why the
        /// handlers find groups by name rather than by list-box index.
        /// </summary>
        private void InitializeComponent() 
		{
            this.txtMain = new System.Windows.Forms.TextBox();
            this.btnMainDel = new System.Windows.Forms.Button();
            this.btnMainAdd = new System.Windows.Forms.Button();
            this.childLabel = new System.Windows.Forms.Label();
            this.lstMain = new System.Windows.Forms.ListBox();
            this.mainLabel = new System.Windows.Forms.Label();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnMainChange = new System.Windows.Forms.Button();
            this.dataGrid = new System.Windows.Forms.DataGrid();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataSet1 = new System.Data.DataSet();
            this.lblSource = new System.Windows.Forms.Label();
            this.lblDestination = new System.Windows.Forms.Label();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnChange = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.txtDest = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtMain
            // 
            this.txtMain.Location = new System.Drawing.Point(8, 304);
            this.txtMain.Multiline = true;
            this.txtMain.Name = "txtMain";
            this.txtMain.Size = new System.Drawing.Size(280, 56);
            this.txtMain.TabIndex = 6;
            this.txtMain.TextChanged += new System.EventHandler(this.txtMain_TextChanged);
            this.txtMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtMain_KeyDown);
            this.txtMain.Leave += new System.EventHandler(this.txtMain_Leave);
            // 
            // btnMainDel
            // 
            this.btnMainDel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
            this.btnMainDel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnMainDel.Location = new System.Drawing.Point(200, 272);
            this.btnMainDel.Name = "btnMainDel";
            this.btnMainDel.Size = new System.Drawing.Size(88, 24);
            this.btnMainDel.TabIndex = 5;
            this.btnMainDel.Text = "D&elete";
            this.btnMainDel.Click += new System.EventHandler(this.btnMainDel_Click);
            // 
            // btnMainAdd
            // 
            this.btnMainAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
            this.btnMainAdd.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnMainAdd.Location = new System.Drawing.Point(8, 272);
            this.btnMainAdd.Name = "btnMainAdd";
            this.btnMainAdd.Size = new System.Drawing.Size(88, 24);
            this.btnMainAdd.TabIndex = 3;
            this.btnMainAdd.Text = "&Add";
            this.btnMainAdd.Click += new System.EventHandler(this.btnMainAdd_Click);
            // 
            // childLabel
            // 
            this.childLabel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.childLabel.Location = new System.Drawing.Point(304, 8);
            this.childLabel.Name = "childLabel";
            this.childLabel.Size = new System.Drawing.Size(200, 24);
            this.childLabel.TabIndex = 7;
            // 
            // lstMain
            // 
            this.lstMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lstMain.HorizontalScrollbar = true;
            this.lstMain.ItemHeight = 15;
            this.lstMain.Location = new System.Drawing.Point(8, 40);
            this.lstMain.Name = "lstMain";
            this.lstMain.Size = new System.Drawing.Size(280, 214);
            this.lstMain.Sorted = true;
            this.lstMain.TabIndex = 2;
            this.lstMain.SelectedIndexChanged += new System.EventHandler(this.lstMain_SelectedIndexChanged);
            // 
            // mainLabel
            // 
            this.mainLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.mainLabel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.mainLabel.Location = new System.Drawing.Point(8, 8);
            this.mainLabel.Name = "mainLabel";
            this.mainLabel.Size = new System.Drawing.Size(280, 24);
            this.mainLabel.TabIndex = 1;
            // 
            // btnPreview
            // 
            this.btnPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
            this.btnPreview.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnPreview.Location = new System.Drawing.Point(504, 8);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(80, 24);
            this.btnPreview.TabIndex = 7;
            this.btnPreview.Text = "&Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnMainChange
            // 
            this.btnMainChange.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
            this.btnMainChange.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnMainChange.Location = new System.Drawing.Point(104, 272);
            this.btnMainChange.Name = "btnMainChange";
            this.btnMainChange.Size = new System.Drawing.Size(88, 24);
            this.btnMainChange.TabIndex = 4;
            this.btnMainChange.Text = "C&hange";
            this.btnMainChange.Click += new System.EventHandler(this.btnMainChange_Click);
            // 
            // dataGrid
            // 
            this.dataGrid.CaptionVisible = false;
            this.dataGrid.DataMember = "";
            this.dataGrid.DataSource = this.dataTable1;
            this.dataGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid.Location = new System.Drawing.Point(304, 40);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.PreferredColumnWidth = 118;
            this.dataGrid.ReadOnly = true;
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new System.Drawing.Size(280, 216);
            this.dataGrid.TabIndex = 8;
            this.dataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            this.dataGrid.SizeChanged += new System.EventHandler(this.dataGrid_SizeChanged);
            this.dataGrid.CurrentCellChanged += new System.EventHandler(this.dataGridSelectionChanged);
            this.dataGrid.Click += new System.EventHandler(this.dataGridSelectionChanged);
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2});
            this.dataTable1.TableName = "Table1";
            // 
            // dataColumn1
            // 
            this.dataColumn1.AllowDBNull = false;
            this.dataColumn1.ColumnName = "Source";
            this.dataColumn1.DefaultValue = "";
            // 
            // dataColumn2
            // 
            this.dataColumn2.AllowDBNull = false;
            this.dataColumn2.ColumnName = "Destination";
            this.dataColumn2.DefaultValue = "";
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dataGrid;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1,
            this.dataGridTextBoxColumn2});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "Table1";
            this.dataGridTableStyle1.SelectionBackColor = System.Drawing.Color.Blue;
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Source";
            this.dataGridTextBoxColumn1.MappingName = "Source";
            this.dataGridTextBoxColumn1.NullText = "";
            this.dataGridTextBoxColumn1.Width = 120;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Destination";
            this.dataGridTextBoxColumn2.MappingName = "Destination";
            this.dataGridTextBoxColumn2.NullText = "";
            this.dataGridTextBoxColumn2.Width = 120;
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "NewDataSet";
            this.dataSet1.Locale = new System.Globalization.CultureInfo("hu-HU");
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1});
            // 
            // lblSource
            // 
            this.lblSource.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblSource.Location = new System.Drawing.Point(304, 304);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(96, 23);
            this.lblSource.TabIndex = 12;
            this.lblSource.Text = "&Source";
            // 
            // lblDestination
            // 
            this.lblDestination.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblDestination.Location = new System.Drawing.Point(304, 336);
            this.lblDestination.Name = "lblDestination";
            this.lblDestination.Size = new System.Drawing.Size(96, 23);
            this.lblDestination.TabIndex = 14;
            this.lblDestination.Text = "Des&tination";
            // 
            // btnDel
            // 
            this.btnDel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnDel.Location = new System.Drawing.Point(496, 272);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(88, 24);
            this.btnDel.TabIndex = 11;
            this.btnDel.Text = "De&lete";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnChange
            // 
            this.btnChange.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnChange.Location = new System.Drawing.Point(400, 272);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(88, 24);
            this.btnChange.TabIndex = 10;
            this.btnChange.Text = "Chan&ge";
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnAdd.Location = new System.Drawing.Point(304, 272);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(88, 24);
            this.btnAdd.TabIndex = 9;
            this.btnAdd.Text = "A&dd";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // txtSource
            // 
            this.txtSource.Location = new System.Drawing.Point(400, 304);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(184, 21);
            this.txtSource.TabIndex = 13;
            this.txtSource.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSource_KeyDown);
            // 
            // txtDest
            // 
            this.txtDest.Location = new System.Drawing.Point(400, 336);
            this.txtDest.Name = "txtDest";
            this.txtDest.Size = new System.Drawing.Size(184, 21);
            this.txtDest.TabIndex = 15;
            this.txtDest.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDest_KeyDown);
            // 
            // SettingsControlEx
            // 
            this.Controls.Add(this.txtDest);
            this.Controls.Add(this.txtSource);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblDestination);
            this.Controls.Add(this.lblSource);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnMainAdd);
            this.Controls.Add(this.btnMainDel);
            this.Controls.Add(this.btnMainChange);
            this.Controls.Add(this.lstMain);
            this.Controls.Add(this.mainLabel);
            this.Controls.Add(this.txtMain);
            this.Controls.Add(this.childLabel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.Name = "SettingsControlEx";
            this.Size = new System.Drawing.Size(592, 376);
            this.Load += new System.EventHandler(this.SettingsControlEx_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion
       
        #region Functions of Controls
        /// <summary>
        /// Reloads the grid and text boxes for the group selected in lstMain. The sorted list-box
        /// index is mapped to the stored index by name. For example, if the stored order is
        /// "Beta","Alpha", list row 0 ("Alpha") maps to stored index 1, and index 1 is then used in
        /// both containers.
        /// </summary>
        private void changeMainList()
        {
            int selectedInAll=-1;
        
            if(lstMain.SelectedIndex>=0)
            {
                selectedInAll=mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if(selectedInAll>=0 && mainList2!=null)
                {
                    ListContainer temp1=(ListContainer)mainList1.List[selectedInAll];
                    ListContainer temp2=(ListContainer)mainList2.List[selectedInAll];
                    
                    if(temp1.List.Count!=0)
                    {
                        // The table is emptied and then refilled one row per inner entry; row
                        // index i ends up matching entry i of both inner lists.
                        dataSet1.Tables[0].Clear();
                        object[] row =new object[2];
                        for(int index=0;index<temp1.List.Count;index++)
                        {
                            row[0] = temp1.List[index];
                            row[1] = temp2.List[index];
                               
                            dataSet1.Tables[0].BeginLoadData();
                            dataSet1.Tables[0].LoadDataRow(row, true);
                            dataSet1.Tables[0].EndLoadData();
                               
                        }
                        // A negative current row, meaning no row is selected yet, is treated as
                        // row 0 so the text boxes still show the first pair.
                        int cur = dataGrid.CurrentRowIndex;
                        if(cur < 0)
                            cur = 0;
                        txtSource.Text=temp1.List[cur].ToString();
                        txtDest.Text=temp2.List[cur].ToString();
                        btnMainDel.Enabled=true;
                        btnMainChange.Enabled=true;
                        btnAdd.Enabled=true;
                        btnDel.Enabled=true;
                        btnChange.Enabled=true;
                    }
                    else
                    {
                        // In an empty group only Add is useful, so Delete and Change are disabled.
                        dataSet1.Tables[0].Clear();
                        txtSource.Text="";
                        txtDest.Text="";
                        btnAdd.Enabled=true;
                        btnDel.Enabled=false;
                        btnChange.Enabled=false;
                    }
                    // When the group limit is already reached, group Add is disabled. With a limit
                    // of 0 this cannot fire, because this branch needs at least one group.
                    if(mainList1.List.Count==maxMainElement)
                        btnMainAdd.Enabled=false;
                    txtMain.Text=lstMain.Items[lstMain.SelectedIndex].ToString();
                }

            }
           
        }
        /// <summary>
        /// Adds a new, empty group named by txtMain to both containers. It requires the name to be
        /// non-empty and not already used, and the group count to be under a nonzero limit. The new
        /// name is then selected in the list box, which reloads the grid through changeMainList.
        /// </summary>
        private void addMain()
        {
            if(mainList1.FindName(txtMain.Text)==-1 && txtMain.Text!="" && txtMain.Text!=null)
            {
                if((maxMainElement!=0 && mainList1.List.Count<maxMainElement) || maxMainElement==0)
                {
                    ListContainer temp1=new ListContainer();
                    temp1.Name=txtMain.Text;
                    ListContainer temp2=new ListContainer();
                    temp2.Name=txtMain.Text;
                    mainList1.Add(temp1,temp1.Name);

                    mainList2.Add(temp2,temp2.Name);
                    lstMain.Items.Add(txtMain.Text);
                    // The list box is sorted, so the new name's position is found by a search
                    // instead of assuming it is the last row.
                    for(int i=0;i<lstMain.Items.Count;i++)
                    {
                        if(lstMain.Items[i].ToString()==txtMain.Text)
                        {
                            lstMain.SelectedIndex=i;
                        }
                    }
                    
                    btnMainDel.Enabled=true;
                    btnMainChange.Enabled=true;
                    if(mainList1.List.Count==maxMainElement)
                        btnMainAdd.Enabled=false;
                    signalListChanged(true);
                }
                else if(maxMainElement==0 || mainList1.List.Count>=maxMainElement)
                {
                    string msg=RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ListFull.Text");
                    String cap=AppDefines.AppName;
                    MessageBox.Show(this.ParentForm,msg,cap,MessageBoxButtons.OK,MessageBoxIcon.Error);
                }
            }
            else if(mainList1.FindName(txtMain.Text)!=-1)
            {
                string msg=RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                String cap=AppDefines.AppName;
                MessageBox.Show(this.ParentForm,msg,cap,MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
            
            else
            {
                string msg=RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                String cap=AppDefines.AppName;
                MessageBox.Show(this.ParentForm,msg,cap,MessageBoxButtons.OK,MessageBoxIcon.Error);
                
            }


        }
        /// <summary>
        /// Renames the selected group to the text in txtMain. Renaming to the same name is rejected
        /// with the Already message, because FindName then finds the group itself.
        /// </summary>
        private void saveMainChange()
        {
            if(mainList1.FindName(txtMain.Text)==-1 && txtMain.Text!="" && txtMain.Text!=null)
            {
                if(lstMain.SelectedIndex>=0)
                {
                    int selectedInAll=mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                    if(selectedInAll>=0)
                    {
                        ListContainer temp1=(ListContainer)mainList1.List[selectedInAll];
                        temp1.Name=txtMain.Text;
                        // The renamed group is removed and appended to the end of both containers
                        // at once, so the two containers keep the same group order after the
                        // rename.
                        mainList1.RemoveAt(selectedInAll);
                        mainList1.Add(temp1,temp1.Name);
                        ListContainer temp2=(ListContainer)mainList2.List[selectedInAll];
                        temp2.Name=txtMain.Text;
                        mainList2.RemoveAt(selectedInAll);
                        mainList2.Add(temp2,temp2.Name);
                     
                        // The name is removed and re-added so the sorted list box places it
                        // correctly, then it is selected again by a search.
                        lstMain.Items.RemoveAt(lstMain.SelectedIndex);
                        lstMain.Items.Add(txtMain.Text);
                        for(int i=0;i<lstMain.Items.Count;i++)
                        {
                            if(lstMain.Items[i].ToString()==txtMain.Text)
                            {
                                lstMain.SelectedIndex=i;
                            }
                        }
                        signalListChanged(true);
                    }
                }

            }
            else if(mainList1.FindName(txtMain.Text)!=-1)
            {
                string msg=RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Already.Text");
                String cap=AppDefines.AppName;
                MessageBox.Show(this.ParentForm,msg,cap,MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
            else
            {
                string msg=RentaZoResourceManager.Instance.GetString("TranslationEnvironment.EmptyItem.Text");
                String cap=AppDefines.AppName;
                MessageBox.Show(this.ParentForm,msg,cap,MessageBoxButtons.OK,MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Deletes the selected group from both containers at the same index and from the list box.
        /// The selection moves to the previous row, or stays at row 0 while groups remain.
        /// </summary>
        private void deleteMain()
        {
            int oldSelectedIndex=lstMain.SelectedIndex;
            if(lstMain.SelectedIndex>=0)
            {
                int selectedInAll=mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                if(selectedInAll>=0)
                {
                    mainList1.RemoveAt(selectedInAll);
                    
                    mainList2.RemoveAt(selectedInAll);
                    lstMain.Items.RemoveAt(lstMain.SelectedIndex);
                    
                    
                    if(oldSelectedIndex>=1)
                    {
                        lstMain.SelectedIndex=oldSelectedIndex-1;
                    }
                    else if((oldSelectedIndex==0) && (mainList1.List.Count>=1))
                    {
                        lstMain.SelectedIndex=0;
                    }
                    // With no groups left, everything except group Add is disabled and the grid
                    // and text boxes are cleared, the same as loading an empty MainList2.
                    if(mainList1.List.Count==0)
                    {
                        btnMainDel.Enabled=false;
                        btnMainChange.Enabled=false;
                        btnAdd.Enabled=false;
                        btnChange.Enabled=false;
                        btnDel.Enabled=false;
                        txtMain.Text=null;
                        dataSet1.Tables[0].Clear();
                        txtSource.Text="";
                        txtDest.Text="";
                    }
                    // A deletion always leaves the count below the limit, so group Add is enabled
                    // again.
                    this.btnMainAdd.Enabled=true;
                    signalListChanged(true);
                }
                
            }
            
        }
        
        
            #region Enable/Disable lists
        /// <summary>
        /// Marks the group list by painting its background red; FillWhite restores it.
        /// </summary>
        public void FillRed(bool mainList)
        {
            lstMain.BackColor=Color.Red;
        }
        public void FillWhite()
        {
            lstMain.BackColor=Color.White;
        }
        #endregion
        #endregion
        #region Events of Controls
        //elveszti a focust,legyen egy olyan messagebox ami megkerdezi h.
        private void txtMain_Leave(object sender, System.EventArgs e)
        {
            // The Leave that follows a line-break removal is skipped once, so the prompt below
            // does not appear.
            if (dontHandleFocusLost)
            {
                dontHandleFocusLost = false;
                return;
            }
            if((lstMain.SelectedIndex>=0))
            {
                int foundIndex=mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                // The prompt is skipped when focus moved to one of the three group buttons, since
                // those buttons act on the edited text themselves.
                if(lstMain.SelectedIndex>=0 && mainList1.Names[foundIndex].ToString()!=txtMain.Text 
                    && this.btnMainAdd.ContainsFocus==false && this.btnMainChange.ContainsFocus==false
                    && this.btnMainDel.ContainsFocus==false)
                {
                    string msg=RentaZoResourceManager.Instance.GetString("TranslationEnvironment.ApplyChanges.Text");
                    String cap=AppDefines.AppName;
                    DialogResult result = MessageBox.Show(this.ParentForm,msg,cap,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
                    // Yes applies the text as a rename through saveMainChange; No discards the
                    // edit by clearing the box.
                    if(result==DialogResult.Yes)
                        saveMainChange();
                    else
                        txtMain.Text="";
                }
            }
        }
        
        private void lstMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            changeMainList();
        }

        private void btnMainAdd_Click(object sender, System.EventArgs e)
        {
            addMain();
        }
       
        private void btnMainChange_Click(object sender, System.EventArgs e)
        {
            saveMainChange();
        }

        private void btnMainDel_Click(object sender, System.EventArgs e)
        {
            deleteMain();
        }
        #endregion

        #region functions for the datagrid control
      

        /// <summary>
        /// Adds the pair in the two text boxes to the selected group. validateRow checks it against
        /// a copy first. The pair is then appended to both inner lists and to the table, so the row
        /// index stays equal to the list index.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if(lstMain.SelectedIndex >= 0)
            {
                int innerindex = mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                ListContainer sources = (ListContainer)mainList1.List[innerindex];
                ListContainer dests = (ListContainer)mainList2.List[innerindex];
                Object[] row = new Object[2];
                row[0] = this.txtSource.Text;
                row[1] = this.txtDest.Text;
                    
                if(validateRow(row, true, -1))
                {
                    sources.Add(this.txtSource.Text);
                    dests.Add(this.txtDest.Text);
                    mainList1.List[innerindex] = sources;
                    mainList2.List[innerindex] = dests;
                    this.dataTable1.Rows.Add(row);
                    // enables delete and change after the first add
                    btnDel.Enabled = true;
                    btnChange.Enabled = true;

                    this.signalListChanged(false);
                }
            }
        }

        /// <summary>
        /// Replaces the pair at the grid's current row in both inner lists and in the table, after
        /// validateRow has checked the proposed change against a copy of the lists.
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            Object[] row = new Object[2];
            if(lstMain.SelectedIndex >= 0)
            {
                int innerindex = mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                ListContainer sources = (ListContainer)mainList1.List[innerindex];
                ListContainer dests = (ListContainer)mainList2.List[innerindex];
                row[0] = this.txtSource.Text;
                row[1] = this.txtDest.Text;
                int index = this.dataGrid.CurrentRowIndex;
                if(index >= 0 && this.validateRow(row, false, index))
                {
                    sources.List[index] = this.txtSource.Text;
                    dests.List[index] = this.txtDest.Text;
                    
                    mainList1.List[innerindex] = sources;
                    mainList2.List[innerindex] = dests;
                    this.dataTable1.Rows[index].ItemArray = row;
                        
                    this.signalListChanged(false);
                }
            }
        }

        /// <summary>
        /// Removes the current row's pair from both inner lists and from the table at the same
        /// index, then moves the grid selection to the previous row or to row 0.
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            int index = this.dataGrid.CurrentRowIndex;
            if(index >= 0 && this.lstMain.SelectedIndex >= 0)
            { 
                int innerindex=mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                ListContainer sources = (ListContainer)mainList1.List[innerindex];
                ListContainer dests = (ListContainer)mainList2.List[innerindex];
                sources.RemoveAt(index);
                dests.RemoveAt(index);
                mainList1.List[innerindex] = sources;
                mainList2.List[innerindex] = dests;
                this.dataTable1.Rows.RemoveAt(index);
                if(index > 0)
                { 
                    this.dataGrid.CurrentRowIndex = index-1;
                }
                else
                {
                    this.dataGrid.CurrentRowIndex = 0;
                    // Delete and Change are disabled only when the group has become empty.
                    if(sources.List.Count == 0)
                    {
                        btnDel.Enabled = false;
                        btnChange.Enabled = false;
                    }
                }

                // Called directly because setting CurrentRowIndex alone is not relied on to
                // refresh the text boxes with the newly current pair.
                this.dataGridSelectionChanged(null,null);
                this.signalListChanged(false);
            }
        }

        /// <summary>
        /// Clears any red validation marking and copies the pair at the current grid row into the
        /// text boxes, reading it from the inner lists rather than the table.
        /// </summary>
        private void dataGridSelectionChanged(object sender, System.EventArgs e)
        {
            this.txtSource.BackColor = Color.White;
            this.txtDest.BackColor = Color.White;

            int index = this.dataGrid.CurrentRowIndex;
            if(index >= 0 && this.lstMain.SelectedIndex >= 0)
            {
                int innerindex = mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                ListContainer sources = (ListContainer)mainList1.List[innerindex];
                ListContainer dests = (ListContainer)mainList2.List[innerindex];
                this.txtSource.Text = sources.List[index].ToString();
                this.txtDest.Text = dests.List[index].ToString();
            }
        }
        #endregion
        #region helper functions
        private void IncompleteMessageBox()
        {
            string msg=RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.IncompleteList.Text" );
            String cap=AppDefines.AppName;
            MessageBox.Show(this.ParentForm,msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        private void DuplicateMessageBox()
        {
            string msg=RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.DuplicateItem.Text" );
            String cap=AppDefines.AppName;
            MessageBox.Show(this.ParentForm,msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        
        /// <summary>
        /// Flags are only ever set to true, so the caller passes a fresh array of false values. A
        /// value such as "   " matches the whitespace-only pattern and is flagged, just like "".
        /// </summary>
        private void isRowIncomplete(Object[] rowElements, ref bool[] rowElementsIncomplete)
        {
            for(int i = 0; i < rowElements.Length; i++)
            {
                // completing the regular expression
                Match match = (new Regex("^\\s+$")).Match(rowElements[i].ToString());
                // if row[i] is an empty string or it contains only spaces
                if(rowElements[i].ToString() == "" || match.Success || rowElements[i] == null)
                    rowElementsIncomplete[i] = true;
            }
        }
        /// <summary>
        /// Compares items by their string form and returns the first other index with the same
        /// text, or -1. For example, ["a","b","a"] with itemIndex 2 returns 0.
        /// </summary>
        private int duplicateItem(ArrayList array, int itemIndex)
        {
            for(int i = 0; i < array.Count; i++)
                if(i != itemIndex && array[i].ToString() == array[itemIndex].ToString())
                    return i;    
            return -1;
        }


        /// <summary>
        /// Applies the proposed add or change to scratch copies of the selected group's lists, so
        /// the real lists stay untouched when the check fails. Empty or whitespace-only values are
        /// rejected first, and both boxes can turn red. Then the source column is checked for
        /// duplicates; destinations may repeat. It returns false when no group is selected.
        /// </summary>
        private bool validateRow(Object[] rowElements, bool add, int rowIndex)
        {
            ArrayList sources = new ArrayList();
            ArrayList dests = new ArrayList();
            if(lstMain.SelectedIndex >= 0)
            {
                int innerindex = mainList1.FindName(lstMain.Items[lstMain.SelectedIndex].ToString());
                ListContainer tempSource = (ListContainer)mainList1.List[innerindex];
                ListContainer tempDest = (ListContainer)mainList2.List[innerindex];
                for(int i = 0; i < tempSource.List.Count; i++)
                    sources.Add(tempSource.List[i]);
                for(int i = 0; i < tempDest.List.Count; i++)
                    dests.Add(tempDest.List[i]);
                // completing the arrays
                if(add)
                {
                    // For an add, the candidate is appended, so its index in the copy is
                    // sources.Count-1.
                    sources.Add(rowElements[0].ToString());
                    dests.Add(rowElements[1].ToString());
                }
                else// if Change
                {
                    // For a change, the candidate replaces the old value at rowIndex, so a row
                    // that keeps its own source is not counted as a duplicate of itself.
                    sources[rowIndex] = rowElements[0].ToString();
                    dests[rowIndex] = rowElements[1].ToString();
                }
                // display if any of the elements are incomplete
                bool[] rowElementsIncomplete = new bool[rowElements.Length];
                this.isRowIncomplete(rowElements, ref rowElementsIncomplete);
                bool flag = false;
                for(int i = 0; i < rowElementsIncomplete.Length; i++)
                {
                    if(rowElementsIncomplete[0])
                    {
                        this.txtSource.BackColor = Color.Red;
                        flag = true;
                    }
                    if(rowElementsIncomplete[1])
                    {
                        this.txtDest.BackColor = Color.Red;
                        flag = true;
                    }
                }
                if(flag)
                {
                    this.IncompleteMessageBox();
                    return false;
                }
                // check if any of the source column elements is duplicate
                int duplicateIndex = this.duplicateItem(sources, add ? sources.Count-1 : rowIndex);
                if(duplicateIndex != -1)// if there exists a duplicated item
                {
                    this.txtSource.BackColor = Color.Red;
                    this.DuplicateMessageBox();
                    return false;
                }
                // if everything's all right then the elements are colored back to white
                this.txtSource.BackColor = Color.White;
                this.txtDest.BackColor = Color.White;
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// True reports a change to the group list and false a change to the pairs in the selected
        /// group. Nothing is raised when no handler is attached.
        /// </summary>
        private void signalListChanged(bool mainList)
        {
			if (ListChanged != null)
				ListChanged(this,mainList,controlNumber);
        }
        /// <summary>
        /// Only raises PreviewRequested; the control itself does nothing more for a preview.
        /// </summary>
        private void btnPreview_Click(object sender, System.EventArgs e)
        {
			if (PreviewRequested != null)
				PreviewRequested(this);
        }

        private void txtMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the group name box works like the group Add button. The line break that the
            // multiline box still inserts is removed in txtMain_TextChanged.
            if(e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                btnMainAdd_Click(this,null);
            }
        }
        /// <summary>
        /// The Enter key press in this box is marked as handled.
        /// </summary>
        private void txtSource_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
                e.Handled = true;
        }
        private void txtDest_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
                e.Handled = true;
        }

        /// <summary>
        /// Pressing Enter in the multiline box inserts a line break. Here the "\r\n" pair, or a
        /// "\r" alone, is cut out, so "ab\r\ncd" (ix = 2) becomes "ab" + "cd" = "abcd".
        /// </summary>
        private void txtMain_TextChanged(object sender, EventArgs e)
        {
            int ix = this.txtMain.Text.IndexOf("\r");
            if (ix >= 0)
            {
                int len = this.txtMain.Text.IndexOf("\r\n") == ix ? 2 : 1;
                string a = this.txtMain.Text.Substring(0, ix );
                string b = this.txtMain.Text.Substring(ix+len);
                
                // Assigning Text fires TextChanged again, which removes the next "\r" if there is
                // one, so every line break is cleared one at a time.
                this.txtMain.Text = a+b;
                this.dontHandleFocusLost = true; 
            }
        }

        private void SettingsControlEx_Load(object sender, EventArgs e)
        {
        }
    }
}
