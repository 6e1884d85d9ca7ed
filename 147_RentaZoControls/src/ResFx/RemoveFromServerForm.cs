using System;
using System.IO;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Asks where a resource that is moved off a server is kept locally (held by no part; written from its callers, the
	/// remove-from-server controllers of TMs, termbases, corpora and Muses): its local name, the folder its own folder is
	/// made in (the resource's folder is its name under that folder, as in the resource creation forms), and whether the
	/// copy on the server is kept. OK hands the name and the resource's folder to the caller's check, which keeps the form
	/// open by returning false. Where the kind's resources always live under the preferred folder (Muses), the folder is
	/// shown but cannot be changed.
	/// </summary>
	public class RemoveFromServerForm : Form
	{
		/// <summary>Whether a local resource can be made with this name in this folder (the resource's own folder).</summary>
		public delegate bool VerifyCanCreateResourceDelegate(string name, string directory);

		private readonly TextBox nameBox = new TextBox { Dock = DockStyle.Top };
		private readonly TextBox directoryBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };
		private readonly Button selectFolder = new Button { Dock = DockStyle.Right, Text = "...", Width = 30 };
		private readonly CheckBox keepRemoteCopy = new CheckBox { Dock = DockStyle.Top, Text = "Keep the copy on the server" };
		private readonly Button ok = new Button { Text = "OK" };
		private readonly VerifyCanCreateResourceDelegate verifyCanCreateResource;
		private string folder;

		public RemoveFromServerForm(string name, string folder, VerifyCanCreateResourceDelegate verifyCanCreateResource, bool canChangeFolder = true)
		{
			this.verifyCanCreateResource = verifyCanCreateResource;
			this.folder = folder;
			Text = "Remove from server";
			Width = 450;
			Height = 200;
			selectFolder.Visible = canChangeFolder;
			selectFolder.Click += selectFolder_Click;
			Panel directoryRow = new Panel { Dock = DockStyle.Top, Height = directoryBox.PreferredHeight };
			directoryRow.Controls.AddRange(new Control[] { directoryBox, selectFolder });
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			ok.Click += ok_Click;
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.AddRange(new Control[] { keepRemoteCopy, directoryRow, new Label { Text = "Local folder", Dock = DockStyle.Top },
				nameBox, new Label { Text = "Local name", Dock = DockStyle.Top }, buttons });
			AcceptButton = ok;
			CancelButton = cancel;
			nameBox.TextChanged += (s, e) => updateControls();
			NameOfResource = name;
		}

		/// <summary>Whether the user keeps the resource on the server as well.</summary>
		public bool KeepRemoteCopy
		{
			get { return keepRemoteCopy.Checked; }
		}

		public string NameOfResource
		{
			get { return nameBox.Text.Trim(); }
			set { nameBox.Text = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets the resource's folder (the name under the chosen folder); sets the folder in which that folder is made.
		/// </summary>
		public string DirectoryOfResource
		{
			get { return directoryBox.Text; }
			set
			{
				folder = value;
				updateControls();
			}
		}

		private void updateControls()
		{
			string name = NameOfResource;
			bool nameOk = name.Length > 0 && !name.HasInvalidCharsOrReservedNames();
			directoryBox.Text = nameOk && !string.IsNullOrEmpty(folder) ? Path.Combine(folder, name) : string.Empty;
			ok.Enabled = directoryBox.Text.Length > 0;
		}

		private void selectFolder_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = folder })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					DirectoryOfResource = dlg.SelectedPath;
				}
			}
		}

		private void ok_Click(object sender, EventArgs e)
		{
			if (DirectoryOfResource.Length == 0)
				return;
			if (verifyCanCreateResource == null || verifyCanCreateResource(NameOfResource, DirectoryOfResource))
				DialogResult = DialogResult.OK;
		}
	}
}
