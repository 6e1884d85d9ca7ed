using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project;

namespace RentaZo.Application
{
	/// <summary>
	/// Asked before a server project is checked out when this user already has one local copy of it:
	/// open that copy, or check out a new one (CheckoutNew).
	/// </summary>
	public class OpenExistingLocalCopyForm : Form
	{
		private readonly Label lblInfo = new Label { Dock = DockStyle.Top, Height = 40 };
		private readonly RadioButton rbOpen = new RadioButton { Dock = DockStyle.Top, Checked = true };
		private readonly RadioButton rbCheckoutNew = new RadioButton { Dock = DockStyle.Top };

		public OpenExistingLocalCopyForm()
		{
			RentaZoResourceManager rm = RentaZoResourceManager.Instance;
			Text = rm.GetString("OpenExistingLocalCopyForm.Text");
			rbOpen.Text = rm.GetString("OpenExistingLocalCopyForm.OpenExisting");
			rbCheckoutNew.Text = rm.GetString("OpenExistingLocalCopyForm.CheckoutNew");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			Width = 460;
			Height = 190;
			Panel content = new Panel { Padding = new Padding(8) };
			content.Controls.AddRange(new Control[] { rbCheckoutNew, rbOpen, lblInfo });
			DialogButtons.Add(this, content);
		}

		/// <summary>True when the user chose to check out a new copy.</summary>
		public bool CheckoutNew => rbCheckoutNew.Checked;

		public DialogResult ShowDialog(ProjectAdminInfoBlock existingCopy)
		{
			lblInfo.Text = string.Format(RentaZoResourceManager.Instance.GetString("OpenExistingLocalCopyForm.Info"),
				existingCopy.CoreInfo.Name, existingCopy.ProjectFolderFullPath);
			return ShowDialog();
		}
	}
}
