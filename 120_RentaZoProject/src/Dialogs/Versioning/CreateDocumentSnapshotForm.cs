using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project.Dialogs.Versioning
{
	/// <summary>
	/// Asks for the comment of the snapshot (a new minor version) created for the selected documents.
	/// (In no part of the first commit; written from its caller, the server translations list's create snapshot.)
	/// </summary>
	public class CreateDocumentSnapshotForm : Form
	{
		private Label lblComment;
		private TextBox tbComment;
		private Button btnOK;
		private Button btnCancel;

		public CreateDocumentSnapshotForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Edits the comment of an automated snapshot action (120's AutomatedActionConfigurationFactory); OK stores it.
		/// </summary>
		public CreateDocumentSnapshotForm(RentaZo.TranslationEnvironment.ProjectTemplate.CreateSnapshotSettings settings) : this()
		{
			tbComment.Text = settings.Comment ?? string.Empty;
			FormClosing += (s, e) =>
			{
				if (DialogResult == DialogResult.OK)
					settings.Comment = tbComment.Text;
			};
		}

		/// <summary>The comment typed for the new versions.</summary>
		public string Comment => tbComment.Text;

		private void InitializeComponent()
		{
			lblComment = new Label();
			tbComment = new TextBox();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblComment.AutoSize = true;
			lblComment.Location = new System.Drawing.Point(12, 12);
			lblComment.Name = "lblComment";
			lblComment.Text = "Comment:";
			tbComment.Location = new System.Drawing.Point(12, 32);
			tbComment.Multiline = true;
			tbComment.Name = "tbComment";
			tbComment.Size = new System.Drawing.Size(360, 80);
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(216, 122);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(297, 122);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.Text = "Cancel";
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(384, 157);
			Controls.AddRange(new Control[] { lblComment, tbComment, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "CreateDocumentSnapshotForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Create snapshot";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
