using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// Asks for a user name for the duplicate filters' preferred/unpreferred user lists (209's
	/// TBFilterForDuplicatesForm and 136's TMFilterDuplicatesForm): the name (tbUsername), whether it is
	/// a prefix (cbPrefix: the caller appends "*"), and which list it goes to (rbPreferred/rbUnpreferred).
	/// (In no part of the first commit: written from those two callers.)
	/// </summary>
	public class AddPreferredUserForm : Form
	{
		public TextBox tbUsername;
		public CheckBox cbPrefix;
		public RadioButton rbPreferred;
		public RadioButton rbUnpreferred;
		private Label lblUsername;
		private Button btnOK;
		private Button btnCancel;

		public AddPreferredUserForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			updateOK();
		}

		private void InitializeComponent()
		{
			lblUsername = new Label();
			tbUsername = new TextBox();
			cbPrefix = new CheckBox();
			rbPreferred = new RadioButton();
			rbUnpreferred = new RadioButton();
			btnOK = new Button();
			btnCancel = new Button();
			SuspendLayout();

			lblUsername.Location = new Point(12, 15);
			lblUsername.Size = new Size(80, 16);
			lblUsername.Name = "lblUsername";
			lblUsername.Text = "User name:";

			tbUsername.Location = new Point(95, 12);
			tbUsername.Size = new Size(200, 20);
			tbUsername.Name = "tbUsername";
			tbUsername.TextChanged += (s, e) => updateOK();

			cbPrefix.Location = new Point(95, 38);
			cbPrefix.Size = new Size(200, 20);
			cbPrefix.Name = "cbPrefix";
			cbPrefix.Text = "Prefix (all names starting with it)";

			rbPreferred.Location = new Point(95, 62);
			rbPreferred.Size = new Size(200, 20);
			rbPreferred.Name = "rbPreferred";
			rbPreferred.Text = "Preferred user";
			rbPreferred.Checked = true;

			rbUnpreferred.Location = new Point(95, 84);
			rbUnpreferred.Size = new Size(200, 20);
			rbUnpreferred.Name = "rbUnpreferred";
			rbUnpreferred.Text = "Unpreferred user";

			btnOK.Location = new Point(139, 115);
			btnOK.Size = new Size(75, 23);
			btnOK.Name = "btnOK";
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;

			btnCancel.Location = new Point(220, 115);
			btnCancel.Size = new Size(75, 23);
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;

			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(310, 150);
			Controls.AddRange(new Control[] { lblUsername, tbUsername, cbPrefix, rbPreferred, rbUnpreferred, btnOK, btnCancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Name = "AddPreferredUserForm";
			Text = "Add user";
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// An empty name cannot be added.
		/// </summary>
		private void updateOK()
		{
			btnOK.Enabled = tbUsername.Text.Trim().Length > 0;
		}
	}
}
