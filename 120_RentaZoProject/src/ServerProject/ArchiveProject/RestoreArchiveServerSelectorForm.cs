using System;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.ServerProject.ArchiveProject
{
	/// <summary>
	/// Asks for the server onto which an archived online project is restored; OK only with an address the server
	/// selector's check accepts. (In no part; written from its caller, FileOpenHandler.restoreArchivedServerProject.)
	/// </summary>
	public class RestoreArchiveServerSelectorForm : Form
	{
		private Label lblServer;
		private TextBox tbServer;
		private Button btnOK;
		private Button btnCancel;

		public RestoreArchiveServerSelectorForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			btnOK.Click += btnOK_Click;
		}

		/// <summary>The server address chosen (valid after OK).</summary>
		public string ServerURL
		{
			get { return tbServer.Text.Trim(); }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(ServerURL) || !ServerSelectorLoginHelper.ValidateHostAddress(ServerURL))
			{
				tbServer.ForeColor = ServerSelectorLoginHelper.Colors.Error;
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			lblServer = new Label();
			tbServer = new TextBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblServer.AutoSize = true;
			lblServer.Location = new System.Drawing.Point(12, 15);
			lblServer.Name = "lblServer";
			lblServer.Text = "Restore the archive on this server:";
			tbServer.Location = new System.Drawing.Point(12, 35);
			tbServer.Name = "tbServer";
			tbServer.Size = new System.Drawing.Size(360, 20);
			tbServer.TextChanged += (s, e) => tbServer.ForeColor = ServerSelectorLoginHelper.Colors.Normal;
			btnOK.Location = new System.Drawing.Point(216, 70);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(297, 70);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(384, 105);
			Controls.AddRange(new Control[] { lblServer, tbServer, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "RestoreArchiveServerSelectorForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Restore archived project";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
