/*
 * Provides an editor for a list of unit conversion rules, each made of a source unit, a
 * destination unit, a scale, an offset and two unit-order flags. The rules appear in a read-only
 * grid, with an edit group and Add, Change and Delete buttons below it. The host passes an
 * ArrayList of MetricConverter objects through MetricConverterList, which fills the DataTable
 * behind the grid. After that, each button edits the list and the table at the same index, so a
 * grid row index and a list index name the same rule. Selecting a row copies its values into the
 * edit fields and builds a formula example. A successful Add, Change or Delete raises ListChanged
 * with this control's number, and Preview only raises PreviewRequested.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TranslationEnvironment.VeldeViklation;

namespace RentaZo.TranslationEnvironment.GUI.VeldeViklation
{
	[RentaZoLocalized]
	public class ConvControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label mainLabel;
		/// <summary>
		/// Public so the host can reach the grid directly; AllowSorting is off and ReadOnly is on,
		/// which keeps grid row order equal to list order.
		/// </summary>
		public System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.Button btnPreview;
		private System.Windows.Forms.TextBox infoLabel;
		private System.Data.DataSet dataSet1;
		private System.Data.DataTable dataTable1;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn4;
		private System.Data.DataColumn dataColumn5;
		private System.Data.DataColumn dataColumn6;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn1;
		private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn2;
		private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.TextBox txtSource;
		private System.Windows.Forms.Label lblDest;
		private System.Windows.Forms.TextBox txtScale;
		private System.Windows.Forms.Label lblScale;
		private System.Windows.Forms.TextBox txtOffset;
		private System.Windows.Forms.Label lblOffset;
		private System.Windows.Forms.CheckBox chkSourceOrder;
		private System.Windows.Forms.CheckBox chkDestOrder;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnChange;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnDel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox txtDest;
		private System.Windows.Forms.Label lblExample;

		private ListChangedEventHandler f;
		/// <summary>
		/// Handlers are combined into the backing delegate under a lock on this control, so adding
		/// and removing from several threads cannot lose a handler.
		/// </summary>
		public event ListChangedEventHandler ListChanged { add { lock(this) { f += value; } }
			remove { lock(this) { f -= value; } } }

		private PreviewRequestHandler g;
		public event PreviewRequestHandler PreviewRequested { add { lock(this) { g += value; } }
			remove { lock(this) { g -= value; } } }

		/// <summary>
		/// Set by the host and passed back unchanged in every ListChanged call, so a host holding
		/// several of these controls can tell which one changed.
		/// </summary>
		private int controlNumber;

		/// <summary>
		/// Holds MetricConverter objects at the same indexes as the rows of dataTable1; every edit
		/// path below changes both at one index.
		/// </summary>
		private System.Collections.ArrayList metricConverterList;
		public DataGridTableStyle DataGridTableStyle
		{
			get { return dataGridTableStyle1; }
			set { dataGridTableStyle1 = value; }
		}
		public int ControlNumber
		{
			get { return controlNumber; }
			set { controlNumber = value; }
		}
		public System.Windows.Forms.Label MainLabel
		{
			get { return mainLabel; }
			set { mainLabel = value; }
		}

		/// <summary>
		/// Storing value keeps the caller's own ArrayList, so later Add, Change and Delete edit
		/// that list in place rather than a copy. value must not be null.
		/// </summary>
		public System.Collections.ArrayList MetricConverterList
		{
			get { return metricConverterList; }
			set 
			{
				metricConverterList = value;
				// Feltöltjük a megjelenítõ gridet
				dataTable1.Clear();
				// Each rule becomes one six-value row in column order Source, Destination, Scale,
				// Offset, Source Inversion, Destination Inversion. With no primary key,
				// LoadDataRow appends the row.
				for(int i=0 ; i<value.Count ; i++)
				{
					MetricConverter mc = (MetricConverter) value[i];
					object[] valami = new object[6];
					valami[0] = mc.Source;
					valami[1] = mc.Dest;
					valami[2] = mc.Scale;
					valami[3] = mc.Offset;
					valami[4] = mc.SourceInversion;
					valami[5] = mc.TargetInversion;
					dataTable1.BeginLoadData();
					dataTable1.LoadDataRow(valami,true);
					dataTable1.EndLoadData();
				}
				// Refreshes the edit fields and example for whatever row the grid now reports as
				// current, or clears them if there is none.
				dataGridSelectionChanged(null,null);
			}
		}
		
        /// <summary>
        /// The grid's own vertical scroll bar; dataGrid_SizeChanged reads its width so the columns
        /// fit beside it when it shows.
        /// </summary>
        VScrollBar vs;

		public ConvControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Runs after InitializeComponent so that every control it sets text on already exists.
            RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            metricConverterList = new ArrayList();

            // Relies on the grid's second child control being its vertical scroll bar; the cast
            // throws if it is not. Watching VisibleChanged re-fits the columns when the bar
            // appears or disappears.
            vs = (VScrollBar)dataGrid.Controls[1];
            vs.VisibleChanged += new EventHandler(dataGrid_SizeChanged);
        }

        /// <summary>
        /// Guards OnLoad so the layout pass runs once, whether or not the host called
        /// InitNastyLayout first.
        /// </summary>
        bool anchorsReady = false;
        /// <summary>
        /// Places controls from the current size, then sets anchors so later resizes keep that
        /// arrangement. Example at the designer size 686×376: btnPreview.Left = 686-80-8 = 598,
        /// btnDel.Top = 376-23-49 = 304, btnChange.Top = 276, btnAdd.Top = 248, groupBox1.Top =
        /// 244, lblExample.Top = 244+92+12 = 348, and grid height = 244-36-4 = 204.
        /// </summary>
        public void InitNastyLayout()
        {
            this.btnPreview.Left = this.Width - this.btnPreview.Width - 8;
            this.mainLabel.Width = this.btnPreview.Left - this.mainLabel.Left - 4;

            this.dataGrid.Width = this.Width - this.dataGrid.Left - 8;
            
            this.btnAdd.Left = this.Width - this.btnAdd.Width - 8;
            this.btnChange.Left = this.Width - this.btnChange.Width - 8;
            this.btnDel.Left = this.Width - this.btnDel.Width - 8;

            this.btnDel.Top = this.Height - this.btnDel.Height - 49;
            this.btnChange.Top = this.btnDel.Top - this.btnChange.Height - 5;
            this.btnAdd.Top = this.btnChange.Top - this.btnAdd.Height - 5;
            this.groupBox1.Top = this.btnAdd.Top - 4;
            this.lblExample.Top = this.groupBox1.Top + this.groupBox1.Height + 12;

            this.infoLabel.Top = this.lblExample.Top - 4;

            this.dataGrid.Height = this.groupBox1.Top - this.dataGrid.Top - 4;

            // Anchors are set only after the positions are computed; anchoring first would make
            // the moves above shift the anchored distances.
            this.mainLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.btnPreview.Anchor = AnchorStyles.Right | AnchorStyles.Top;

            this.dataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;

            this.groupBox1.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            this.lblExample.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            this.infoLabel.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            this.btnAdd.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btnChange.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btnDel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;

            anchorsReady = true;
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A host that sizes the control and calls InitNastyLayout itself before load skips
            // this second pass.
            if (!anchorsReady)
                InitNastyLayout();
        }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainLabel = new System.Windows.Forms.Label();
            this.dataGrid = new System.Windows.Forms.DataGrid();
            this.dataTable1 = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.dataColumn3 = new System.Data.DataColumn();
            this.dataColumn4 = new System.Data.DataColumn();
            this.dataColumn5 = new System.Data.DataColumn();
            this.dataColumn6 = new System.Data.DataColumn();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridBoolColumn1 = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridBoolColumn2 = new System.Windows.Forms.DataGridBoolColumn();
            this.btnPreview = new System.Windows.Forms.Button();
            this.infoLabel = new System.Windows.Forms.TextBox();
            this.dataSet1 = new System.Data.DataSet();
            this.lblSource = new System.Windows.Forms.Label();
            this.txtSource = new System.Windows.Forms.TextBox();
            this.txtDest = new System.Windows.Forms.TextBox();
            this.lblDest = new System.Windows.Forms.Label();
            this.txtScale = new System.Windows.Forms.TextBox();
            this.lblScale = new System.Windows.Forms.Label();
            this.txtOffset = new System.Windows.Forms.TextBox();
            this.lblOffset = new System.Windows.Forms.Label();
            this.chkSourceOrder = new System.Windows.Forms.CheckBox();
            this.chkDestOrder = new System.Windows.Forms.CheckBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnChange = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDel = new System.Windows.Forms.Button();
            this.lblExample = new System.Windows.Forms.Label();

            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLabel
            // 
            this.mainLabel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.mainLabel.Location = new System.Drawing.Point(8, 8);
            this.mainLabel.Name = "mainLabel";
            this.mainLabel.Size = new System.Drawing.Size(587, 24);
            this.mainLabel.TabIndex = 1;
            // 
            // dataGrid
            // 
            this.dataGrid.AllowSorting = false;
            this.dataGrid.CaptionText = "Conversion table";
            this.dataGrid.CaptionVisible = false;
            this.dataGrid.DataMember = "";
            this.dataGrid.DataSource = this.dataTable1;
            this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid.Location = new System.Drawing.Point(8, 36);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.PreferredColumnWidth = 95;
            this.dataGrid.ReadOnly = true;
            this.dataGrid.RowHeadersVisible = false;
            this.dataGrid.Size = new System.Drawing.Size(670, 204);
            this.dataGrid.TabIndex = 3;
            this.dataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
                                                                                                 this.dataGridTableStyle1});
            this.dataGrid.SizeChanged += new EventHandler(dataGrid_SizeChanged);
            this.dataGrid.CurrentCellChanged += new System.EventHandler(this.dataGridSelectionChanged);
            this.dataGrid.Click += new System.EventHandler(this.dataGridSelectionChanged);
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
                                                                              this.dataColumn1,
                                                                              this.dataColumn2,
                                                                              this.dataColumn3,
                                                                              this.dataColumn4,
                                                                              this.dataColumn5,
                                                                              this.dataColumn6});
            this.dataTable1.TableName = "Table1";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "Source";
            this.dataColumn1.DefaultValue = "";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "Destination";
            this.dataColumn2.DefaultValue = "";
            // 
            // dataColumn3
            // 
            this.dataColumn3.ColumnName = "Scale";
            this.dataColumn3.DefaultValue = "1";
            // 
            // dataColumn4
            // 
            this.dataColumn4.ColumnName = "Offset";
            this.dataColumn4.DefaultValue = "0";
            // 
            // dataColumn5
            // 
            this.dataColumn5.ColumnName = "Source Inversion";
            this.dataColumn5.DataType = typeof(bool);
            this.dataColumn5.DefaultValue = false;
            // 
            // dataColumn6
            // 
            this.dataColumn6.ColumnName = "Destination Inversion";
            this.dataColumn6.DataType = typeof(bool);
            this.dataColumn6.DefaultValue = false;
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dataGrid;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
                                                                                                                  this.dataGridTextBoxColumn1,
                                                                                                                  this.dataGridTextBoxColumn2,
                                                                                                                  this.dataGridTextBoxColumn3,
                                                                                                                  this.dataGridTextBoxColumn4,
                                                                                                                  this.dataGridBoolColumn1,
                                                                                                                  this.dataGridBoolColumn2});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "Table1";
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Source";
            this.dataGridTextBoxColumn1.MappingName = "Source";
            this.dataGridTextBoxColumn1.NullText = "";
            this.dataGridTextBoxColumn1.Width = 89;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Destination";
            this.dataGridTextBoxColumn2.MappingName = "Destination";
            this.dataGridTextBoxColumn2.NullText = "";
            this.dataGridTextBoxColumn2.Width = 89;
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "Scale";
            this.dataGridTextBoxColumn3.MappingName = "Scale";
            this.dataGridTextBoxColumn3.NullText = "1";
            this.dataGridTextBoxColumn3.Width = 89;
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            this.dataGridTextBoxColumn4.HeaderText = "Offset";
            this.dataGridTextBoxColumn4.MappingName = "Offset";
            this.dataGridTextBoxColumn4.NullText = "0";
            this.dataGridTextBoxColumn4.Width = 89;
            // 
            // dataGridBoolColumn1
            // 
            this.dataGridBoolColumn1.AllowNull = false;
            this.dataGridBoolColumn1.HeaderText = "Source order";
            this.dataGridBoolColumn1.MappingName = "Source Inversion";
            this.dataGridBoolColumn1.NullText = "";
            this.dataGridBoolColumn1.Width = 89;
            // 
            // dataGridBoolColumn2
            // 
            this.dataGridBoolColumn2.AllowNull = false;
            this.dataGridBoolColumn2.HeaderText = "Dest order";
            this.dataGridBoolColumn2.MappingName = "Destination Inversion";
            this.dataGridBoolColumn2.NullText = "";
            this.dataGridBoolColumn2.Width = 89;
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
            this.btnPreview.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnPreview.Location = new System.Drawing.Point(598, 8);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(80, 24);
            this.btnPreview.TabIndex = 2;
            this.btnPreview.Text = "&Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // infoLabel
            // 
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.infoLabel.Location = new System.Drawing.Point(116, 344);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.ReadOnly = true;
            this.infoLabel.Size = new System.Drawing.Size(256, 22);
            this.infoLabel.TabIndex = 6;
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
            this.lblSource.Location = new System.Drawing.Point(8, 20);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(104, 20);
            this.lblSource.TabIndex = 4;
            this.lblSource.Text = "&Source";
            // 
            // txtSource
            // 
            this.txtSource.Location = new System.Drawing.Point(112, 16);
            this.txtSource.Name = "txtSource";
            this.txtSource.Size = new System.Drawing.Size(72, 20);
            this.txtSource.TabIndex = 5;
            this.txtSource.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSource_KeyDown);
            // 
            // txtDest
            // 
            this.txtDest.Location = new System.Drawing.Point(296, 16);
            this.txtDest.Name = "txtDest";
            this.txtDest.Size = new System.Drawing.Size(72, 20);
            this.txtDest.TabIndex = 7;
            this.txtDest.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDest_KeyDown);
            // 
            // lblDest
            // 
            this.lblDest.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblDest.Location = new System.Drawing.Point(192, 20);
            this.lblDest.Name = "lblDest";
            this.lblDest.Size = new System.Drawing.Size(104, 20);
            this.lblDest.TabIndex = 6;
            this.lblDest.Text = "D&estination";
            this.lblDest.Click += new System.EventHandler(this.lblDest_Click);
            // 
            // txtScale
            // 
            this.txtScale.Location = new System.Drawing.Point(112, 56);
            this.txtScale.Name = "txtScale";
            this.txtScale.Size = new System.Drawing.Size(72, 20);
            this.txtScale.TabIndex = 10;
            this.txtScale.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtScale_KeyDown);
            // 
            // lblScale
            // 
            this.lblScale.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblScale.Location = new System.Drawing.Point(8, 60);
            this.lblScale.Name = "lblScale";
            this.lblScale.Size = new System.Drawing.Size(104, 20);
            this.lblScale.TabIndex = 9;
            this.lblScale.Text = "Sca&le";
            // 
            // txtOffset
            // 
            this.txtOffset.Location = new System.Drawing.Point(296, 56);
            this.txtOffset.Name = "txtOffset";
            this.txtOffset.Size = new System.Drawing.Size(72, 20);
            this.txtOffset.TabIndex = 12;
            this.txtOffset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtOffset_KeyDown);
            // 
            // lblOffset
            // 
            this.lblOffset.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblOffset.Location = new System.Drawing.Point(192, 60);
            this.lblOffset.Name = "lblOffset";
            this.lblOffset.Size = new System.Drawing.Size(104, 20);
            this.lblOffset.TabIndex = 11;
            this.lblOffset.Text = "O&ffset";
            this.lblOffset.Click += new System.EventHandler(this.lblOffset_Click);
            // 
            // chkSourceOrder
            // 
            this.chkSourceOrder.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkSourceOrder.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkSourceOrder.Location = new System.Drawing.Point(380, 16);
            this.chkSourceOrder.Name = "chkSourceOrder";
            this.chkSourceOrder.Size = new System.Drawing.Size(188, 32);
            this.chkSourceOrder.TabIndex = 8;
            this.chkSourceOrder.Text = "Source unit &before value";
            this.chkSourceOrder.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // chkDestOrder
            // 
            this.chkDestOrder.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkDestOrder.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkDestOrder.Location = new System.Drawing.Point(380, 56);
            this.chkDestOrder.Name = "chkDestOrder";
            this.chkDestOrder.Size = new System.Drawing.Size(188, 32);
            this.chkDestOrder.TabIndex = 13;
            this.chkDestOrder.Text = "Destination unit before &value";
            this.chkDestOrder.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // btnAdd
            // 
            this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnAdd.Location = new System.Drawing.Point(582, 248);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(96, 23);
            this.btnAdd.TabIndex = 7;
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnChange
            // 
            this.btnChange.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnChange.Location = new System.Drawing.Point(582, 276);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new System.Drawing.Size(96, 23);
            this.btnChange.TabIndex = 8;
            this.btnChange.Text = "C&hange";
            this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblScale);
            this.groupBox1.Controls.Add(this.txtScale);
            this.groupBox1.Controls.Add(this.txtSource);
            this.groupBox1.Controls.Add(this.lblSource);
            this.groupBox1.Controls.Add(this.lblOffset);
            this.groupBox1.Controls.Add(this.txtOffset);
            this.groupBox1.Controls.Add(this.lblDest);
            this.groupBox1.Controls.Add(this.txtDest);
            this.groupBox1.Controls.Add(this.chkDestOrder);
            this.groupBox1.Controls.Add(this.chkSourceOrder);
            this.groupBox1.Location = new System.Drawing.Point(4, 244);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(572, 92);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.SizeChanged += new EventHandler(dataGrid_SizeChanged);
            // 
            // btnDel
            // 
            this.btnDel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnDel.Location = new System.Drawing.Point(582, 304);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(96, 23);
            this.btnDel.TabIndex = 9;
            this.btnDel.Text = "&Delete";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // lblExample
            // 
            this.lblExample.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblExample.Location = new System.Drawing.Point(4, 348);
            this.lblExample.Name = "lblExample";
            this.lblExample.Size = new System.Drawing.Size(112, 20);
            this.lblExample.TabIndex = 5;
            this.lblExample.Text = "E&xample";
            this.Controls.Add(this.lblExample);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.mainLabel);
            this.Controls.Add(this.dataGrid);
            // 
            // ConvControl
            // 
            this.Name = "ConvControl";
            this.Size = new System.Drawing.Size(686, 376);
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Add gomb lenyomásának kezelése
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Feltöltjük az új listaelemet
				string s = txtSource.Text;
				string d = txtDest.Text;
				// Both "." and "," become the current culture's decimal separator, so the user may
				// type either. Example: in a culture using ",", "2.54" becomes "2,54" and parses
				// as 2.54.
				string dec = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString();
				string sc = txtScale.Text;
				string of = txtOffset.Text;
				sc = sc.Replace(".",dec);
				sc = sc.Replace(",",dec);
				of = of.Replace(".",dec);
				of = of.Replace(",",dec);

				// A text that still fails to parse throws FormatException; the catch below reports
				// it and nothing is added to the table or the list.
				double scale = Double.Parse(sc);
				double offset = Double.Parse(of);
				bool sinv = chkSourceOrder.Checked;
				bool dinv = chkDestOrder.Checked;
				MetricConverter mc = new MetricConverter(s,d,scale,offset,sinv,dinv);

				// A DataGridbe is berakjuk
				object[] ujSor = new object[6];
				ujSor[0] = s; ujSor[1] = d; ujSor[2] = scale; ujSor[3] = offset; ujSor[4] = sinv;ujSor[5] = dinv;
				// rowIndex -1 tells validateRow this is an add, so the new source is checked
				// against every existing source.
				if(validateRow(ujSor,true,-1))
				{
					this.dataTable1.Rows.Add(ujSor);

					// Betesszük a UnitConvList-be
					metricConverterList.Add(mc);
					// At least one row now exists, so Change and Delete have a target.
					btnDel.Enabled = true;
					btnChange.Enabled = true;
					signalListChanged(false);
				}
			}
			catch(FormatException ex)
			{
                string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.NumberFormat.Text");
                RentazoAppException convExc = new RentazoAppException(message, ex);

                // Add reports bad numbers through the application's exception handler, while
                // Change shows its own message box for the same case.
                ExceptionHandler.Instance.Process(convExc);
			}
		}

		/// <summary>
		/// Change gomb lenyomásának kezelése
		/// </summary>
		private void btnChange_Click(object sender, System.EventArgs e)
		{
            string message;
			
			try
			{
				// Feltöltjük az módosított listaelemet
				string s = txtSource.Text;
				string d = txtDest.Text;
				string dec = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString();
				string sc = txtScale.Text;
				string of = txtOffset.Text;
				sc = sc.Replace(".",dec);
				sc = sc.Replace(",",dec);
				of = of.Replace(".",dec);
				of = of.Replace(",",dec);
				double scale = Double.Parse(sc);
				double offset = Double.Parse(of);
				bool sinv = chkSourceOrder.Checked;
				bool dinv = chkDestOrder.Checked;
				MetricConverter mc = new MetricConverter(s,d,scale,offset,sinv, dinv);

				// Az aktuális sort módosítjuk
				object[] ujSor = new object[6];
				ujSor[0] = s; ujSor[1] = d; ujSor[2] = scale; ujSor[3] = offset; ujSor[4] = sinv; ujSor[5] = dinv;
				// Change works on the grid's current row; -1 means no row, and the check comes
				// before validateRow because that method indexes the lists with rowIndex.
				int rowIndex = this.dataGrid.CurrentRowIndex;
				if(rowIndex >= 0 && validateRow(ujSor,false,rowIndex))
				{
					//Betesszük a módosított listaelemet
					metricConverterList[rowIndex] = mc;
					// Replacing the whole ItemArray updates all six cells of the row at once,
					// matching the converter just stored at the same index.
					this.dataTable1.Rows[rowIndex].ItemArray = ujSor;
					calculateExample();
					signalListChanged(false);
				}
			}
			catch(FormatException)
			{
				//A forma ellenorzes ne legyen exception dobo...
                message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.NumberFormat.Text");
				string caption = AppDefines.AppName;
				MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Delete gomb lenyomásának kezelése
		/// </summary>
		private void btnDel_Click(object sender, System.EventArgs e)
		{
			// The table row and the list entry are removed at the same index so the two stay
			// aligned.
			int rowIndex = this.dataGrid.CurrentRowIndex;
			if(rowIndex>=0)
			{
				//Lekérjük a kijelölt metrika eltávolítása után a leendõ kijelöltet
				this.dataTable1.Rows.RemoveAt(rowIndex);
				metricConverterList.RemoveAt(rowIndex);
				if(rowIndex > 0)
				{
					// Moves the selection to the previous row. Example: deleting row 3 selects row
					// 2, while deleting row 0 leaves the selection at 0.
					dataGrid.CurrentRowIndex = (rowIndex - 1);
				}
				else
				{
					dataGrid.CurrentRowIndex = 0;
					// Ha az utolsót töröljük, nem lehet tovább mit változtatni rajta
					if(metricConverterList.Count == 0)
					{
						btnChange.Enabled = false;
						btnDel.Enabled = false;
					}
				}
				// Reloads the edit fields from the row that is now current.
				dataGridSelectionChanged(null,null);
				signalListChanged(false);
			}	// if 
		}

		/// <summary>
		/// Kijelölés változása esetén mindenkor kiírja a kijelölt elem értékeit
		/// a vezérlõ jobb oldalán lévõ mezõkbe.
		/// </summary>
		private void dataGridSelectionChanged(object sender, System.EventArgs e)
		{
			// Eredeti háttérszín (fehér)
			this.txtSource.BackColor = Color.White;
			this.txtDest.BackColor = Color.White;
			this.txtScale.BackColor = Color.White;
			this.txtOffset.BackColor = Color.White;

			// Reads the converter from the list by grid index, which depends on the table and the
			// list holding the same order. This runs on CurrentCellChanged and Click, after the
			// list is reloaded and after a delete.
			int rowIndex = this.dataGrid.CurrentRowIndex;
			if(rowIndex >= 0)
			{
				MetricConverter mc = (MetricConverter) metricConverterList[rowIndex];

				// Feltöltjük a vezérlõ elemeit az aktuális rekord értékeivel
				this.txtSource.Text = mc.Source;
				this.txtDest.Text = mc.Dest;
				this.txtScale.Text = mc.Scale.ToString();
				this.txtOffset.Text = mc.Offset.ToString();
				this.chkSourceOrder.Checked = mc.SourceInversion;
				this.chkDestOrder.Checked = mc.TargetInversion;
				calculateExample();

			}	// if
			else
			{
				this.txtScale.Text = "";
				this.txtSource.Text = "";
				this.txtDest.Text = "";
				this.txtOffset.Text = "";
				this.infoLabel.Text = "";
			}
		}
		
		/// <summary>
		/// Kiszámítja az aktuálisan szerkesztett metrikát
		/// </summary>
		private void calculateExample()
		{
			string s = this.txtSource.Text;
			string d = this.txtDest.Text;
			string sc = this.txtScale.Text;
			string of = this.txtOffset.Text;
			bool sinv = this.chkSourceOrder.Checked;
			bool dinv = this.chkDestOrder.Checked;
			string left;
			string result;
			// The offset is compared as text, so only exactly "0" drops the offset term. Example:
			// source "in", dest "cm", scale "2.54", offset "0" gives "cm = in * 2.54"; offset "-3"
			// gives "cm = in * 2.54 - 3"; offset "5" gives "... + 5".
			if(of == "0")
				left = s + " * " + sc;
			else
				if(of[0]=='-')		// Hogyha az ofset negatív, akkor ne legyen dupla --
					left = s + " * " + sc + " - " + of.Substring(1,of.Length-1);
				else 
					left = s + " * " + sc + " + " + of;
			result = d + " = " + left;

			// Kiiratjuk az infoLabelbe
			this.infoLabel.Text = result;
		}
		
		/// <summary>
		/// Hogyha megváltozik a DataGrid mérete, akkor méreteit is 
		/// újrakalkuláljuk
		/// </summary>
		private void dataGrid_SizeChanged(object sender, System.EventArgs e)
		{
			// Width taken by the vertical scroll bar when it shows; 0 otherwise.
			int VSBCon = 0;
			//Hogyha látszik a függõleges görgetõsáv, akkor annak méretével is
			//számolunk
			if(vs.Visible)
			{
				VSBCon = vs.Width;
			}
			
			// The usable width is split evenly across the six columns. Example: a 670-pixel grid
			// with a row header width of 0 and no bar gives (670-4)/6 = 111; with a 17-pixel bar
			// it gives 649/6 = 108.
			dataGridTableStyle1.GridColumnStyles[0].Width = ((dataGrid.Size.Width - 4 - 
				VSBCon - dataGrid.RowHeaderWidth)/6);
			dataGridTableStyle1.GridColumnStyles[1].Width = ((dataGrid.Size.Width - 4 - 
				VSBCon - dataGrid.RowHeaderWidth)/6);
			dataGridTableStyle1.GridColumnStyles[2].Width = ((dataGrid.Size.Width - 4 - 
				VSBCon - dataGrid.RowHeaderWidth)/6);
			dataGridTableStyle1.GridColumnStyles[3].Width = ((dataGrid.Size.Width - 4 - 
				VSBCon - dataGrid.RowHeaderWidth)/6);
			dataGridTableStyle1.GridColumnStyles[4].Width = ((dataGrid.Size.Width - 4 - 
				VSBCon - dataGrid.RowHeaderWidth)/6);
			dataGridTableStyle1.GridColumnStyles[5].Width = ((dataGrid.Size.Width - 4 - 
				VSBCon - dataGrid.RowHeaderWidth)/6);
		
			// When the grid's first child control shows, nudging a column width up and back down,
			// then calling Update, makes the grid lay out and repaint with the new widths.
			if(dataGrid.Controls[0].Visible == true)
			{
				dataGrid.TableStyles[0].GridColumnStyles[0].Width++;
				dataGrid.TableStyles[0].GridColumnStyles[0].Width--;
				dataGrid.Update();
			}
		}

		/// <summary>
		/// Üzenet: Ha nincs elég bemenet, akkor ez pattanjon fel :)
		/// </summary>
		private void IncompleteMessageBox()
		{
            string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.IncompleteList.Text");
            string caption = AppDefines.AppName;
			MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		}

		/// <summary>
		/// Üzenet: Ha a hozzáadott listaelem, megléteõ source elembõl áll
		/// </summary>
		private void DuplicateMessageBox()
		{
            string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.DuplicateItem.Text");
            string caption = AppDefines.AppName;

			MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK,
				MessageBoxIcon.Error);
		}

		/// <summary>
		/// A rowElements tömb elemeinek vizsgálata. Ha valamelyik elem üres, akkor
		/// a rowElementsIncomplete tömb megfelelõ elemét igazra állítja
		/// </summary>
		/// <param name="rowElements">A sor elemei</param>
		/// <param name="rowElementsIncomplete">Igaz értéket ad vissza, ha a megfelelõ
		/// tömbelem hiányos</param>
		private void isRowIncomplete(object[] rowElements, ref bool[] rowElementsIncomplete)
		{
			// A field counts as incomplete when its text is empty or made only of whitespace; for
			// example "   " is flagged. Scale and offset arrive as doubles and the flags as bools,
			// so their strings are never blank.
			for(int i = 0; i < rowElements.Length; i++)
			{
				//Reguláris kifejezés, mely csak whitespace-ekbõl álló string-re illeszkedik
				Regex whitespace = new Regex("^\\s+$");
				//Ha üres vagy csak whitespace-eket tartalamz, akkor nem megfelelõ a sor.
				//Megjegyzendõ, hogy az egyes vezérlõk nem nullozódnak, ha ilyen eset lép fel.
				//Ez azért történik, hogy a felhasználó javíthassa a hibát.
				if(rowElements[i].ToString() == "" || whitespace.IsMatch(rowElements[i].ToString()) ||
					rowElements[i] == null)
				{
					rowElementsIncomplete[i] = true;
				}
			}
		}

		/// <summary>
		/// Hogyha a lista utolsó eleme korábban már szerepel, akkor visszaadja
		/// annak indexét. Ha nincsen ilyen, akkor -1-et térít vissza
		/// </summary>
		/// <param name="array"></param>
		/// <returns></returns>
		private int duplicateItem(ArrayList array)
		{
			// Compares only the last element against every earlier one by string equality, which
			// is case-sensitive. Example: ["mm", "cm", "mm"] returns 0. A list of zero or one
			// element skips the loop and returns -1.
			for(int i = 0 ; i < array.Count - 1 ; i++)
			{
				if (array[i].ToString() == array[array.Count - 1].ToString())
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Validálás: Hogyha a sor üres vagy szóköz karakterekbõl áll, akkor nem engedi
		/// hozzáadni azt.
		/// </summary>
		/// <param name="rowElements">sor elemei</param>
		/// <param name="add">true, hogyha hozzá akarnak adni
		/// false, hogyha módosítanak (ekkor az aktuális kijelölés elemeit ugye 
		/// folyamatosan updateljük)</param>
		/// <param name="rowIndex">a módosítandó sor indexe. Ha hozzáadás, akkor -1</param>
		/// <returns></returns>
		private bool validateRow(object[] rowElements, bool add, int rowIndex)
		{
			// Source and destination units are copied from the current converters so the candidate
			// row can be checked against them without changing the real list.
			ArrayList sourceList = new ArrayList();
			ArrayList destList = new ArrayList();

			getSourceAndDestListsFromMetricConvList(sourceList, destList);
			
			// Hogyha módosítanak vagy hozzáadnak, akkor a kívánt listaelemet 
			// hozzáadjuk az aktuális listához
			if(add)
			{
				sourceList.Add(rowElements[0].ToString());
				destList.Add(rowElements[1].ToString());
			}
			else
			{
				// For a change, the edited row's old source is taken out and the new one appended
				// last, so duplicateItem compares it against every other row but not against its
				// own previous value.
				sourceList.RemoveAt(rowIndex);
				sourceList.Add(rowElements[0].ToString());
				destList[rowIndex] = rowElements[1].ToString();
			}
			
			// Only the first four flags color a field and fail validation; the two bool entries
			// are checked but never cause an error.
			bool[] rowElementsIncomplete = new bool[rowElements.Length];
			this.isRowIncomplete(rowElements,ref rowElementsIncomplete);
			bool hibaVan = false;
			for(int i = 0; i < rowElementsIncomplete.Length; i++)
			{
				//Hogyha valamely elem nem teljes, akkor hibát állítunk, ill. színezünk
				if(rowElementsIncomplete[0])
				{
					this.txtSource.BackColor = Color.Red;
					hibaVan = true;
				}
				//Hogyha valamely elem nem teljes, akkor hibát állítunk, ill. színezünk
				if(rowElementsIncomplete[1])
				{
					this.txtDest.BackColor = Color.Red;
					hibaVan = true;
				}
				//Hogyha valamely elem nem teljes, akkor hibát állítunk, ill. színezünk
				if(rowElementsIncomplete[2])
				{
					this.txtScale.BackColor = Color.Red;
					hibaVan = true;
				}
				//Hogyha valamely elem nem teljes, akkor hibát állítunk, ill. színezünk
				if(rowElementsIncomplete[3])
				{
					this.txtOffset.BackColor = Color.Red;
					hibaVan = true;
				}
			}
			//Üzenet, ha valami nem oké, és a hibás mezõk szín szerint is megjelennek
			if(hibaVan)
			{
				// The red fields stay red and keep their text so the user can correct them before
				// trying again.
				this.IncompleteMessageBox();
				return false;
			}

			// For an add, the new source was appended last, so it is compared against every
			// existing source. For a change, the edited row's old source was removed and the
			// edited value appended last, so it is compared against every other row.
			int duplVal = this.duplicateItem(sourceList);
			if(duplVal != -1)
			{
				this.txtSource.BackColor = Color.Red;				
				this.DuplicateMessageBox();
				return false;
			}

			//Eredeti háttérszín visszaállítása
			this.txtSource.BackColor = Color.White;
			this.txtDest.BackColor = Color.White;
			this.txtScale.BackColor = Color.White;
			this.txtOffset.BackColor = Color.White;
			return true;		
		}

		/// <summary>
		/// Feltölti sourceList és destList listákat a Converter listaelemek
		/// megfelelõ értékeivel
		/// </summary>
		/// <param name="sourceList">Forrás-egységeket tartalmazó lista</param>
		/// <param name="destList">Cél-egységeket tartalmazó lista</param>
		private void getSourceAndDestListsFromMetricConvList(ArrayList sourceList, ArrayList destList)
		{
			for(int i = 0 ; i < metricConverterList.Count ; i++)
			{
				MetricConverter mc = (MetricConverter) metricConverterList[i];
				sourceList.Add(mc.Source);
				destList.Add(mc.Dest);
			}
		}

    /// <summary>
		/// Meghívja a ListChanged eseménykezelõ függvényt
		/// </summary>
		/// <param name="mainList">igaz, ha fõ listáról van szó</param>
		private void signalListChanged(bool mainList)
		{
			// Raises ListChanged with mainList false from every call site here, and ignores the
			// bool result of the handlers. Nothing happens when no handler is attached.
			if(f != null) 
			{
				f(this,mainList,this.controlNumber);
			}
		}

    private void btnPreview_Click(object sender, EventArgs e)
    {
      // Only raises PreviewRequested with this control as the sender; the preview itself is left
      // to the handlers.
      if (g != null)
      {
        g(this);
      }
    }
    private void txtSource_KeyDown(object sender, KeyEventArgs e)
    {
      // Keys are left unhandled so these text boxes process them themselves.
      e.Handled=false;
    }

    private void txtDest_KeyDown(object sender, KeyEventArgs e)
    {
      e.Handled=false;
    }

    private void txtOffset_KeyDown(object sender, KeyEventArgs e)
    {
      e.Handled=false;
    }

    private void txtScale_KeyDown(object sender, KeyEventArgs e)
    {
      e.Handled=false;
    }

    private void lblOffset_Click(object sender, EventArgs e)
    {
    }
    private void lblDest_Click(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Handlers get the sending control, a flag for the main list and the control's number, and
    /// return a bool that signalListChanged does not use.
    /// </summary>
    public delegate bool ListChangedEventHandler(object sender, bool mainList, int controlNumber);
    public delegate void PreviewRequestHandler(object sender);
	}
}
