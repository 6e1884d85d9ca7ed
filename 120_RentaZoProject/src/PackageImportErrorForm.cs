using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Tells the user that a package cannot be imported together with other files and that the import stopped.
	/// (In no part; written from its caller, FileOpenHandler.hasPackageInMultipleSourceFiles.)
	/// </summary>
	public class PackageImportErrorForm : Form
	{
		private Label lblMessage;
		private Button btnOK;

		public PackageImportErrorForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		private void InitializeComponent()
		{
			lblMessage = new Label();
			btnOK = new Button();
			SuspendLayout();
			lblMessage.Location = new System.Drawing.Point(12, 12);
			lblMessage.Name = "lblMessage";
			lblMessage.Size = new System.Drawing.Size(400, 60);
			lblMessage.Text = "A package must be imported on its own. Please import the package separately from the other files. Nothing was imported.";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(337, 80);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			AcceptButton = btnOK;
			CancelButton = btnOK;
			ClientSize = new System.Drawing.Size(424, 115);
			Controls.AddRange(new Control[] { lblMessage, btnOK });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PackageImportErrorForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Package import";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
