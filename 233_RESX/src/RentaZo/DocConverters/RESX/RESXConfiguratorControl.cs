/*
 * Windows Forms panel that edits a ResXConverter's settings: the editable property names, the
 * import-all switch and the incremental-export switch. Each user action writes straight through to
 * the converter, then raises OnChanged. The Configuration setter loads a configuration, refills
 * the controls from it and ends with ResetChanged, so the reload does not count as an edit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using Localizer = RentaZo.Common.Localizer;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.RESX
{
	[RentaZoLocalized]
	public class RESXConfiguratorControl : ConverterConfiguratorControlBase
	{
		private ResXConverter converter = null;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.GroupBox gbProperties;
		private System.Windows.Forms.GroupBox gbExport;
		private System.Windows.Forms.CheckBox cbImportAll;
		private System.Windows.Forms.GroupBox groupBox1;

		public RESXConfiguratorControl(ResXConverter converter, string sourceFile)
		{
			InitializeComponent();
			// Called after InitializeComponent so the child controls already exist when this
			// control is handed over.
			Localizer.ControlLocalizer.Instance.SetAllTexts
				(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.converter = converter;

			this.ResetChanged();
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Blank text and names already in the list are ignored; Contains compares exactly, so
			// "Text" twice gives one entry but "Text" and "text" give two.
			if (!listBox1.Items.Contains(this.textBox1.Text) && this.textBox1.Text != "")
			{
				listBox1.Items.Add(this.textBox1.Text);
				// The converter is updated before OnChanged, so listeners already see the new
				// list.
				this.updateFieldsInConverter();
				this.textBox1.Text = "";
				this.OnChanged(sender, e);
			}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Selected items are copied first, because removing from Items while enumerating
			// SelectedItems would change the collection under the loop.
			ArrayList selectedItems = new ArrayList();
			foreach (Object o in listBox1.SelectedItems)
			{
				selectedItems.Add(o);
			}
			foreach (Object o in selectedItems)
			{
				listBox1.Items.Remove(o);
			}
			this.updateFieldsInConverter();
			this.OnChanged(sender, e);
		}

		/// <summary>
		/// Builds a new ArrayList, so the converter holds its own list rather than the control's
		/// collection; also pushes the incremental-export state.
		/// </summary>
		public void updateFieldsInConverter()
		{
			ArrayList temp = new ArrayList();
			foreach (String s in listBox1.Items)
			{
				temp.Add(s);
			}
			converter.EditableFields = temp;
			converter.IncrementalExport = this.checkBox1.Checked;
		}

		public override DocumentConverterConfigurationBase Configuration
		{
			get { return converter.Configuration; }
			set 
			{
				// The cast throws InvalidCastException for any other configuration type, before
				// any control is touched.
				converter.Configuration = (ResXFilterConfiguration)value;
				this.listBox1.Items.Clear();
				foreach(string s in converter.EditableFields)
				{
					this.listBox1.Items.Add(s);
				}
				// Setting Checked can fire the CheckedChanged handlers, which write back and call
				// OnChanged; ResetChanged below clears that.
				this.checkBox1.Checked = converter.IncrementalExport;
				this.cbImportAll.Checked = converter.ImportAll;
				// If the configuration had no list, EditableFields returned the shared defaults;
				// this call gives the configuration its own copy.
				this.updateFieldsInConverter();

				this.ResetChanged();
			}
		}

		private void checkBox1_CheckedChanged(object sender, System.EventArgs e)
		{
			converter.IncrementalExport = this.checkBox1.Checked;
			this.OnChanged(sender, e);
		}

		private void cbImportAll_CheckedChanged(object sender, System.EventArgs e)
		{
			// With all string elements imported the property list does not apply, so its group is
			// disabled while checked.
			gbProperties.Enabled = !cbImportAll.Checked;
			converter.ImportAll = cbImportAll.Checked;
			this.OnChanged(sender, e);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.gbProperties = new System.Windows.Forms.GroupBox();
			this.gbExport = new System.Windows.Forms.GroupBox();
			this.cbImportAll = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.gbProperties.SuspendLayout();
			this.gbExport.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(8, 36);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(336, 95);
			this.listBox1.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(8, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(472, 16);
			this.label2.TabIndex = 4;
			this.label2.Text = "Properties that can be edited during translation";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(8, 189);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(124, 20);
			this.textBox1.TabIndex = 5;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(135, 187);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(133, 22);
			this.button1.TabIndex = 6;
			this.button1.Text = "&Add field";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 168);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(260, 18);
			this.label3.TabIndex = 7;
			this.label3.Text = "Add new field";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(8, 137);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(260, 22);
			this.button2.TabIndex = 8;
			this.button2.Text = "&Remove selected";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// checkBox1
			// 
			this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBox1.Location = new System.Drawing.Point(8, 20);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(476, 17);
			this.checkBox1.TabIndex = 10;
			this.checkBox1.Text = "&Export incrementally";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// toolTip1
			// 
			this.toolTip1.Tag = "If checked, only differences between the original .resx and the translation will" +
				" be exported.";
			this.toolTip1.ToolTipTitle = "xxx";
			// 
			// gbProperties
			// 
			this.gbProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbProperties.Controls.Add(this.listBox1);
			this.gbProperties.Controls.Add(this.textBox1);
			this.gbProperties.Controls.Add(this.label2);
			this.gbProperties.Controls.Add(this.button1);
			this.gbProperties.Controls.Add(this.label3);
			this.gbProperties.Controls.Add(this.button2);
			this.gbProperties.Location = new System.Drawing.Point(0, 52);
			this.gbProperties.Name = "gbProperties";
			this.gbProperties.Size = new System.Drawing.Size(504, 216);
			this.gbProperties.TabIndex = 11;
			this.gbProperties.TabStop = false;
			this.gbProperties.Text = "Editable properties";
			// 
			// gbExport
			// 
			this.gbExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbExport.Controls.Add(this.checkBox1);
			this.gbExport.Location = new System.Drawing.Point(0, 276);
			this.gbExport.Name = "gbExport";
			this.gbExport.Size = new System.Drawing.Size(504, 48);
			this.gbExport.TabIndex = 12;
			this.gbExport.TabStop = false;
			this.gbExport.Text = "Export";
			// 
			// cbImportAll
			// 
			this.cbImportAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbImportAll.Location = new System.Drawing.Point(8, 20);
			this.cbImportAll.Name = "cbImportAll";
			this.cbImportAll.Size = new System.Drawing.Size(488, 17);
			this.cbImportAll.TabIndex = 9;
			this.cbImportAll.Text = "&Import all string elements";
			this.cbImportAll.UseVisualStyleBackColor = true;
			this.cbImportAll.CheckedChanged += new System.EventHandler(this.cbImportAll_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.cbImportAll);
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(504, 44);
			this.groupBox1.TabIndex = 13;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Content to import";
			// 
			// RESXConfiguratorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbExport);
			this.Controls.Add(this.gbProperties);
			this.Name = "RESXConfiguratorControl";
			this.Size = new System.Drawing.Size(504, 512);
			this.gbProperties.ResumeLayout(false);
			this.gbProperties.PerformLayout();
			this.gbExport.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
