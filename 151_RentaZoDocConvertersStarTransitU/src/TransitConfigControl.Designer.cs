using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.DocConverters.StarTransit.UI
{
	partial class TransitConfigControl
	{
		/// <summary>
		/// The variable that contains the designer elements.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        #region Winform Designer generated code for TransitConfigControl
		private void InitializeComponent()
		{
            this.label6 = new System.Windows.Forms.Label();
            this.ddTrDocExp_ExpProofreadAs = new System.Windows.Forms.ComboBox();
            this.cbTrDocExp_ExportContextAs100 = new System.Windows.Forms.CheckBox();
            this.cbTrDocImp_ImportCommentFromSourceLangFiles = new System.Windows.Forms.CheckBox();
            this.cbTrDocImp_TreatMarkupAsXML = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.horizontalLine2 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalLine3 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ddTrDocExp_ExpR1ConfirmedAs = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.ddTrDocImp_SpellCheckedAs = new System.Windows.Forms.ComboBox();
            this.ddTrDocImp_Checked1As = new System.Windows.Forms.ComboBox();
            this.ddTrDocImp_Checked2As = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(8, 211);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(276, 21);
            this.label6.TabIndex = 15;
            this.label6.Text = "Export R&eviewer 2 confirmed segments as";
            // 
            // ddTrDocExp_ExpProofreadAs
            // 
            this.ddTrDocExp_ExpProofreadAs.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ddTrDocExp_ExpProofreadAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTrDocExp_ExpProofreadAs.FormattingEnabled = true;
            this.ddTrDocExp_ExpProofreadAs.Location = new System.Drawing.Point(284, 211);
            this.ddTrDocExp_ExpProofreadAs.Name = "ddTrDocExp_ExpProofreadAs";
            this.ddTrDocExp_ExpProofreadAs.Size = new System.Drawing.Size(172, 21);
            this.ddTrDocExp_ExpProofreadAs.TabIndex = 16;
            this.ddTrDocExp_ExpProofreadAs.SelectedIndexChanged += new System.EventHandler(this.onChanged);
            // 
            // cbTrDocExp_ExportContextAs100
            // 
            this.cbTrDocExp_ExportContextAs100.Checked = true;
            this.cbTrDocExp_ExportContextAs100.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTrDocExp_ExportContextAs100.Location = new System.Drawing.Point(8, 188);
            this.cbTrDocExp_ExportContextAs100.Name = "cbTrDocExp_ExportContextAs100";
            this.cbTrDocExp_ExportContextAs100.Size = new System.Drawing.Size(448, 20);
            this.cbTrDocExp_ExportContextAs100.TabIndex = 14;
            this.cbTrDocExp_ExportContextAs100.Text = "Export con&text matches as 100%";
            this.cbTrDocExp_ExportContextAs100.UseVisualStyleBackColor = true;
            this.cbTrDocExp_ExportContextAs100.CheckedChanged += new System.EventHandler(this.onChanged);
            // 
            // cbTrDocImp_ImportCommentFromSourceLangFiles
            // 
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.Location = new System.Drawing.Point(8, 48);
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.Name = "cbTrDocImp_ImportCommentFromSourceLangFiles";
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.Size = new System.Drawing.Size(448, 20);
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.TabIndex = 3;
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.Text = "Import co&mments from source language files";
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.UseVisualStyleBackColor = true;
            this.cbTrDocImp_ImportCommentFromSourceLangFiles.CheckedChanged += new System.EventHandler(this.onChanged);
            // 
            // cbTrDocImp_TreatMarkupAsXML
            // 
            this.cbTrDocImp_TreatMarkupAsXML.Checked = true;
            this.cbTrDocImp_TreatMarkupAsXML.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTrDocImp_TreatMarkupAsXML.Location = new System.Drawing.Point(8, 24);
            this.cbTrDocImp_TreatMarkupAsXML.Name = "cbTrDocImp_TreatMarkupAsXML";
            this.cbTrDocImp_TreatMarkupAsXML.Size = new System.Drawing.Size(448, 20);
            this.cbTrDocImp_TreatMarkupAsXML.TabIndex = 2;
            this.cbTrDocImp_TreatMarkupAsXML.Text = "Treat markup as &XML";
            this.cbTrDocImp_TreatMarkupAsXML.UseVisualStyleBackColor = true;
            this.cbTrDocImp_TreatMarkupAsXML.CheckedChanged += new System.EventHandler(this.onChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (238)));
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(144, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Import options - general";
            // 
            // horizontalLine1
            // 
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(148, 8);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(308, 8);
            this.horizontalLine1.TabIndex = 1;
            this.horizontalLine1.TabStop = false;
            // 
            // horizontalLine2
            // 
            this.horizontalLine2.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine2.Location = new System.Drawing.Point(192, 76);
            this.horizontalLine2.Name = "horizontalLine2";
            this.horizontalLine2.Size = new System.Drawing.Size(264, 8);
            this.horizontalLine2.TabIndex = 5;
            this.horizontalLine2.TabStop = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (238)));
            this.label2.Location = new System.Drawing.Point(4, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(188, 20);
            this.label2.TabIndex = 4;
            this.label2.Text = "Import options - segment status";
            // 
            // horizontalLine3
            // 
            this.horizontalLine3.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine3.Location = new System.Drawing.Point(96, 172);
            this.horizontalLine3.Name = "horizontalLine3";
            this.horizontalLine3.Size = new System.Drawing.Size(360, 8);
            this.horizontalLine3.TabIndex = 13;
            this.horizontalLine3.TabStop = false;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (238)));
            this.label3.Location = new System.Drawing.Point(4, 168);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(92, 20);
            this.label3.TabIndex = 12;
            this.label3.Text = "Export options";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 236);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(276, 21);
            this.label4.TabIndex = 17;
            this.label4.Text = "Export &Reviewer 1 confirmed segments as";
            // 
            // ddTrDocExp_ExpR1ConfirmedAs
            // 
            this.ddTrDocExp_ExpR1ConfirmedAs.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ddTrDocExp_ExpR1ConfirmedAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTrDocExp_ExpR1ConfirmedAs.FormattingEnabled = true;
            this.ddTrDocExp_ExpR1ConfirmedAs.Location = new System.Drawing.Point(284, 236);
            this.ddTrDocExp_ExpR1ConfirmedAs.Name = "ddTrDocExp_ExpR1ConfirmedAs";
            this.ddTrDocExp_ExpR1ConfirmedAs.Size = new System.Drawing.Size(172, 21);
            this.ddTrDocExp_ExpR1ConfirmedAs.TabIndex = 18;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(8, 92);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(276, 21);
            this.label5.TabIndex = 6;
            this.label5.Text = "Import &Spell checked as";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(8, 113);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(276, 21);
            this.label7.TabIndex = 8;
            this.label7.Text = "Import &Checked 1 as";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 134);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(276, 21);
            this.label8.TabIndex = 10;
            this.label8.Text = "Import C&hecked 2 as";
            // 
            // ddTrDocImp_SpellCheckedAs
            // 
            this.ddTrDocImp_SpellCheckedAs.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ddTrDocImp_SpellCheckedAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTrDocImp_SpellCheckedAs.FormattingEnabled = true;
            this.ddTrDocImp_SpellCheckedAs.Location = new System.Drawing.Point(284, 89);
            this.ddTrDocImp_SpellCheckedAs.Name = "ddTrDocImp_SpellCheckedAs";
            this.ddTrDocImp_SpellCheckedAs.Size = new System.Drawing.Size(172, 21);
            this.ddTrDocImp_SpellCheckedAs.TabIndex = 7;
            // 
            // ddTrDocImp_Checked1As
            // 
            this.ddTrDocImp_Checked1As.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ddTrDocImp_Checked1As.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTrDocImp_Checked1As.FormattingEnabled = true;
            this.ddTrDocImp_Checked1As.Location = new System.Drawing.Point(284, 113);
            this.ddTrDocImp_Checked1As.Name = "ddTrDocImp_Checked1As";
            this.ddTrDocImp_Checked1As.Size = new System.Drawing.Size(172, 21);
            this.ddTrDocImp_Checked1As.TabIndex = 9;
            // 
            // ddTrDocImp_Checked2As
            // 
            this.ddTrDocImp_Checked2As.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ddTrDocImp_Checked2As.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddTrDocImp_Checked2As.FormattingEnabled = true;
            this.ddTrDocImp_Checked2As.Location = new System.Drawing.Point(284, 137);
            this.ddTrDocImp_Checked2As.Name = "ddTrDocImp_Checked2As";
            this.ddTrDocImp_Checked2As.Size = new System.Drawing.Size(172, 21);
            this.ddTrDocImp_Checked2As.TabIndex = 11;
            // 
            // TransitConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ddTrDocImp_Checked2As);
            this.Controls.Add(this.ddTrDocImp_Checked1As);
            this.Controls.Add(this.ddTrDocImp_SpellCheckedAs);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ddTrDocExp_ExpR1ConfirmedAs);
            this.Controls.Add(this.horizontalLine3);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.horizontalLine2);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.horizontalLine1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ddTrDocExp_ExpProofreadAs);
            this.Controls.Add(this.cbTrDocExp_ExportContextAs100);
            this.Controls.Add(this.cbTrDocImp_ImportCommentFromSourceLangFiles);
            this.Controls.Add(this.cbTrDocImp_TreatMarkupAsXML);
            this.MinimumSize = new System.Drawing.Size(462, 267);
            this.Name = "TransitConfigControl";
            this.Size = new System.Drawing.Size(462, 267);
            this.ResumeLayout(false);

		}
        #endregion

        private Label label6;
		private ComboBox ddTrDocExp_ExpProofreadAs;
		private CheckBox cbTrDocExp_ExportContextAs100;
		private CheckBox cbTrDocImp_ImportCommentFromSourceLangFiles;
		private CheckBox cbTrDocImp_TreatMarkupAsXML;
		private Label label1;
		private HorizontalLine horizontalLine1;
		private HorizontalLine horizontalLine2;
		private Label label2;
		private HorizontalLine horizontalLine3;
		private Label label3;
		private Label label4;
		private ComboBox ddTrDocExp_ExpR1ConfirmedAs;
		private Label label5;
		private Label label7;
		private Label label8;
		private ComboBox ddTrDocImp_SpellCheckedAs;
		private ComboBox ddTrDocImp_Checked1As;
		private ComboBox ddTrDocImp_Checked2As;
	}
}
