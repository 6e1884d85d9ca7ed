using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// Asks how widely a data-specific QA warning is ignored: all warnings of its kind, or only those with the
	/// same short and/or long description. Written from its callers (the QA warning control of the view pane,
	/// 120's resolve-warnings list).
	/// </summary>
	public class ResolverIgnoreWarningsForm : Form
	{
		private readonly CheckBox cbExactDescription;
		private readonly CheckBox cbExactLongDescription;

		/// <param name="shortText">The warning's short description.</param>
		/// <param name="problem">The problem, as "code: name".</param>
		/// <param name="longText">The warning's long description.</param>
		public ResolverIgnoreWarningsForm(string shortText, string problem, string longText)
		{
			Text = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.IgnoreAll.Caption", null);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(10), MaximumSize = new System.Drawing.Size(520, 0) };
			layout.Controls.Add(new Label { Text = RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.IgnoreAll.Message", null) + "\r\n\r\n" + problem, AutoSize = true, MaximumSize = new System.Drawing.Size(500, 0) });
			cbExactDescription = new CheckBox { Text = shortText, AutoSize = true, MaximumSize = new System.Drawing.Size(500, 0) };
			cbExactLongDescription = new CheckBox { Text = longText, AutoSize = true, MaximumSize = new System.Drawing.Size(500, 0) };
			// Without a long description there is nothing more exact to match on.
			cbExactLongDescription.Visible = cbExactLongDescription.Enabled = !string.IsNullOrEmpty(longText);
			layout.Controls.Add(cbExactDescription);
			layout.Controls.Add(cbExactLongDescription);
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Anchor = AnchorStyles.Right };
			var cancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel };
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			layout.Controls.Add(buttons);
			Controls.Add(layout);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>Only the warnings with the same short description are ignored.</summary>
		public bool OnlyExactDescription => cbExactDescription.Checked;

		/// <summary>Only the warnings with the same long description are ignored.</summary>
		public bool OnlyExactLongDescription => cbExactLongDescription.Enabled && cbExactLongDescription.Checked;
	}
}
