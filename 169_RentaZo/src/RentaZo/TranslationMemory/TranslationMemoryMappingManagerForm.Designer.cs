namespace RentaZo.TranslationMemory
{
	using System.Windows.Forms;

	/// <summary>
	/// The designer half of the TM mapping form (in no part), written from the form's code: the local TM list, the
	/// "always export" box and the buttons it handles. The texts are the localizer's (keys
	/// "TranslationMemoryMappingManagerForm.&lt;control&gt;"), these are its defaults.
	/// </summary>
	partial class TranslationMemoryMappingManagerForm
	{
		/// <summary>A sorted list of local TMs that takes a range of them, leaving out empty and repeated ones.</summary>
		private class LocalTMComboBox : ComboBox
		{
			public void AddRangeChecked(object[] items)
			{
				foreach (object item in items)
				{
					if (item != null && !Items.Contains(item))
						Items.Add(item);
				}
			}
		}

		private Label lblLocalTMs;
		private LocalTMComboBox cmbLocalTMs;
		private CheckBox chkAlwaysExport;
		private Button btnSaveWriteList;
		private Button btnOk;
		private Button btnCancel;
		private Button btnHelp;

		private void InitializeComponent()
		{
			this.lblLocalTMs = new Label();
			this.cmbLocalTMs = new LocalTMComboBox();
			this.chkAlwaysExport = new CheckBox();
			this.btnSaveWriteList = new Button();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.btnHelp = new Button();
			this.SuspendLayout();
			this.lblLocalTMs.AutoSize = true;
			this.lblLocalTMs.Location = new System.Drawing.Point(12, 15);
			this.lblLocalTMs.Name = "lblLocalTMs";
			this.lblLocalTMs.Text = "Local translation memories:";
			this.cmbLocalTMs.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbLocalTMs.Location = new System.Drawing.Point(12, 35);
			this.cmbLocalTMs.Name = "cmbLocalTMs";
			this.cmbLocalTMs.Size = new System.Drawing.Size(360, 21);
			this.cmbLocalTMs.TabIndex = 0;
			this.cmbLocalTMs.SelectedIndexChanged += new System.EventHandler(this.cmbLocalTMs_SelectedIndexChanged);
			this.chkAlwaysExport.AutoSize = true;
			this.chkAlwaysExport.Location = new System.Drawing.Point(12, 65);
			this.chkAlwaysExport.Name = "chkAlwaysExport";
			this.chkAlwaysExport.TabIndex = 1;
			this.chkAlwaysExport.Text = "Always export to the server";
			this.chkAlwaysExport.CheckedChanged += new System.EventHandler(this.chkAlwaysExport_CheckedChanged);
			this.btnSaveWriteList.Location = new System.Drawing.Point(12, 95);
			this.btnSaveWriteList.Name = "btnSaveWriteList";
			this.btnSaveWriteList.Size = new System.Drawing.Size(110, 23);
			this.btnSaveWriteList.TabIndex = 2;
			this.btnSaveWriteList.Text = "Save";
			this.btnSaveWriteList.Click += new System.EventHandler(this.btnSaveWriteList_Click);
			this.btnOk.Location = new System.Drawing.Point(135, 135);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnCancel.Location = new System.Drawing.Point(216, 135);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.btnHelp.Location = new System.Drawing.Point(297, 135);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 5;
			this.btnHelp.Text = "Help";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 170);
			this.Controls.Add(this.lblLocalTMs);
			this.Controls.Add(this.cmbLocalTMs);
			this.Controls.Add(this.chkAlwaysExport);
			this.Controls.Add(this.btnSaveWriteList);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TranslationMemoryMappingManagerForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Translation memory mapping";
			this.KeyUp += new KeyEventHandler(this.TranslationMemoryMappingManagerForm_KeyUp);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
