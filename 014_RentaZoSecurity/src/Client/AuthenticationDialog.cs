/*
 * Collects a user name and password for a server address in a modal dialog, keeping the password
 * in a field rather than reading it from the masked box. The constructor seeds the name, the
 * address and the stored password. The caller then calls ShowDialog with layout and lock flags and
 * reads UserName, PasswordValue, SaveData and IsLTUser afterwards. The password box starts empty,
 * and only edits made after the form has loaded replace the stored password, so an untouched box
 * returns the password that was passed in.
 */
using System;
using Bridarix.Utils.GUI;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Utils.Gui;

namespace RentaZo.Security.Client
{
	/// <summary> Summary description for AuthenticationDialog. </summary>
	public class AuthenticationDialog : System.Windows.Forms.Form
	{
		public AuthenticationDialog(string username, string password, string url)
		{
			InitializeComponent();
			ControlLocalizerBase.ControlLocalizer.SetAllTexts(
				System.Reflection.Assembly.GetExecutingAssembly(), this);
			// Captured once so ShowDialog can shrink or restore the height on every call without
			// the 24-pixel change piling up.
			origClientHeight = ClientSize.Height;
			// Setting the name fires textName_TextChanged, which enables OK when the given name is
			// non-empty.
			textName.Text = username;
			passwordValue = password;
			Url = url;
		}

		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			};

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary> Required method for Designer support - do not modify 
		/// the contents of this method with the code editor. </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = 
				new System.ComponentModel.ComponentResourceManager(typeof(AuthenticationDialog));
			this.textPassword = new System.Windows.Forms.TextBox();
			this.lName = new System.Windows.Forms.Label();
			this.lPassword = new System.Windows.Forms.Label();
			this.bOk = new System.Windows.Forms.Button();
			this.bCancel = new System.Windows.Forms.Button();
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			this.cbSave = new System.Windows.Forms.CheckBox();
			this.textName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textUrl = new System.Windows.Forms.TextBox();
			this.cbLTUser = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// textPassword
			// 
			this.textPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textPassword.ImeMode = System.Windows.Forms.ImeMode.On;
			this.textPassword.Location = new System.Drawing.Point(96, 116);
			this.textPassword.Name = "textPassword";
			this.textPassword.PasswordChar = '*';
			this.textPassword.Size = new System.Drawing.Size(218, 20);
			this.textPassword.TabIndex = 1;
			this.textPassword.TextChanged += new System.EventHandler(this.textPassword_TextChanged);
			this.textPassword.Enter += new System.EventHandler(this.textPassword_Enter);
			// 
			// lName
			// 
			this.lName.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lName.Location = new System.Drawing.Point(8, 92);
			this.lName.Name = "lName";
			this.lName.Size = new System.Drawing.Size(88, 16);
			this.lName.TabIndex = 7;
			this.lName.Text = "&User name";
			// 
			// lPassword
			// 
			this.lPassword.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lPassword.Location = new System.Drawing.Point(8, 116);
			this.lPassword.Name = "lPassword";
			this.lPassword.Size = new System.Drawing.Size(88, 17);
			this.lPassword.TabIndex = 8;
			this.lPassword.Text = "&Password";
			// 
			// bOk
			// 
			this.bOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOk.Enabled = false;
			this.bOk.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bOk.Location = new System.Drawing.Point(168, 197);
			this.bOk.Name = "bOk";
			this.bOk.Size = new System.Drawing.Size(72, 23);
			this.bOk.TabIndex = 4;
			this.bOk.Text = "&OK";
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.ImeMode = System.Windows.Forms.ImeMode.On;
			this.bCancel.Location = new System.Drawing.Point(244, 197);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(72, 23);
			this.bCancel.TabIndex = 5;
			this.bCancel.Text = "&Cancel";
			// 
			// PictureBox1
			// 
			this.PictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
			this.PictureBox1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.PictureBox1.Location = new System.Drawing.Point(0, 0);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new System.Drawing.Size(328, 48);
			this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.PictureBox1.TabIndex = 10;
			this.PictureBox1.TabStop = false;
			// 
			// cbSave
			// 
			this.cbSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbSave.Checked = true;
			this.cbSave.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbSave.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbSave.Location = new System.Drawing.Point(8, 166);
			this.cbSave.Name = "cbSave";
			this.cbSave.Size = new System.Drawing.Size(308, 24);
			this.cbSave.TabIndex = 3;
			this.cbSave.Text = "&Save user name and password";
			// 
			// textName
			// 
			this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textName.Location = new System.Drawing.Point(96, 88);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(218, 20);
			this.textName.TabIndex = 0;
			this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(8, 64);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "&Address";
			// 
			// textUrl
			// 
			this.textUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textUrl.Location = new System.Drawing.Point(96, 60);
			this.textUrl.Name = "textUrl";
			this.textUrl.ReadOnly = true;
			this.textUrl.Size = new System.Drawing.Size(218, 20);
			this.textUrl.TabIndex = 5;
			// 
			// cbLTUser
			// 
			this.cbLTUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbLTUser.Checked = true;
			this.cbLTUser.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbLTUser.ImeMode = System.Windows.Forms.ImeMode.On;
			this.cbLTUser.Location = new System.Drawing.Point(8, 140);
			this.cbLTUser.Name = "cbLTUser";
			this.cbLTUser.Size = new System.Drawing.Size(306, 24);
			this.cbLTUser.TabIndex = 2;
			this.cbLTUser.Text = "This is a &Language Terminal account";
			// 
			// AuthenticationDialog
			// 
			this.AcceptButton = this.bOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.bCancel;
			this.ClientSize = new System.Drawing.Size(328, 228);
			this.ControlBox = false;
			this.Controls.Add(this.cbLTUser);
			this.Controls.Add(this.cbSave);
			this.Controls.Add(this.textPassword);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.textUrl);
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.bCancel);
			this.Controls.Add(this.bOk);
			this.Controls.Add(this.lPassword);
			this.Controls.Add(this.lName);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AuthenticationDialog";
			this.ShowInTaskbar = false;
			this.Text = "Enter user name and password";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.AuthenticationDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Methods

		public string UserName { get { return textName.Text; } }

		public string PasswordValue { get { return passwordValue; } }

		public bool SaveData { get { return cbSave.Checked; } set { cbSave.Checked = value; } }

		public bool IsLTUser { get { return cbLTUser.Checked; } set { cbLTUser.Checked = value; } }

		public string Url { get { return textUrl.Text; } set { textUrl.Text = value; } }

		public DialogResult ShowDialog(Form owner, bool showSaveToProfile, bool showIsLTUser, bool mustSaveToProfile, bool prohibitUserNameChange)
		{
			if (!showIsLTUser)
			{
				cbLTUser.Checked = false;
				cbLTUser.Visible = false;
				// Removes the hidden checkbox's 24-pixel row; for example, 228 becomes 204.
				ClientSize = new System.Drawing.Size(ClientSize.Width, origClientHeight - 24);
			}
			else
			{
				cbLTUser.Visible = true;
				ClientSize = new System.Drawing.Size(ClientSize.Width, origClientHeight);
			}

			cbSave.Visible = showSaveToProfile | mustSaveToProfile;
			// When saving is mandatory the box is shown but locked at its current Checked value,
			// which defaults to true.
			cbSave.Enabled = !mustSaveToProfile;

			if (prohibitUserNameChange && textName.Text == "")
				throw new InvalidOperationException("Cannot prohibit username change if no default usename is set.");
			textName.ReadOnly = prohibitUserNameChange;

			DialogResult dr = DialogResult.None;
			Bridarix.Utils.InvokeHelper.SyncInvoke(owner, () => dr = base.ShowDialog(owner));
			return dr;
		}
		#endregion

		#region Events

		private void AuthenticationDialog_Load(object sender, System.EventArgs e)
		{
			textName.Focus();
			textName.SelectAll();
			// Set only after loading, so password text changes raised before that point are
			// ignored.
			passwordChangeApplied = true;

			this.BringToFront();
		}

		private void textName_Enter(object sender, System.EventArgs e)
		{
			textName.SelectAll();
		}

		private void textPassword_Enter(object sender, System.EventArgs e)
		{
			textPassword.SelectAll();
		}

		private void textPassword_TextChanged(object sender, System.EventArgs e)
		{
			if (passwordChangeApplied)
				passwordValue = textPassword.Text;
		}

		private void textName_TextChanged(object sender, System.EventArgs e)
		{
			// OK stays disabled while the name is empty.
			bOk.Enabled = (textName.Text.Length > 0);
		}

		#endregion
		private System.Windows.Forms.TextBox textPassword;
		private System.Windows.Forms.Label lName;
		private System.Windows.Forms.Label lPassword;
		private System.Windows.Forms.Button bOk;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.PictureBox PictureBox1;
		private System.Windows.Forms.CheckBox cbSave;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textUrl;
		private System.Windows.Forms.TextBox textName;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckBox cbLTUser;
		private bool passwordChangeApplied = false;
		private int origClientHeight;
		private string passwordValue;
	}
}
