using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
	public partial class FormProgress
	{
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Button ButtonCancel;
		internal System.Windows.Forms.Timer TimerFormActivate;
		internal System.Windows.Forms.ProgressBar ProgressBar;
		internal System.Windows.Forms.RichTextBox RichTextBoxLog;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgress));
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.TimerFormActivate = new System.Windows.Forms.Timer(this.components);
			this.ProgressBar = new System.Windows.Forms.ProgressBar();
			this.RichTextBoxLog = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			//
			// ButtonCancel
			//
			resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.UseVisualStyleBackColor = true;
			//
			// TimerFormActivate
			//
			this.TimerFormActivate.Interval = 500;
			this.TimerFormActivate.Tick += new System.EventHandler(this.TimerFormActivate_Tick);
			//
			// ProgressBar
			//
			resources.ApplyResources(this.ProgressBar, "ProgressBar");
			this.ProgressBar.Name = "ProgressBar";
			//
			// RichTextBoxLog
			//
			resources.ApplyResources(this.RichTextBoxLog, "RichTextBoxLog");
			this.RichTextBoxLog.Name = "RichTextBoxLog";
			this.RichTextBoxLog.ReadOnly = true;
			//
			// FormProgress
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.ButtonCancel;
			this.Controls.Add(this.RichTextBoxLog);
			this.Controls.Add(this.ProgressBar);
			this.Controls.Add(this.ButtonCancel);
			this.KeyPreview = true;
			this.Name = "FormProgress";
			this.ShowInTaskbar = false;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormProgress_FormClosed);
			this.ResumeLayout(false);
		}
	}
}
