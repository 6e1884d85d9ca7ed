using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project;

namespace RentaZo.Application
{
	/// <summary>
	/// Asked before a server project is checked out when this user already has several local copies of it:
	/// open one of them (ProjectToUpdate), or check out a new one (CheckoutNew).
	/// </summary>
	public class OpenExistingLocalCopyChooseForm : Form
	{
		private readonly ListBox lbCopies = new ListBox { Dock = DockStyle.Fill };
		private readonly RadioButton rbOpen = new RadioButton { Dock = DockStyle.Top, Checked = true };
		private readonly RadioButton rbCheckoutNew = new RadioButton { Dock = DockStyle.Bottom };
		private List<ProjectAdminInfoBlock> copies;

		public OpenExistingLocalCopyChooseForm()
		{
			RentaZoResourceManager rm = RentaZoResourceManager.Instance;
			Text = rm.GetString("OpenExistingLocalCopyForm.Text");
			rbOpen.Text = rm.GetString("OpenExistingLocalCopyForm.OpenSelected");
			rbCheckoutNew.Text = rm.GetString("OpenExistingLocalCopyForm.CheckoutNew");
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			Width = 520;
			Height = 320;
			rbCheckoutNew.CheckedChanged += (s, e) => lbCopies.Enabled = !rbCheckoutNew.Checked;
			Panel content = new Panel { Padding = new Padding(8) };
			content.Controls.AddRange(new Control[] { lbCopies, rbOpen, rbCheckoutNew });
			DialogButtons.Add(this, content);
		}

		/// <summary>True when the user chose to check out a new copy.</summary>
		public bool CheckoutNew => rbCheckoutNew.Checked;

		/// <summary>The local copy chosen to be opened.</summary>
		public ProjectAdminInfoBlock ProjectToUpdate => copies[lbCopies.SelectedIndex];

		public DialogResult ShowDialog(List<ProjectAdminInfoBlock> existingCopies)
		{
			copies = existingCopies;
			foreach (ProjectAdminInfoBlock copy in copies)
				lbCopies.Items.Add(copy.CoreInfo.Name + " (" + copy.ProjectFolderFullPath + ")");
			lbCopies.SelectedIndex = 0;
			return ShowDialog();
		}
	}
}
