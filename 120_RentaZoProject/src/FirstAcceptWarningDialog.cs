using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Tells the user that only documents offered to several users (first accept) that they may still take can be accepted
	/// or declined, and that the selection holds other documents. (In no part of the first commit; written from its caller,
	/// the local translations list's Bid command, which shows it when the selection is not made of such documents only.)
	/// </summary>
	public class FirstAcceptWarningDialog : Form
	{
		private Label lblMessage;
		private Button btnOK;

		public FirstAcceptWarningDialog()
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
			lblMessage.Size = new System.Drawing.Size(360, 48);
			lblMessage.Text = "Only documents that are offered to several users and that you can still take can be accepted or declined. Select only such documents.";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(297, 70);
			btnOK.Name = "btnOK";
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.Text = "OK";
			AcceptButton = btnOK;
			CancelButton = btnOK;
			ClientSize = new System.Drawing.Size(384, 105);
			Controls.AddRange(new Control[] { lblMessage, btnOK });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "FirstAcceptWarningDialog";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Accept documents";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
