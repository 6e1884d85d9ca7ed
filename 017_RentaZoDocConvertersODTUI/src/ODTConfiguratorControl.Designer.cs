using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Utils.Gui;
using RentaZo.Common;

namespace RentaZo.DocConverters.ODT.UI {
	/// <summary>
	/// User control that provides GUI configuration for a converter
	/// </summary>
	public partial class ODTConfiguratorControl : ConverterConfiguratorControlBase {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components; 

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent() {
			this.gbSpecialChars = new System.Windows.Forms.GroupBox();
			this.cmbTab = new System.Windows.Forms.ComboBox();
			this.lblTab = new System.Windows.Forms.Label();
			this.cmbSoftBreak = new System.Windows.Forms.ComboBox();
			this.lblSoftBreak = new System.Windows.Forms.Label();
			this.gbExcludedStyles = new System.Windows.Forms.GroupBox();
			this.lvStyles = new System.Windows.Forms.ListView();
			this.Style = new System.Windows.Forms.ColumnHeader();
			this.IntExt = new System.Windows.Forms.ColumnHeader();
			this.cbExternal = new System.Windows.Forms.CheckBox();
			this.btnRemoveStyle = new System.Windows.Forms.Button();
			this.btnAddStyle = new System.Windows.Forms.Button();
			this.tbStyleName = new System.Windows.Forms.TextBox();
			this.gbImportContent = new System.Windows.Forms.GroupBox();
			this.cbImportHeaderAndFooter = new System.Windows.Forms.CheckBox();
			this.cbImportIndex = new System.Windows.Forms.CheckBox();
			this.cbImportTOC = new System.Windows.Forms.CheckBox();
			this.cbImportComments = new System.Windows.Forms.CheckBox();
			this.cbImportHidden = new System.Windows.Forms.CheckBox();
			this.gbExport = new System.Windows.Forms.GroupBox();
			this.cbUpdateFields = new System.Windows.Forms.CheckBox();
			this.gbSpecialChars.SuspendLayout();
			this.gbExcludedStyles.SuspendLayout();
			this.gbImportContent.SuspendLayout();
			this.gbExport.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbSpecialChars
			// 
			this.gbSpecialChars.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.gbSpecialChars.Controls.Add( this.cmbTab );
			this.gbSpecialChars.Controls.Add( this.lblTab );
			this.gbSpecialChars.Controls.Add( this.cmbSoftBreak );
			this.gbSpecialChars.Controls.Add( this.lblSoftBreak );
			this.gbSpecialChars.Location = new System.Drawing.Point( 3, 160 );
			this.gbSpecialChars.Name = "gbSpecialChars";
			this.gbSpecialChars.Size = new System.Drawing.Size( 498, 72 );
			this.gbSpecialChars.TabIndex = 2;
			this.gbSpecialChars.TabStop = false;
			this.gbSpecialChars.Text = "Special characters";
			// 
			// cmbTab
			// 
			this.cmbTab.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cmbTab.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTab.FormattingEnabled = true;
			this.cmbTab.Location = new System.Drawing.Point( 208, 40 );
			this.cmbTab.Name = "cmbTab";
			this.cmbTab.Size = new System.Drawing.Size( 282, 21 );
			this.cmbTab.TabIndex = 3;
			this.cmbTab.SelectedIndexChanged += new System.EventHandler( this.cmbTab_SelectedIndexChanged );
			// 
			// lblTab
			// 
			this.lblTab.Location = new System.Drawing.Point( 8, 44 );
			this.lblTab.Name = "lblTab";
			this.lblTab.Size = new System.Drawing.Size( 196, 20 );
			this.lblTab.TabIndex = 2;
			this.lblTab.Text = "Ta&b";
			// 
			// cmbSoftBreak
			// 
			this.cmbSoftBreak.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cmbSoftBreak.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSoftBreak.FormattingEnabled = true;
			this.cmbSoftBreak.Location = new System.Drawing.Point( 208, 16 );
			this.cmbSoftBreak.Name = "cmbSoftBreak";
			this.cmbSoftBreak.Size = new System.Drawing.Size( 282, 21 );
			this.cmbSoftBreak.TabIndex = 1;
			this.cmbSoftBreak.SelectedIndexChanged += new System.EventHandler( this.cmbSoftBreak_SelectedIndexChanged );
			// 
			// lblSoftBreak
			// 
			this.lblSoftBreak.Location = new System.Drawing.Point( 8, 20 );
			this.lblSoftBreak.Name = "lblSoftBreak";
			this.lblSoftBreak.Size = new System.Drawing.Size( 196, 20 );
			this.lblSoftBreak.TabIndex = 0;
			this.lblSoftBreak.Text = "Soft br&eak";
			// 
			// gbExcludedStyles
			// 
			this.gbExcludedStyles.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.gbExcludedStyles.Controls.Add( this.lvStyles );
			this.gbExcludedStyles.Controls.Add( this.cbExternal );
			this.gbExcludedStyles.Controls.Add( this.btnRemoveStyle );
			this.gbExcludedStyles.Controls.Add( this.btnAddStyle );
			this.gbExcludedStyles.Controls.Add( this.tbStyleName );
			this.gbExcludedStyles.Location = new System.Drawing.Point( 3, 240 );
			this.gbExcludedStyles.Name = "gbExcludedStyles";
			this.gbExcludedStyles.Size = new System.Drawing.Size( 498, 156 );
			this.gbExcludedStyles.TabIndex = 3;
			this.gbExcludedStyles.TabStop = false;
			this.gbExcludedStyles.Text = "Excluded styles";
			this.gbExcludedStyles.Visible = false;
			// 
			// lvStyles
			// 
			this.lvStyles.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
						| System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.lvStyles.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.Style,
            this.IntExt} );
			this.lvStyles.FullRowSelect = true;
			this.lvStyles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvStyles.Location = new System.Drawing.Point( 8, 40 );
			this.lvStyles.MultiSelect = false;
			this.lvStyles.Name = "lvStyles";
			this.lvStyles.Size = new System.Drawing.Size( 300, 108 );
			this.lvStyles.TabIndex = 2;
			this.lvStyles.UseCompatibleStateImageBehavior = false;
			this.lvStyles.View = System.Windows.Forms.View.Details;
			this.lvStyles.SelectedIndexChanged += new System.EventHandler( this.lvStyles_SelectedIndexChanged );
			// 
			// Style
			// 
			this.Style.Text = "Style";
			this.Style.Width = 200;
			// 
			// IntExt
			// 
			this.IntExt.Text = "Int/Ext";
			this.IntExt.Width = 57;
			// 
			// cbExternal
			// 
			this.cbExternal.Location = new System.Drawing.Point( 208, 16 );
			this.cbExternal.Name = "cbExternal";
			this.cbExternal.Size = new System.Drawing.Size( 100, 22 );
			this.cbExternal.TabIndex = 1;
			this.cbExternal.Text = "E&xternal";
			// 
			// btnRemoveStyle
			// 
			this.btnRemoveStyle.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnRemoveStyle.Enabled = false;
			this.btnRemoveStyle.Location = new System.Drawing.Point( 314, 44 );
			this.btnRemoveStyle.Name = "btnRemoveStyle";
			this.btnRemoveStyle.Size = new System.Drawing.Size( 176, 22 );
			this.btnRemoveStyle.TabIndex = 4;
			this.btnRemoveStyle.Text = "Remo&ve style";
			this.btnRemoveStyle.Click += new System.EventHandler( this.btnRemoveStyle_Click );
			// 
			// btnAddStyle
			// 
			this.btnAddStyle.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.btnAddStyle.Enabled = false;
			this.btnAddStyle.Location = new System.Drawing.Point( 314, 16 );
			this.btnAddStyle.Name = "btnAddStyle";
			this.btnAddStyle.Size = new System.Drawing.Size( 176, 22 );
			this.btnAddStyle.TabIndex = 3;
			this.btnAddStyle.Text = "A&dd style";
			this.btnAddStyle.Click += new System.EventHandler( this.btnAddStyle_Click );
			// 
			// tbStyleName
			// 
			this.tbStyleName.Location = new System.Drawing.Point( 8, 16 );
			this.tbStyleName.Name = "tbStyleName";
			this.tbStyleName.Size = new System.Drawing.Size( 192, 20 );
			this.tbStyleName.TabIndex = 0;
			this.tbStyleName.TextChanged += new System.EventHandler( this.tbStyleName_TextChanged );
			// 
			// gbImportContent
			// 
			this.gbImportContent.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.gbImportContent.Controls.Add( this.cbImportHeaderAndFooter );
			this.gbImportContent.Controls.Add( this.cbImportIndex );
			this.gbImportContent.Controls.Add( this.cbImportTOC );
			this.gbImportContent.Controls.Add( this.cbImportComments );
			this.gbImportContent.Controls.Add( this.cbImportHidden );
			this.gbImportContent.Location = new System.Drawing.Point( 3, 3 );
			this.gbImportContent.Name = "gbImportContent";
			this.gbImportContent.Size = new System.Drawing.Size( 498, 98 );
			this.gbImportContent.TabIndex = 0;
			this.gbImportContent.TabStop = false;
			this.gbImportContent.Text = "Content to import";
			// 
			// cbImportHeaderAndFooter
			// 
			this.cbImportHeaderAndFooter.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cbImportHeaderAndFooter.Location = new System.Drawing.Point( 8, 70 );
			this.cbImportHeaderAndFooter.Name = "cbImportHeaderAndFooter";
			this.cbImportHeaderAndFooter.Size = new System.Drawing.Size( 234, 20 );
			this.cbImportHeaderAndFooter.TabIndex = 4;
			this.cbImportHeaderAndFooter.Text = "Import hea&der and footer";
			this.cbImportHeaderAndFooter.UseVisualStyleBackColor = true;
			this.cbImportHeaderAndFooter.CheckedChanged += new System.EventHandler( this.cbImportHeaderAndFooter_CheckedChanged );
			// 
			// cbImportIndex
			// 
			this.cbImportIndex.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cbImportIndex.Location = new System.Drawing.Point( 256, 44 );
			this.cbImportIndex.Name = "cbImportIndex";
			this.cbImportIndex.Size = new System.Drawing.Size( 234, 20 );
			this.cbImportIndex.TabIndex = 3;
			this.cbImportIndex.Text = "Import &index";
			this.cbImportIndex.UseVisualStyleBackColor = true;
			this.cbImportIndex.CheckedChanged += new System.EventHandler( this.cbImportIndex_CheckedChanged );
			// 
			// cbImportTOC
			// 
			this.cbImportTOC.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cbImportTOC.Location = new System.Drawing.Point( 8, 44 );
			this.cbImportTOC.Name = "cbImportTOC";
			this.cbImportTOC.Size = new System.Drawing.Size( 234, 20 );
			this.cbImportTOC.TabIndex = 2;
			this.cbImportTOC.Text = "Import &TOC";
			this.cbImportTOC.UseVisualStyleBackColor = true;
			this.cbImportTOC.CheckedChanged += new System.EventHandler( this.cbImportTOC_CheckedChanged );
			// 
			// cbImportComments
			// 
			this.cbImportComments.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cbImportComments.Location = new System.Drawing.Point( 256, 20 );
			this.cbImportComments.Name = "cbImportComments";
			this.cbImportComments.Size = new System.Drawing.Size( 234, 20 );
			this.cbImportComments.TabIndex = 1;
			this.cbImportComments.Text = "Import &comments";
			this.cbImportComments.UseVisualStyleBackColor = true;
			this.cbImportComments.CheckedChanged += new System.EventHandler( this.cbImportComments_CheckedChanged );
			// 
			// cbImportHidden
			// 
			this.cbImportHidden.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cbImportHidden.Location = new System.Drawing.Point( 8, 20 );
			this.cbImportHidden.Name = "cbImportHidden";
			this.cbImportHidden.Size = new System.Drawing.Size( 234, 20 );
			this.cbImportHidden.TabIndex = 0;
			this.cbImportHidden.Text = "Import &hidden text";
			this.cbImportHidden.UseVisualStyleBackColor = true;
			this.cbImportHidden.CheckedChanged += new System.EventHandler( this.cbImportHidden_CheckedChanged );
			// 
			// gbExport
			// 
			this.gbExport.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.gbExport.Controls.Add( this.cbUpdateFields );
			this.gbExport.Location = new System.Drawing.Point( 3, 107 );
			this.gbExport.Name = "gbExport";
			this.gbExport.Size = new System.Drawing.Size( 498, 48 );
			this.gbExport.TabIndex = 1;
			this.gbExport.TabStop = false;
			this.gbExport.Text = "Export";
			// 
			// cbUpdateFields
			// 
			this.cbUpdateFields.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
						| System.Windows.Forms.AnchorStyles.Right ) ) );
			this.cbUpdateFields.Location = new System.Drawing.Point( 8, 20 );
			this.cbUpdateFields.Name = "cbUpdateFields";
			this.cbUpdateFields.Size = new System.Drawing.Size( 234, 20 );
			this.cbUpdateFields.TabIndex = 0;
			this.cbUpdateFields.Text = "&Update fields";
			this.cbUpdateFields.UseVisualStyleBackColor = true;
			this.cbUpdateFields.CheckedChanged += new System.EventHandler( this.cbUpdateFields_CheckedChanged );
			// 
			// ODTConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.gbExport );
			this.Controls.Add( this.gbSpecialChars );
			this.Controls.Add( this.gbExcludedStyles );
			this.Controls.Add( this.gbImportContent );
			this.MinimumSize = new System.Drawing.Size( 504, 405 );
			this.Name = "ODTConfiguratorControl";
			this.Size = new System.Drawing.Size( 504, 405 );
			this.gbSpecialChars.ResumeLayout( false );
			this.gbExcludedStyles.ResumeLayout( false );
			this.gbExcludedStyles.PerformLayout();
			this.gbImportContent.ResumeLayout( false );
			this.gbExport.ResumeLayout( false );
			this.ResumeLayout( false );

		}
		#endregion

		private System.Windows.Forms.GroupBox gbSpecialChars;
		private System.Windows.Forms.ComboBox cmbTab;
		private System.Windows.Forms.Label lblTab;
		private System.Windows.Forms.ComboBox cmbSoftBreak;
		private System.Windows.Forms.Label lblSoftBreak;
		protected System.Windows.Forms.GroupBox gbExcludedStyles;
		protected System.Windows.Forms.ListView lvStyles;
		protected System.Windows.Forms.ColumnHeader Style;
		protected System.Windows.Forms.ColumnHeader IntExt;
		protected System.Windows.Forms.CheckBox cbExternal;
		protected System.Windows.Forms.Button btnRemoveStyle;
		protected System.Windows.Forms.Button btnAddStyle;
		protected System.Windows.Forms.TextBox tbStyleName;
		private System.Windows.Forms.GroupBox gbImportContent;
		private System.Windows.Forms.CheckBox cbImportHeaderAndFooter;
		private System.Windows.Forms.CheckBox cbImportIndex;
		private System.Windows.Forms.CheckBox cbImportTOC;
		private System.Windows.Forms.CheckBox cbImportComments;
		private System.Windows.Forms.CheckBox cbImportHidden;
		private System.Windows.Forms.GroupBox gbExport;
		private System.Windows.Forms.CheckBox cbUpdateFields;
	}
}
