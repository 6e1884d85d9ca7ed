/*
 * Shows a fixed-size dialog where the user picks source or target text for export, with target
 * preselected, and whether to remove existing processing instructions. OK and Cancel close it
 * through their DialogResult, and the caller then reads ExportOptions.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk.XmlUtils;
using System.Reflection;

namespace RentaZo.Project
{
	public class LeverageExportOptionsForm : Form
	{
		#region ---- Designer-created code ----

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RadioButton rbSource;
		private System.Windows.Forms.RadioButton rbTarget;
		private System.Windows.Forms.CheckBox chkRemovePIs;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// Required method for Designer support - do not modify

		private void InitializeComponent()
		{
			this.rbSource = new System.Windows.Forms.RadioButton();
			this.rbTarget = new System.Windows.Forms.RadioButton();
			this.chkRemovePIs = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// rbSource
			// 
			this.rbSource.AutoSize = true;
			this.rbSource.Location = new System.Drawing.Point(13, 13);
			this.rbSource.Name = "rbSource";
			this.rbSource.Size = new System.Drawing.Size(110, 17);
			this.rbSource.TabIndex = 0;
			this.rbSource.TabStop = true;
			this.rbSource.Text = "Export source text";
			this.rbSource.UseVisualStyleBackColor = true;
			// 
			// rbTarget
			// 
			this.rbTarget.AutoSize = true;
			this.rbTarget.Checked = true;
			this.rbTarget.Location = new System.Drawing.Point(13, 37);
			this.rbTarget.Name = "rbTarget";
			this.rbTarget.Size = new System.Drawing.Size(105, 17);
			this.rbTarget.TabIndex = 1;
			this.rbTarget.TabStop = true;
			this.rbTarget.Text = "Export target text";
			this.rbTarget.UseVisualStyleBackColor = true;
			// 
			// chkRemovePIs
			// 
			this.chkRemovePIs.AutoSize = true;
			this.chkRemovePIs.Location = new System.Drawing.Point(13, 61);
			this.chkRemovePIs.Name = "chkRemovePIs";
			this.chkRemovePIs.Size = new System.Drawing.Size(305, 17);
			this.chkRemovePIs.TabIndex = 2;
			this.chkRemovePIs.Text = "Remove existing processing instructions from the document";
			this.chkRemovePIs.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(366, 96);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(285, 96);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// LeverageExportOptionsForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(453, 128);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.chkRemovePIs);
			this.Controls.Add(this.rbTarget);
			this.Controls.Add(this.rbSource);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LeverageExportOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Export with leverage information";
			this.TopMost = true;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		public LeverageExportOptions ExportOptions
		{
			get
			{
				// Builds a new object from the control states on every read, so read it after the
				// dialog closes; exporting target text is simply rbSource left unchecked.
				return new LeverageExportOptions()
				{
					ExportSourceText = this.rbSource.Checked,
					RemoveExistingPIs = this.chkRemovePIs.Checked
				};
			}
		}

		public LeverageExportOptionsForm()
		{
			this.InitializeComponent();

			// Skips localization while in the designer.
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}
	}
}
