using System;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
	public partial class Form_register_bilingual
	{
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Button ButtonClose;
		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.Button ButtonRegist;
		internal System.Windows.Forms.DataGridView GridViewTaiyaku;
		internal System.Windows.Forms.StatusStrip StatusStrip1;
		internal System.Windows.Forms.ToolStripProgressBar ToolStripProgressBar1;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.ToolTip ToolTip1;
		internal ButtonHelp ButtonHelp;
		internal System.Windows.Forms.ComboBox ComboBoxBunsho;
		internal System.Windows.Forms.Label Label13;
		internal System.Windows.Forms.Label Label12;
		internal System.Windows.Forms.Label Label_lang2;
		internal System.Windows.Forms.Label Label_lang1;
		private System.Windows.Forms.DataGridViewTextBoxColumn 原文;
		private System.Windows.Forms.DataGridViewTextBoxColumn 翻訳文;

		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_register_bilingual));
			System.Windows.Forms.DataGridViewCellStyle cellStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.ButtonClose = new System.Windows.Forms.Button();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.Label13 = new System.Windows.Forms.Label();
			this.Label_lang2 = new System.Windows.Forms.Label();
			this.Label_lang1 = new System.Windows.Forms.Label();
			this.Label12 = new System.Windows.Forms.Label();
			this.ComboBoxBunsho = new System.Windows.Forms.ComboBox();
			this.ButtonRegist = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.GridViewTaiyaku = new System.Windows.Forms.DataGridView();
			this.原文 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.翻訳文 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.StatusStrip1 = new System.Windows.Forms.StatusStrip();
			this.ToolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.ButtonHelp = new ButtonHelp();
			this.Panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.GridViewTaiyaku).BeginInit();
			this.StatusStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			// ButtonClose
			//
			resources.ApplyResources(this.ButtonClose, "ButtonClose");
			this.ButtonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonClose.Name = "ButtonClose";
			this.ToolTip1.SetToolTip(this.ButtonClose, resources.GetString("ButtonClose.ToolTip"));
			this.ButtonClose.UseVisualStyleBackColor = true;
			this.ButtonClose.Click += new System.EventHandler(this.ButtonClose_Click);
			//
			// Panel1
			//
			resources.ApplyResources(this.Panel1, "Panel1");
			this.Panel1.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
			this.Panel1.Controls.Add(this.Label13);
			this.Panel1.Controls.Add(this.Label_lang2);
			this.Panel1.Controls.Add(this.Label_lang1);
			this.Panel1.Controls.Add(this.Label12);
			this.Panel1.Controls.Add(this.ComboBoxBunsho);
			this.Panel1.Controls.Add(this.ButtonRegist);
			this.Panel1.Controls.Add(this.Label1);
			this.Panel1.Controls.Add(this.ButtonClose);
			this.Panel1.Name = "Panel1";
			this.ToolTip1.SetToolTip(this.Panel1, resources.GetString("Panel1.ToolTip"));
			//
			// Label13
			//
			resources.ApplyResources(this.Label13, "Label13");
			this.Label13.Name = "Label13";
			this.ToolTip1.SetToolTip(this.Label13, resources.GetString("Label13.ToolTip"));
			//
			// Label_lang2
			//
			resources.ApplyResources(this.Label_lang2, "label訳言語");
			this.Label_lang2.Name = "label訳言語";
			this.ToolTip1.SetToolTip(this.Label_lang2, resources.GetString("label訳言語.ToolTip"));
			//
			// Label_lang1
			//
			resources.ApplyResources(this.Label_lang1, "label元言語");
			this.Label_lang1.Name = "label元言語";
			this.ToolTip1.SetToolTip(this.Label_lang1, resources.GetString("label元言語.ToolTip"));
			//
			// Label12
			//
			resources.ApplyResources(this.Label12, "Label12");
			this.Label12.Name = "Label12";
			this.ToolTip1.SetToolTip(this.Label12, resources.GetString("Label12.ToolTip"));
			//
			// ComboBoxBunsho
			//
			resources.ApplyResources(this.ComboBoxBunsho, "ComboBoxBunsho");
			this.ComboBoxBunsho.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxBunsho.FormattingEnabled = true;
			this.ComboBoxBunsho.Name = "ComboBoxBunsho";
			this.ToolTip1.SetToolTip(this.ComboBoxBunsho, resources.GetString("ComboBoxBunsho.ToolTip"));
			//
			// ButtonRegist
			//
			resources.ApplyResources(this.ButtonRegist, "ButtonRegist");
			this.ButtonRegist.Name = "ButtonRegist";
			this.ToolTip1.SetToolTip(this.ButtonRegist, resources.GetString("ButtonRegist.ToolTip"));
			this.ButtonRegist.UseVisualStyleBackColor = true;
			this.ButtonRegist.Click += new System.EventHandler(this.ButtonRegist_Click);
			//
			// Label1
			//
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.Name = "Label1";
			this.ToolTip1.SetToolTip(this.Label1, resources.GetString("Label1.ToolTip"));
			//
			// GridViewTaiyaku
			//
			resources.ApplyResources(this.GridViewTaiyaku, "GridViewTaiyaku");
			this.GridViewTaiyaku.AllowUserToAddRows = false;
			this.GridViewTaiyaku.AllowUserToDeleteRows = false;
			this.GridViewTaiyaku.AllowUserToOrderColumns = true;
			this.GridViewTaiyaku.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
			this.GridViewTaiyaku.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.GridViewTaiyaku.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.原文, this.翻訳文 });
			cellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			cellStyle.BackColor = System.Drawing.SystemColors.Window;
			cellStyle.Font = new System.Drawing.Font("メイリオ", 9f);
			cellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			cellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			cellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			cellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.GridViewTaiyaku.DefaultCellStyle = cellStyle;
			this.GridViewTaiyaku.MultiSelect = false;
			this.GridViewTaiyaku.Name = "GridViewTaiyaku";
			this.GridViewTaiyaku.RowHeadersVisible = false;
			this.GridViewTaiyaku.RowTemplate.Height = 21;
			this.GridViewTaiyaku.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.ToolTip1.SetToolTip(this.GridViewTaiyaku, resources.GetString("GridViewTaiyaku.ToolTip"));
			//
			// 原文
			//
			this.原文.DataPropertyName = "source";
			resources.ApplyResources(this.原文, "原文");
			this.原文.Name = "原文";
			//
			// 翻訳文
			//
			this.翻訳文.DataPropertyName = "target";
			resources.ApplyResources(this.翻訳文, "翻訳文");
			this.翻訳文.Name = "翻訳文";
			//
			// StatusStrip1
			//
			resources.ApplyResources(this.StatusStrip1, "StatusStrip1");
			this.StatusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.StatusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.ToolStripProgressBar1 });
			this.StatusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.StatusStrip1.Name = "StatusStrip1";
			this.ToolTip1.SetToolTip(this.StatusStrip1, resources.GetString("StatusStrip1.ToolTip"));
			//
			// ToolStripProgressBar1
			//
			resources.ApplyResources(this.ToolStripProgressBar1, "ToolStripProgressBar1");
			this.ToolStripProgressBar1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.ToolStripProgressBar1.Name = "ToolStripProgressBar1";
			//
			// ButtonHelp
			//
			resources.ApplyResources(this.ButtonHelp, "ButtonHelp");
			this.ButtonHelp.LangCode = null;
			this.ButtonHelp.Name = "ButtonHelp";
			this.ToolTip1.SetToolTip(this.ButtonHelp, resources.GetString("ButtonHelp.ToolTip"));
			this.ButtonHelp.URLKey = null;
			this.ButtonHelp.UseVisualStyleBackColor = true;
			//
			// Form_register_bilingual
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.ButtonClose;
			this.Controls.Add(this.ButtonHelp);
			this.Controls.Add(this.StatusStrip1);
			this.Controls.Add(this.GridViewTaiyaku);
			this.Controls.Add(this.Panel1);
			this.KeyPreview = true;
			this.Name = "Form登録_対訳";
			this.ToolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.Shown += new System.EventHandler(this.Form_Form_register_bilingual_Shown);
			this.Panel1.ResumeLayout(false);
			this.Panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.GridViewTaiyaku).EndInit();
			this.StatusStrip1.ResumeLayout(false);
			this.StatusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
