/*
 * Shows a fixed, topmost startup dialog where the user picks how to begin, and the caller reads
 * the choice from the public radio buttons, check box and recent-project list after it closes. The
 * constructor localizes all texts and disables each of four options whose
 * ActivationHandler.GetAuthCode value is 0. On load, the update group is kept only when the saved
 * update settings report an available update.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Localizer;
using RentaZo.Common.Activation;

namespace RentaZo.Application
{
	public class StartupForm : System.Windows.Forms.Form
	{
		private Button btnOk;
		private Button btnCancel;
		private GroupBox groupBox1;
		public RadioButton rbLast;
		public RadioButton rbNew;
		public RadioButton rbExisting;
		public RadioButton rbBlank;
		public ListBox lbRecent;
		public RadioButton rbServerProject;
		public RadioButton rbImportCompleteProject;
		public CheckBox cbRunUpdateOnExit;
		public RadioButton rbConnectServer;
		private GroupBox gbNewUpdate;
		private Label lblNewUpdate;
		private System.ComponentModel.Container components = null;

		public StartupForm()
		{
			InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if (ActivationHandler.GetAuthCode(77) == 0)
				rbLast.Enabled = false;
            if (ActivationHandler.GetAuthCode(78) == 0)
				rbNew.Enabled = false;
            if (ActivationHandler.GetAuthCode(79) == 0)
				rbExisting.Enabled = false;
			if (ActivationHandler.GetAuthCode(89) == 0)
				rbServerProject.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbConnectServer = new System.Windows.Forms.RadioButton();
			this.rbImportCompleteProject = new System.Windows.Forms.RadioButton();
			this.lbRecent = new System.Windows.Forms.ListBox();
			this.rbBlank = new System.Windows.Forms.RadioButton();
			this.rbExisting = new System.Windows.Forms.RadioButton();
			this.rbNew = new System.Windows.Forms.RadioButton();
			this.rbLast = new System.Windows.Forms.RadioButton();
			this.rbServerProject = new System.Windows.Forms.RadioButton();
			this.gbNewUpdate = new System.Windows.Forms.GroupBox();
			this.cbRunUpdateOnExit = new System.Windows.Forms.CheckBox();
			this.lblNewUpdate = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.gbNewUpdate.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnOk.Location = new System.Drawing.Point(156, 392);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnCancel.Location = new System.Drawing.Point(236, 392);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbConnectServer);
			this.groupBox1.Controls.Add(this.rbImportCompleteProject);
			this.groupBox1.Controls.Add(this.lbRecent);
			this.groupBox1.Controls.Add(this.rbBlank);
			this.groupBox1.Controls.Add(this.rbExisting);
			this.groupBox1.Controls.Add(this.rbNew);
			this.groupBox1.Controls.Add(this.rbLast);
			this.groupBox1.Controls.Add(this.rbServerProject);
			this.groupBox1.Location = new System.Drawing.Point(8, 7);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 293);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "What would you like to do?";
			// 
			// rbConnectServer
			// 
			this.rbConnectServer.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbConnectServer.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbConnectServer.Location = new System.Drawing.Point(8, 217);
			this.rbConnectServer.Name = "rbConnectServer";
			this.rbConnectServer.Size = new System.Drawing.Size(288, 23);
			this.rbConnectServer.TabIndex = 5;
			this.rbConnectServer.Text = "Chec&kout a server project";
			// 
			// rbImportCompleteProject
			// 
			this.rbImportCompleteProject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbImportCompleteProject.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbImportCompleteProject.Location = new System.Drawing.Point(8, 240);
			this.rbImportCompleteProject.Name = "rbImportCompleteProject";
			this.rbImportCompleteProject.Size = new System.Drawing.Size(288, 24);
			this.rbImportCompleteProject.TabIndex = 6;
			this.rbImportCompleteProject.Text = "I&mport complete project";
			// 
			// lbRecent
			// 
			this.lbRecent.Location = new System.Drawing.Point(24, 44);
			this.lbRecent.Name = "lbRecent";
			this.lbRecent.Size = new System.Drawing.Size(272, 95);
			this.lbRecent.TabIndex = 1;
			this.lbRecent.DoubleClick += new System.EventHandler(this.lbRecent_DoubleClick);
			// 
			// rbBlank
			// 
			this.rbBlank.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbBlank.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbBlank.Location = new System.Drawing.Point(8, 264);
			this.rbBlank.Name = "rbBlank";
			this.rbBlank.Size = new System.Drawing.Size(288, 24);
			this.rbBlank.TabIndex = 7;
			this.rbBlank.Text = "Start the program &blank";
			this.rbBlank.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rbExisting
			// 
			this.rbExisting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbExisting.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbExisting.Location = new System.Drawing.Point(8, 169);
			this.rbExisting.Name = "rbExisting";
			this.rbExisting.Size = new System.Drawing.Size(288, 24);
			this.rbExisting.TabIndex = 3;
			this.rbExisting.Text = "O&pen an existing project";
			this.rbExisting.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rbNew
			// 
			this.rbNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbNew.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbNew.Location = new System.Drawing.Point(8, 145);
			this.rbNew.Name = "rbNew";
			this.rbNew.Size = new System.Drawing.Size(288, 24);
			this.rbNew.TabIndex = 2;
			this.rbNew.Text = "Create a &new project";
			this.rbNew.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rbLast
			// 
			this.rbLast.Checked = true;
			this.rbLast.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbLast.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbLast.Location = new System.Drawing.Point(8, 20);
			this.rbLast.Name = "rbLast";
			this.rbLast.Size = new System.Drawing.Size(288, 24);
			this.rbLast.TabIndex = 0;
			this.rbLast.TabStop = true;
			this.rbLast.Text = "Open &recently used project";
			this.rbLast.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rbServerProject
			// 
			this.rbServerProject.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbServerProject.ImeMode = System.Windows.Forms.ImeMode.On;
			this.rbServerProject.Location = new System.Drawing.Point(8, 193);
			this.rbServerProject.Name = "rbServerProject";
			this.rbServerProject.Size = new System.Drawing.Size(288, 24);
			this.rbServerProject.TabIndex = 4;
			this.rbServerProject.Text = "&Import server project";
			// 
			// gbNewUpdate
			// 
			this.gbNewUpdate.Controls.Add(this.cbRunUpdateOnExit);
			this.gbNewUpdate.Controls.Add(this.lblNewUpdate);
			this.gbNewUpdate.Location = new System.Drawing.Point(8, 304);
			this.gbNewUpdate.Name = "gbNewUpdate";
			this.gbNewUpdate.Size = new System.Drawing.Size(304, 80);
			this.gbNewUpdate.TabIndex = 3;
			this.gbNewUpdate.TabStop = false;
			this.gbNewUpdate.Text = "New update";
			// 
			// cbRunUpdateOnExit
			// 
			this.cbRunUpdateOnExit.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbRunUpdateOnExit.Location = new System.Drawing.Point(8, 44);
			this.cbRunUpdateOnExit.Name = "cbRunUpdateOnExit";
			this.cbRunUpdateOnExit.Size = new System.Drawing.Size(292, 32);
			this.cbRunUpdateOnExit.TabIndex = 1;
			this.cbRunUpdateOnExit.Text = "&Download and install the update after I quit RentaZo.";
			this.cbRunUpdateOnExit.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.cbRunUpdateOnExit.UseVisualStyleBackColor = true;
			this.cbRunUpdateOnExit.CheckedChanged += new System.EventHandler(this.cbRunUpdateOnExit_CheckedChanged);
			// 
			// lblNewUpdate
			// 
			this.lblNewUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (238)));
			this.lblNewUpdate.ForeColor = System.Drawing.Color.Green;
			this.lblNewUpdate.Location = new System.Drawing.Point(8, 16);
			this.lblNewUpdate.Name = "lblNewUpdate";
			this.lblNewUpdate.Size = new System.Drawing.Size(292, 28);
			this.lblNewUpdate.TabIndex = 0;
			this.lblNewUpdate.Text = "A new update is available for RentaZo.";
			// 
			// StartupForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(318, 423);
			this.ControlBox = false;
			this.Controls.Add(this.gbNewUpdate);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StartupForm";
			this.ShowInTaskbar = false;
			this.Text = "RentaZo quick start";
			this.TopMost = true;
			this.groupBox1.ResumeLayout(false);
			this.gbNewUpdate.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			AutoUpdateSettings aus = AutoUpdateSettings.ReadFromFile();

			if (aus == null || !aus.UpdateAvailable)
			{
				// With the designer layout, gbNewUpdate ends at 304+80=384 and groupBox1 at
				// 7+293=300, so the form shrinks by 84 and the bottom-anchored buttons move up
				// with it.
				int extra = this.gbNewUpdate.Bottom - this.groupBox1.Bottom;
				this.gbNewUpdate.Visible = false;
				this.Height -= extra;
			}

			this.lbRecent.Focus();
		}

		private void rb_CheckedChanged(object sender, System.EventArgs e)
		{
			// The recent list is usable only while rbLast is checked.
			lbRecent.Enabled = rbLast.Checked;
		}

		private void lbRecent_DoubleClick(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog as if OK were pressed, keeping the
			// list's current selection.
			DialogResult = DialogResult.OK;
		}

		private void cbRunUpdateOnExit_CheckedChanged(object sender, EventArgs e)
		{
		}
	}

}
