/*
 * A Windows Forms user control for editing a table of unit conversions, where each row holds a
 * source unit, a destination unit, a scale, an offset and two unit-order flags. It keeps two
 * parallel stores: the rows of dataTable1 shown in the read-only grid, and metricConverterList of
 * MetricConverter objects, where index i in one matches index i in the other. Add, Change, Delete
 * and the MetricConverterList setter update both stores together. Selecting a row copies its
 * converter into the edit boxes and writes an example formula into infoLabel. Edits pass through
 * checkFields, then number parsing, then validateRow, and each accepted change raises ListChanged
 * with controlNumber.
 */
using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using System.Data;
using System.Collections;
using System.Globalization;

using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.Common.Application;
using Bridarix.Utils.Application;
using Bridarix.Utils.GUI;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

namespace RentaZo.TranslationEnvironment.VeldeViklation 
{
	// localize this control.
    [RentaZoLocalized] 
	public class ConvControl : System.Windows.Forms.UserControl
	{		
		//constructor
		public ConvControl()
		{
            InitializeComponent();

            // Invoking this before InitializeComponent yields an ArgumentNullException when trying to create a new veldeviklationdialog
            // Something probably tries to access a particular control's text value before its creation
            RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			
			// The list starts empty to match the empty table; the MetricConverterList setter
			// replaces it with the caller's list.
			metricConverterList = new System.Collections.ArrayList();
			
			// reiszing bugzilla 607
			vs = (VScrollBar)dataGrid.Controls[1];  
			// The grid's second child control is cast to the vertical scroll bar. When it shows or
			// hides, the column widths are recomputed so the six columns fill the width that is
			// left.
			vs.VisibleChanged += new EventHandler(dataGrid_SizeChanged);			
		}

		// just for etherial messing with anchors ...
		public void InitNastyLayout(){
			// The layout is computed from the control's current size. At the designer size of 686
			// by 376, Preview lands at 686 - 80 - 8 = 598, the label width becomes 598 - 8 - 4 =
			// 586, and the grid width becomes 686 - 8 - 8 = 670.
			btnPreview.Left = this.Width - btnPreview.Width - 8;
			mainLabel.Width = btnPreview.Left - mainLabel.Left - 4;
			dataGrid.Width = this.Width - dataGrid.Left - 8;
			// This is a first grid height, needed before the buttons below can be placed from
			// dataGrid.Bottom. At 376 high it is 376 - 24 - 92 - 20 - 36 = 204.
			dataGrid.Height = this.Height - btnPreview.Height - groupBox1.Height - lblExample.Height - 36;

			btnAdd.Left = this.Width - btnAdd.Width - 8;
			btnChange.Left = this.Width - btnChange.Width - 8;
			btnDel.Left = this.Width - btnDel.Width - 8;
			// The Add, Change and Delete buttons are stacked under the grid. With a grid bottom of
			// 36 + 204 = 240, Add sits at 248 and Change at 248 + 23 + 4 = 275.
			btnAdd.Top = dataGrid.Bottom + 8;
			btnChange.Top = btnAdd.Bottom + 4;
			btnDel.Top = btnChange.Bottom + 4;

			groupBox1.Top = btnAdd.Top - 4;
			groupBox1.Left = dataGrid.Left;

			lblExample.Top = groupBox1.Bottom + 12;
			infoLabel.Top = lblExample.Top - 4;
			infoLabel.Left = lblExample.Right;

			// The grid height is set again so the grid ends 4 pixels above the group box. For
			// example, 244 - 36 - 4 = 204.
			dataGrid.Height = groupBox1.Top - dataGrid.Top - 4;

			// Anchors are applied only after the positions are fixed, so later resizes start from
			// this layout. The grid stretches on all sides, the buttons follow the bottom-right
			// corner, and the group box and example row follow the bottom-left.
			mainLabel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			btnPreview.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			dataGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
				| AnchorStyles.Left) 
				| AnchorStyles.Right)));
			btnAdd.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			btnChange.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			btnDel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
			groupBox1.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
			lblExample.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
			infoLabel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));

			// With this flag set, OnLoad does not run the layout a second time when the owner has
			// already called InitNastyLayout.
			anchorsReady = true;
		}

		protected override void OnLoad(EventArgs e){
			base.OnLoad(e);
			// The layout runs at load only if no caller has done it before.
			if (!anchorsReady) {
				InitNastyLayout();
			}
		}
	
		//clean up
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

		#region Event and delegate definitions
		/// <summary>
		/// The handler's bool result is not read by signalListChanged. In this code mainList is
		/// always passed as false.
		/// </summary>
		public delegate bool ListChangedEventHandler(object sender, bool mainList, int controlNumber);
		public delegate void PreviewRequestHandler(object sender);
		public event ListChangedEventHandler ListChanged;
		public event PreviewRequestHandler PreviewRequested;
		#endregion

		#region windows forms designer generated stuff
		private System.Windows.Forms.Label mainLabel;
		/// <summary>
		/// The grid is public, so code outside this control can reach it directly.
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
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox txtDest;
		private System.Windows.Forms.Label lblExample;

		/// <summary>
		/// The grid is bound to dataTable1, and the table style's MappingName "Table1" ties the six
		/// column styles to that table's columns. The grid is ReadOnly, so rows change only through
		/// the text boxes and buttons. Source, Destination, Scale and Offset have no DataType set,
		/// so they are string columns. The two inversion columns are bool and are shown as check
		/// boxes.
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
			((System.ComponentModel.ISupportInitialize) (this.dataGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.dataTable1)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.dataSet1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout(  );

			// mainLabel
			this.mainLabel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.mainLabel.Location = new System.Drawing.Point( 8, 8 );
			this.mainLabel.Name = "mainLabel";
			this.mainLabel.Size = new System.Drawing.Size( 587, 24 );
			this.mainLabel.TabIndex = 1;
	
			// dataGrid
			this.dataGrid.AllowSorting = false;
			this.dataGrid.CaptionText = "Conversion table";
			this.dataGrid.CaptionVisible = false;
			this.dataGrid.DataMember = "";
			this.dataGrid.DataSource = this.dataTable1;
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point( 8, 36 );
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.PreferredColumnWidth = 95;
			this.dataGrid.ReadOnly = true;
			this.dataGrid.RowHeadersVisible = false;
			this.dataGrid.Size = new System.Drawing.Size( 670, 204 );
			this.dataGrid.TabIndex = 3;
			this.dataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
			this.dataGridTableStyle1});
			this.dataGrid.CurrentCellChanged += new System.EventHandler(this.dataGridSelectionChanged);
			this.dataGrid.SizeChanged += new System.EventHandler(this.dataGrid_SizeChanged);
			this.dataGrid.Click += new System.EventHandler(this.dataGridSelectionChanged);
	
			// dataTable1
			this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
			this.dataColumn1,
			this.dataColumn2,
			this.dataColumn3,
			this.dataColumn4,
			this.dataColumn5,
			this.dataColumn6});
			this.dataTable1.TableName = "Table1";
			
			// dataColumn1
			this.dataColumn1.ColumnName = "Source";
			this.dataColumn1.DefaultValue = "";
			
			// dataColumn2
			this.dataColumn2.ColumnName = "Destination";
			this.dataColumn2.DefaultValue = "";
			
			// dataColumn3
			this.dataColumn3.ColumnName = "Scale";
			this.dataColumn3.DefaultValue = "1";
		
			// dataColumn4
			this.dataColumn4.ColumnName = "Offset";
			this.dataColumn4.DefaultValue = "0";

			// dataColumn5
			this.dataColumn5.ColumnName = "Source Inversion";
			this.dataColumn5.DataType = typeof(bool);
			this.dataColumn5.DefaultValue = false;
		
			// dataColumn6
			this.dataColumn6.ColumnName = "Destination Inversion";
			this.dataColumn6.DataType = typeof(bool);
			this.dataColumn6.DefaultValue = false;
		
			// dataGridTableStyle1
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
			
			// dataGridTextBoxColumn1
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "Source";
			this.dataGridTextBoxColumn1.MappingName = "Source";
			this.dataGridTextBoxColumn1.NullText = "";
			this.dataGridTextBoxColumn1.Width = 89;
			
			// dataGridTextBoxColumn2
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "Destination";
			this.dataGridTextBoxColumn2.MappingName = "Destination";
			this.dataGridTextBoxColumn2.NullText = "";
			this.dataGridTextBoxColumn2.Width = 89;
			
			// dataGridTextBoxColumn3
			this.dataGridTextBoxColumn3.Format = "";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "Scale";
			this.dataGridTextBoxColumn3.MappingName = "Scale";
			this.dataGridTextBoxColumn3.NullText = "1";
			this.dataGridTextBoxColumn3.Width = 89;

			// dataGridTextBoxColumn4
			this.dataGridTextBoxColumn4.Format = "";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "Offset";
			this.dataGridTextBoxColumn4.MappingName = "Offset";
			this.dataGridTextBoxColumn4.NullText = "0";
			this.dataGridTextBoxColumn4.Width = 89;

			// dataGridBoolColumn1
			this.dataGridBoolColumn1.AllowNull = false;
			this.dataGridBoolColumn1.HeaderText = "Source order";
			this.dataGridBoolColumn1.MappingName = "Source Inversion";
			this.dataGridBoolColumn1.NullText = "";
			this.dataGridBoolColumn1.Width = 89;
			
			// dataGridBoolColumn2
			this.dataGridBoolColumn2.AllowNull = false;
			this.dataGridBoolColumn2.HeaderText = "Dest order";
			this.dataGridBoolColumn2.MappingName = "Destination Inversion";
			this.dataGridBoolColumn2.NullText = "";
			this.dataGridBoolColumn2.Width = 89;

			// btnPreview
			this.btnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F);
			this.btnPreview.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnPreview.Location = new System.Drawing.Point( 598, 8 );
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size( 80, 24 );
			this.btnPreview.TabIndex = 2;
			this.btnPreview.Text = "&Preview";
			this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);

			// infoLabel
			this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
			this.infoLabel.Location = new System.Drawing.Point( 116, 344 );
			this.infoLabel.Name = "infoLabel";
			this.infoLabel.ReadOnly = true;
			this.infoLabel.Size = new System.Drawing.Size( 256, 22 );
			this.infoLabel.TabIndex = 6;

			this.dataSet1.DataSetName = "NewDataSet";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("hu-HU");
			this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
			this.dataTable1});

			// lblSource
			this.lblSource.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblSource.Location = new System.Drawing.Point( 8, 20 );
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size( 102, 20 );
			this.lblSource.TabIndex = 4;
			this.lblSource.Text = "&Source";
			
			// txtSource
			this.txtSource.Location = new System.Drawing.Point( 112, 16 );
			this.txtSource.Name = "txtSource";
			this.txtSource.Size = new System.Drawing.Size( 72, 20 );
			this.txtSource.TabIndex = 5;
			this.txtSource.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSource_KeyDown);
			
			// txtDest
			this.txtDest.Location = new System.Drawing.Point( 296, 16 );
			this.txtDest.Name = "txtDest";
			this.txtDest.Size = new System.Drawing.Size( 72, 20 );
			this.txtDest.TabIndex = 7;
			this.txtDest.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtDest_KeyDown);

			// lblDest
			this.lblDest.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblDest.Location = new System.Drawing.Point( 192, 20 );
			this.lblDest.Name = "lblDest";
			this.lblDest.Size = new System.Drawing.Size( 104, 20 );
			this.lblDest.TabIndex = 6;
			this.lblDest.Text = "D&estination";
			this.lblDest.Click += new System.EventHandler(this.lblDest_Click);

			// txtScale
			this.txtScale.Location = new System.Drawing.Point( 112, 56 );
			this.txtScale.Name = "txtScale";
			this.txtScale.Size = new System.Drawing.Size( 72, 20 );
			this.txtScale.TabIndex = 10;
			this.txtScale.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtScale_KeyDown);

			// lblScale
			this.lblScale.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblScale.Location = new System.Drawing.Point( 8, 60 );
			this.lblScale.Name = "lblScale";
			this.lblScale.Size = new System.Drawing.Size( 102, 20 );
			this.lblScale.TabIndex = 9;
			this.lblScale.Text = "Sca&le";
	
			// txtOffset
			this.txtOffset.Location = new System.Drawing.Point( 296, 56 );
			this.txtOffset.Name = "txtOffset";
			this.txtOffset.Size = new System.Drawing.Size( 72, 20 );
			this.txtOffset.TabIndex = 12;
			this.txtOffset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtOffset_KeyDown);

			// lblOffset
			this.lblOffset.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblOffset.Location = new System.Drawing.Point( 192, 60 );
			this.lblOffset.Name = "lblOffset";
			this.lblOffset.Size = new System.Drawing.Size( 104, 20 );
			this.lblOffset.TabIndex = 11;
			this.lblOffset.Text = "O&ffset";
			this.lblOffset.Click += new System.EventHandler(this.lblOffset_Click);

			// chkSourceOrder
			this.chkSourceOrder.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkSourceOrder.ImeMode = System.Windows.Forms.ImeMode.On;
			this.chkSourceOrder.Location = new System.Drawing.Point( 380, 16 );
			this.chkSourceOrder.Name = "chkSourceOrder";
			this.chkSourceOrder.Size = new System.Drawing.Size( 188, 32 );
			this.chkSourceOrder.TabIndex = 8;
			this.chkSourceOrder.Text = "Source unit &before value";
			this.chkSourceOrder.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			
			// chkDestOrder
			this.chkDestOrder.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkDestOrder.ImeMode = System.Windows.Forms.ImeMode.On;
			this.chkDestOrder.Location = new System.Drawing.Point( 380, 56 );
			this.chkDestOrder.Name = "chkDestOrder";
			this.chkDestOrder.Size = new System.Drawing.Size( 188, 32 );
			this.chkDestOrder.TabIndex = 13;
			this.chkDestOrder.Text = "Destination unit before &value";
			this.chkDestOrder.TextAlign = System.Drawing.ContentAlignment.TopLeft;

			// btnAdd
			this.btnAdd.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnAdd.Location = new System.Drawing.Point( 582, 248 );
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size( 96, 23 );
			this.btnAdd.TabIndex = 7;
			this.btnAdd.Text = "&Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			
			// btnChange
			this.btnChange.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnChange.Location = new System.Drawing.Point( 582, 276 );
			this.btnChange.Name = "btnChange";
			this.btnChange.Size = new System.Drawing.Size( 96, 23 );
			this.btnChange.TabIndex = 8;
			this.btnChange.Text = "C&hange";
			this.btnChange.Click += new System.EventHandler(this.btnChange_Click);
	
			// groupBox1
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
			this.groupBox1.Location = new System.Drawing.Point( 4, 244 );
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size( 572, 92 );
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.SizeChanged += new System.EventHandler(this.dataGrid_SizeChanged);

			// btnDel
			this.btnDel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnDel.Location = new System.Drawing.Point( 582, 304 );
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size( 96, 23 );
			this.btnDel.TabIndex = 9;
			this.btnDel.Text = "&Delete";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
	
			// lblExample
			this.lblExample.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblExample.Location = new System.Drawing.Point( 8, 349 );
			this.lblExample.Name = "lblExample";
			this.lblExample.Size = new System.Drawing.Size( 112, 20 );
			this.lblExample.TabIndex = 5;
			this.lblExample.Text = "E&xample";

			// ConvControl
			this.Controls.Add(this.lblExample);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnChange);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.infoLabel);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.mainLabel);
			this.Controls.Add(this.dataGrid);
			this.Name  = "ConvControl";
			this.Size = new System.Drawing.Size( 686, 376 );
			((System.ComponentModel.ISupportInitialize) (this.dataGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.dataTable1)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.dataSet1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Event handlers
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			try
			{
				// checkFields returns false in two cases: silently when all four boxes are blank,
				// or after a message when only some are blank.
				if (!checkFields())
					return;

				string source, dest;
				double scale, offset;
				bool sourceOrder, destOrder;
				string sysdec;
				
				source = txtSource.Text;
				dest = txtDest.Text;

				sysdec = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString();

				string scaleTemp = txtScale.Text;
				string offsetTemp = txtOffset.Text;

				// Both '.' and ',' become the current culture's decimal separator, so "1.5" and
				// "1,5" parse alike. A grouped value such as "1,000.5" turns into two separators
				// and fails to parse.
				scaleTemp = scaleTemp.Replace(".", sysdec);
				scaleTemp = scaleTemp.Replace(",", sysdec);
				offsetTemp = offsetTemp.Replace(".", sysdec);
				offsetTemp = offsetTemp.Replace(",", sysdec);

				// Text that is not a number throws FormatException, which the catch below reports.
				scale = double.Parse(scaleTemp);
				offset = double.Parse(offsetTemp);
				sourceOrder = chkSourceOrder.Checked;
				destOrder = chkDestOrder.Checked;

				// The converter is built before validation and is simply dropped if validateRow
				// rejects the row.
				MetricConverter temp1 = new MetricConverter(source, dest, scale, offset, sourceOrder, destOrder);

				object[] temp2 = new object[6];
				
				temp2[0] = source;
				temp2[1] = dest;
				temp2[2] = scale;
				temp2[3] = offset;
				temp2[4] = sourceOrder;
				temp2[5] = destOrder;

				if (!this.validateRow(temp2, true, -1))
					return;

				// The row and the converter are appended in the same order, so grid row i and list
				// item i stay paired.
				dataTable1.Rows.Add(temp2);
				metricConverterList.Add(temp1);

				// Once at least one row exists, Change and Delete can act on it.
				btnDel.Enabled = true;
				btnChange.Enabled = true;

				signalListChanged(false);
			}
			catch(System.FormatException error)
			{	
				// A parse failure is reported through the application's exception handler with
				// localized text.
				string message = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.NumberFormat.Text" );
				RentazoAppException ex = new RentazoAppException( message, error );
				ExceptionHandler.Instance.ProcessException( ex, true );
			}
		}

		private void btnChange_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (!checkFields())
					return;

				string source, dest;
				double scale, offset;
				bool sourceOrder, destOrder;
				string sysdec;
		
				source = txtSource.Text;
				dest = txtDest.Text;

				sysdec = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToString();

				string scaleTemp = txtScale.Text;
				string offsetTemp = txtOffset.Text;

				scaleTemp = scaleTemp.Replace(".", sysdec);
				scaleTemp = scaleTemp.Replace(",", sysdec);
				offsetTemp = offsetTemp.Replace(".", sysdec);
				offsetTemp = offsetTemp.Replace(",", sysdec);

				scale = double.Parse(scaleTemp);
				offset = double.Parse(offsetTemp);
				sourceOrder = chkSourceOrder.Checked;
				destOrder = chkDestOrder.Checked;

				MetricConverter temp1 = new MetricConverter(source, dest, scale, offset, sourceOrder, destOrder);

				object[] temp2 = new object[6];
				
				temp2[0] = source;
				temp2[1] = dest;
				temp2[2] = scale;
				temp2[3] = offset;
				temp2[4] = sourceOrder;
				temp2[5] = destOrder;

				// A negative CurrentRowIndex means no row is current, and nothing is changed. The
				// numbers are parsed before this check.
				int selectedIndex = dataGrid.CurrentRowIndex;

				if (selectedIndex < 0)
					return;

				// With add set to false, validateRow first drops the selected row's own source.
				// This lets a row keep its source name without being reported as a duplicate.
				if (!this.validateRow(temp2, false, selectedIndex))
					return;

				// Both stores are replaced at the same index to keep them paired.
				metricConverterList[selectedIndex] = temp1;
	
				dataTable1.Rows[selectedIndex].ItemArray = temp2;

				calculateExample();
				signalListChanged(false);
			}
			catch(System.FormatException) 
			{
				// Here a parse failure is shown in a message box instead of going to the exception
				// handler.
				string message = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.NumberFormat.Text" );
				string title = AppDefines.AppName;

				MessageBox.Show(this.ParentForm, message, title , MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			int selectedIndex = dataGrid.CurrentRowIndex;

			if (selectedIndex >= 0)
			{
				// The row is removed from both stores at the same index. For example, deleting
				// index 2 of 3 makes index 1 current.
				dataTable1.Rows.RemoveAt(selectedIndex);
				metricConverterList.RemoveAt(selectedIndex);

				// The selection moves to the previous row. When row 0 is removed, Change and
				// Delete are disabled only if no rows remain.
				if (selectedIndex > 0)
					dataGrid.CurrentRowIndex = selectedIndex - 1;
				else
				{
					dataGrid.CurrentRowIndex = 0;
					if (dataTable1.Rows.Count == 0)
					{
						btnChange.Enabled = false;
						btnDel.Enabled = false;
					}
				}
	
				// The edit boxes are refilled from the row that is now current. The handler
				// ignores its arguments, so null is passed for both.
				dataGridSelectionChanged(null, null);
				signalListChanged(false);
			}
		}
	
		/// <summary>
		/// This runs on both CurrentCellChanged and Click. It clears any red marks left by
		/// validateRow, then loads the current row's converter into the boxes.
		/// </summary>
		private void dataGridSelectionChanged(object sender, System.EventArgs e)
		{
			//reset text color
			txtSource.BackColor = System.Drawing.Color.White;
			txtDest.BackColor = System.Drawing.Color.White;
			txtScale.BackColor = System.Drawing.Color.White;
			txtOffset.BackColor = System.Drawing.Color.White;


			int selectedIndex = dataGrid.CurrentRowIndex;

			if (selectedIndex >= 0)
			{
				// The grid row index is used as the list index, which relies on the two stores
				// being paired.
				MetricConverter temp1 = (MetricConverter) metricConverterList[selectedIndex];

				txtSource.Text = temp1.Source; 
				txtDest.Text = temp1.Dest; 
				// ToString uses the current culture, so the decimal separator shown matches the
				// one btnAdd_Click parses with.
				txtScale.Text = temp1.Scale.ToString(); 
				txtOffset.Text = temp1.Offset.ToString(); 
				chkSourceOrder.Checked = temp1.SourceInversion; 
				chkDestOrder.Checked = temp1.TargetInversion; 
	
				calculateExample();
			}
			else
			{
				txtScale.Text = ""; 
				txtSource.Text = ""; 
				txtDest.Text = ""; 
				txtOffset.Text  = ""; 
				infoLabel.Text = "";
			}
		}
	
		/// <summary>
		/// The fields are checked in box order, so only the first empty one is reported and
		/// focused. For example, if Source is filled and Destination is empty, the NoDestField
		/// message is shown and focus moves to Destination.
		/// </summary>
		private bool checkFields()
		{
			bool isEmptySource = string.IsNullOrEmpty( txtSource.Text );
			bool isEmptyDest = string.IsNullOrEmpty( txtDest.Text );
			bool isEmptyScale = string.IsNullOrEmpty( txtScale.Text );
			bool isEmptyOffset = string.IsNullOrEmpty( txtOffset.Text );

			if ( isEmptySource && isEmptyDest && isEmptyScale && isEmptyOffset )
				return false;
			
			string caption;
			string msg;
			
			if ( isEmptySource )
			{
				caption = RentaZoResourceManager.Instance.GetString( "MessageBox.Error.Caption" );
				msg = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.NoSourceField" );
				MessageBox.Show( this.ParentForm, msg, caption );
				txtSource.Focus();
				return false;
			}

			if ( isEmptyDest )
			{
				caption = RentaZoResourceManager.Instance.GetString( "MessageBox.Error.Caption" );
				msg = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.NoDestField" );
				MessageBox.Show( this.ParentForm, msg, caption );
				txtDest.Focus();
				return false;
			}

			if ( isEmptyScale )
			{
				caption = RentaZoResourceManager.Instance.GetString( "MessageBox.Error.Caption" );
				msg = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.NoScaleField" );
				MessageBox.Show( this.ParentForm, msg, caption );
				txtScale.Focus();
				return false;
			}

			if ( isEmptyOffset )
			{
				caption = RentaZoResourceManager.Instance.GetString( "MessageBox.Error.Caption" );
				msg = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.NoOffsetField" );
				MessageBox.Show( this.ParentForm, msg, caption );
				txtOffset.Focus();
				return false;
			}

			return true;
		}

		/// <summary>
		/// The formula is built from the raw box text, not from parsed numbers. For Source "km",
		/// Scale "1000", Destination "m" and Offset "0", the result is "m = km * 1000".
		/// </summary>
		private void calculateExample()
		{
			string source = txtSource.Text;
			string dest = txtDest.Text;
			string scale = txtScale.Text;
			string offset = txtOffset.Text;
			bool sourceOrder = chkSourceOrder.Checked;
			bool destOrder = chkDestOrder.Checked;

			string calcResult;

			// Only the exact text "0" drops the offset term. An offset of "-32" gives "... - 32",
			// and "5" gives "... + 5".
			if (offset == "0")
				calcResult = source + " * " + scale;
			else
				if (offset[0] == '-')
				calcResult = source + " * " + scale + " - " + offset.Substring(1,offset.Length-1);
				else
				calcResult = source + " * " + scale + " + " + offset;

			string calculation = dest + " = " + calcResult;

			infoLabel.Text = calculation;
		}

		/// <summary>
		/// This also runs when the group box is resized and when the scroll bar shows or hides. The
		/// width left after a 4-pixel border, the scroll bar and the row header is split evenly
		/// into six parts by integer division. For example, with a 670-pixel grid, no scroll bar
		/// and a row-header width of 0, each column gets (670 - 4) / 6 = 111.
		/// </summary>
		private void dataGrid_SizeChanged(object sender, System.EventArgs e) 
		{
			// resize table culumns to fit datagrid size
			
			int scrollerWidth = 0;

			if (vs.Visible) {
				scrollerWidth = vs.Width;
			}

			dataGridTableStyle1.GridColumnStyles[0].Width = (dataGrid.Size.Width - 4 - scrollerWidth - dataGrid.RowHeaderWidth) / 6;	   
			dataGridTableStyle1.GridColumnStyles[1].Width = (dataGrid.Size.Width - 4 - scrollerWidth - dataGrid.RowHeaderWidth) / 6;	   
			dataGridTableStyle1.GridColumnStyles[2].Width = (dataGrid.Size.Width - 4 - scrollerWidth - dataGrid.RowHeaderWidth) / 6;	   
			dataGridTableStyle1.GridColumnStyles[3].Width = (dataGrid.Size.Width - 4 - scrollerWidth - dataGrid.RowHeaderWidth) / 6;
			dataGridTableStyle1.GridColumnStyles[4].Width = (dataGrid.Size.Width - 4 - scrollerWidth - dataGrid.RowHeaderWidth) / 6;
			dataGridTableStyle1.GridColumnStyles[5].Width = (dataGrid.Size.Width - 4 - scrollerWidth - dataGrid.RowHeaderWidth) / 6;

			//there is a bug? in the original code, because the column is not 
			//updated until someone not click on a cell in the last column last row.
			//bugzilla 609
			if (dataGrid.Controls[0].Visible) {
				//hack. hack. hack
				dataGrid.TableStyles[0].GridColumnStyles[0].Width += 1;
				// Widening and then narrowing the first column by one pixel leaves its width
				// unchanged but makes the grid lay its columns out again, and Update repaints at
				// once. This runs only while the grid's first child control is visible.
				dataGrid.TableStyles[0].GridColumnStyles[0].Width -= 1;
				dataGrid.Update();
			}
		}

		/// <summary>
		/// Incomplete and duplicate entries are reported with the application name as the title and
		/// localized text.
		/// </summary>
		private void IncompleteMessageBox()
		{
			string message = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.IncompleteList.Text" );
			string title   = AppDefines.AppName;

			MessageBox.Show( this.ParentForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		private void DuplicateMessageBox()
		{
			string message = RentaZoResourceManager.Instance.GetString( "TranslationEnvironment.DuplicateItem.Text" );
			string title = AppDefines.AppName;

			MessageBox.Show( this.ParentForm, message, title  , MessageBoxButtons.OK, MessageBoxIcon.Error );
		}

		/// <summary>
		/// An element is flagged when its text is empty or whitespace only. For example, "  " is
		/// flagged, while a double or bool never is, because it prints as "1" or "True". Flags are
		/// only ever set to true, so the caller must pass a fresh array.
		/// </summary>
		private void isRowIncomplete(object[] rowElements, ref bool[] rowElementsIncomplete) 
		{
			for (int i = 0; i < rowElements.Length; i ++) {
				Regex blanksExist = new Regex("^\\s+$");
				if (rowElements[i].ToString() == "" || blanksExist.IsMatch(rowElements[i].ToString()) || rowElements[i] == null) {
					rowElementsIncomplete[i] = true;
				}
			}
		}
		
		/// <summary>
		/// The last element is compared with every earlier one as text, and the index of the first
		/// match is returned. For example, ["km", "m", "km"] returns 0, and a list of one element
		/// returns -1. The entry being tested must therefore be appended last.
		/// </summary>
		private int duplicateItem(ArrayList array) 
		{
			for (int i = 0; i < array.Count - 1; i ++) {
				if (array[i].ToString() == array[array.Count-1].ToString()) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns true only when no field is blank and the new source name is not already used by
		/// another row. The source and destination lists are first rebuilt from
		/// metricConverterList.
		/// </summary>
		private bool validateRow(object[] rowElements, bool add, int rowIndex) 
		{        
			//check both source and dest for duplicate entries
			//first get all source/dest that are active
			ArrayList sourceChecker = new ArrayList();
			ArrayList destChecker = new ArrayList();

			getSourceAndDestListsFromMetricConvList(sourceChecker, destChecker);

			//add/replace the new element and make sure the original source/target is removed!!
			if (true == add) {
				sourceChecker.Add(rowElements[0].ToString());
				destChecker.Add(rowElements[1].ToString());	
			} else {
				// rowIndex must be a valid list index here. Example: with sources [km, m] and row
				// 1 edited while keeping "m", the list becomes [km] and then [km, m], so no
				// duplicate is found.
				sourceChecker.RemoveAt(rowIndex);
				destChecker.RemoveAt(rowIndex);
				sourceChecker.Add(rowElements[0].ToString());
				destChecker.Add(rowElements[1].ToString());
			}

			//check for empty cells
			bool[] rowElementsIncomplete = new bool[rowElements.Length];
			
			//check for the incomplete items
			this.isRowIncomplete(rowElements, ref rowElementsIncomplete);
			bool isIncomplete = false;
			
			// Each blank field among the first four is marked red. Any blank field stops
			// validation before the duplicate check.
			for (int i = 0; i < rowElementsIncomplete.Length; i ++) {
				//mark the error for the user
				if (rowElementsIncomplete[0] == true) {
					txtSource.BackColor = System.Drawing.Color.Red;
					isIncomplete = true;
				}
				
				if (rowElementsIncomplete[1] == true) {
					txtDest.BackColor = System.Drawing.Color.Red;
					isIncomplete = true;
				}
				
				if (rowElementsIncomplete[2] == true) {
					txtScale.BackColor = System.Drawing.Color.Red;
					isIncomplete = true;
				}

				if (rowElementsIncomplete[3] == true) {
					txtOffset.BackColor = System.Drawing.Color.Red;
					isIncomplete = true;
				}
			}
			
			if (true == isIncomplete) {
				IncompleteMessageBox();
				return false;
			}
			
			//check for the duplicate items
			int duplicate = this.duplicateItem(sourceChecker);
			
			if (duplicate != -1) {
				txtSource.BackColor = System.Drawing.Color.Red;
				DuplicateMessageBox();
				return false;
			}
			
			//reset textbox bg color
			txtSource.BackColor = System.Drawing.Color.White;
			txtDest.BackColor = System.Drawing.Color.White;
			txtScale.BackColor = System.Drawing.Color.White;
			txtOffset.BackColor = System.Drawing.Color.White;
			
			return true;
		}

		/// <summary>
		/// The names are appended in list order, so index i matches row i.
		/// </summary>
		private void getSourceAndDestListsFromMetricConvList(ArrayList sourceList, ArrayList destList) 
		{	
			for (int i = 0; i < this.metricConverterList.Count; i ++) {
				MetricConverter temp = (MetricConverter) metricConverterList[i];
				sourceList.Add(temp.Source);
				destList.Add(temp.Dest);
			}
		}

		//send the event to the outside world
		private void signalListChanged(bool mainList)
		{
			// The event is raised only when there are subscribers, and it passes this control's
			// number so a listener can tell which instance changed.
			if (ListChanged != null) 
				ListChanged(this, mainList, this.controlNumber);
		}

		//pass the Preview event to the main dialog
		private void btnPreview_Click(object sender, System.EventArgs e)
		{
			// The Preview request is forwarded with this control as the sender.
			if (this.PreviewRequested != null)
				this.PreviewRequested(this);
		}

		private void txtSource_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Keys are left unhandled so these text boxes process them themselves.
			e.Handled = false;
		}

		private void txtDest_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{	
			e.Handled = false;
		}

		private void txtOffset_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			e.Handled = false;
		}

		private void txtScale_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{	
			e.Handled = false;
		}

		#endregion

		#region Properties
		/// <summary>
		/// The setter only replaces the field. Column widths in dataGrid_SizeChanged are set on
		/// whatever style this field holds, while the one-pixel nudge acts on the grid's first
		/// table style.
		/// </summary>
		public DataGridTableStyle DataGridTableStyle { 
			set {
				this.dataGridTableStyle1 = value;
			}
			get {
				return this.dataGridTableStyle1;
			}
		}
		
		/// <summary>
		/// This number is passed with every ListChanged event.
		/// </summary>
		public int ControlNumber { 
			set {
				this.controlNumber = value;
			}
			get {
				return this.controlNumber;
			}
		}
		
		public Label MainLabel { 
			set {
				this.mainLabel = value;
			}
			get {
				return this.mainLabel;
			}
		}

		/// <summary>
		/// The setter stores the caller's ArrayList reference, so later Add, Change and Delete
		/// edits also change the caller's list. The table is cleared and refilled with one row per
		/// converter, in order. Each LoadDataRow appends a row and accepts its changes. The edit
		/// boxes are then refreshed.
		/// </summary>
		public ArrayList MetricConverterList {
			get { return this.metricConverterList; }
			set
			{
				this.metricConverterList = value;
				dataTable1.Clear();
				for (int i = 0 ; i < value.Count; i++)
				{
					MetricConverter convExample = (MetricConverter) value[i];
					object[] temp = new object[6];
					
					temp[0] = convExample.Source;
					temp[1] = convExample.Dest;
					temp[2] = convExample.Scale;
					temp[3] = convExample.Offset;
					temp[4] = convExample.SourceInversion;
					temp[5] = convExample.TargetInversion;
					
					dataTable1.BeginLoadData();
					dataTable1.LoadDataRow(temp, true);
					dataTable1.EndLoadData();					
				}
				dataGridSelectionChanged(null, null);
			}
		}
		#endregion

		/// <summary>
		/// This value identifies the instance in ListChanged and is set through ControlNumber.
		/// </summary>
		private int controlNumber;
		
		/// <summary>
		/// Item i is the MetricConverter for dataTable1 row i, and every edit path keeps the two in
		/// step.
		/// </summary>
		private ArrayList metricConverterList;

		private void lblDest_Click(object sender, EventArgs e)
		{

		}

		private void lblOffset_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// This is the grid's vertical scroll bar, captured in the constructor. Its width is taken
		/// off the usable column width while it is visible.
		/// </summary>
		VScrollBar vs;

		// if this variable is true this messes up Initial layout from stupid anchor stuff.
		private bool anchorsReady = false;
	}
}
