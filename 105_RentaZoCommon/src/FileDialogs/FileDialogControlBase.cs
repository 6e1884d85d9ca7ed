// Missing from the first commit (no part holds it): the base of a file dialog extension (158's
// OpenFileDialogRefDocExtender), written from its caller. The original hooks its panel into the
// native file dialog (Windows only); this one shows the file dialog (MSDialog) first and then the
// panel in a small form of its own, whose OK button follows FileDlgEnableOkBtn and asks
// EventClosingDialog before closing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Common
{
	/// <summary>Where the extended dialog opens.</summary>
	public enum AddonWindowLocation
	{
		Default,
		StartPositionInCenter
	}

	public class FileDialogControlBase : UserControl
	{
		private Button okButton;
		private bool fileDlgEnableOkBtn = true;

		public FileDialogControlBase()
		{
			MSDialog = new OpenFileDialog();
		}

		/// <summary>The file dialog the panel extends.</summary>
		protected FileDialog MSDialog { get; }

		public AddonWindowLocation FileDlgStartLocation { get; set; }

		/// <summary>Whether the dialog's OK (Open) button is enabled.</summary>
		public bool FileDlgEnableOkBtn
		{
			get { return fileDlgEnableOkBtn; }
			set
			{
				fileDlgEnableOkBtn = value;
				if (okButton != null)
					okButton.Enabled = value;
			}
		}

		/// <summary>Raised when the user confirms; a handler cancels to keep the dialog open.</summary>
		public event CancelEventHandler EventClosingDialog;

		/// <summary>Sets the file dialog up before it is shown.</summary>
		protected virtual void OnPrepareMSDialog()
		{
		}

		/// <summary>
		/// The selection changed: fileName holds the chosen names, several ones each in quotes.
		/// </summary>
		public virtual void OnFileNameChanged(IWin32Window sender, string fileName)
		{
		}

		public DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			OnPrepareMSDialog();
			if (MSDialog.ShowDialog(owner) != DialogResult.OK)
				return DialogResult.Cancel;

			string[] names = MSDialog.FileNames;
			string fileName = names.Length == 1 ? names[0] : string.Join(" ", names.Select(n => "\"" + n + "\""));

			using (Form form = new Form())
			{
				form.Text = MSDialog.Title;
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.StartPosition = FileDlgStartLocation == AddonWindowLocation.StartPositionInCenter
					? (owner != null ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen)
					: FormStartPosition.WindowsDefaultLocation;

				okButton = new Button { Text = "OK", Enabled = fileDlgEnableOkBtn };
				Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
				buttons.Controls.Add(cancelButton);
				buttons.Controls.Add(okButton);
				okButton.Click += (s, e) =>
				{
					CancelEventArgs args = new CancelEventArgs();
					EventClosingDialog?.Invoke(this, args);
					if (!args.Cancel)
						form.DialogResult = DialogResult.OK;
				};
				form.CancelButton = cancelButton;

				Dock = DockStyle.Fill;
				form.ClientSize = new Size(Width, Height + 40);
				form.Controls.Add(this);
				form.Controls.Add(buttons);

				OnFileNameChanged(form, fileName);
				try
				{
					return form.ShowDialog(owner);
				}
				finally
				{
					form.Controls.Remove(this);
					okButton = null;
				}
			}
		}
	}
}
