using System;
using System.Windows.Forms;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers
{
	/// <summary>
	/// Lets the user change the addresses the preview tool channels listen on (REST address, named pipe name). Held by no
	/// part; written from its caller (PreviewToolManager.ShowProtocolWrapperOptionsForm, which stores the new addresses
	/// on OK; they are used from the next start of the channels). Shows each channel's stored address and the one it runs
	/// on now.
	/// </summary>
	public class ProtocolWrapperOptionsForm : Form
	{
		private readonly TextBox restAddress = new TextBox { Dock = DockStyle.Top };
		private readonly TextBox namedPipeAddress = new TextBox { Dock = DockStyle.Top };
		private readonly ProtocolWrapperInfo restInfo;
		private readonly ProtocolWrapperInfo namedPipeInfo;

		public ProtocolWrapperOptionsForm()
		{
			Text = "Preview tool connections";
			Width = 480;
			Height = 260;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;

			restInfo = PreviewToolManager.Instance.GetProtocolWrapperInformation(ProtocolWrapperTypes.REST);
			namedPipeInfo = PreviewToolManager.Instance.GetProtocolWrapperInformation(ProtocolWrapperTypes.NamedPipe);
			restAddress.Text = restInfo.ConfiguredBaseAddress == null ? string.Empty : restInfo.ConfiguredBaseAddress.BaseAddress;
			namedPipeAddress.Text = namedPipeInfo.ConfiguredBaseAddress == null ? string.Empty : namedPipeInfo.ConfiguredBaseAddress.BaseAddress;

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK" };
			ok.Click += ok_Click;
			buttons.Controls.AddRange(new Control[] { cancel, ok });

			Controls.AddRange(new Control[]
			{
				new Label { Dock = DockStyle.Top, Text = runningText(namedPipeInfo) },
				namedPipeAddress,
				new Label { Dock = DockStyle.Top, Text = "Named pipe name" },
				new Label { Dock = DockStyle.Top, Text = runningText(restInfo) },
				restAddress,
				new Label { Dock = DockStyle.Top, Text = "REST address" },
				buttons
			});
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The REST address the user set (session and delimiter as the channel uses them).</summary>
		public ProtocolWrapperBaseAddress NewRestAddress
		{
			get { return newAddress(restAddress.Text.Trim(), restInfo); }
		}

		/// <summary>The named pipe name the user set (session and delimiter as the channel uses them).</summary>
		public ProtocolWrapperBaseAddress NewNamedPipeAddress
		{
			get { return newAddress(namedPipeAddress.Text.Trim(), namedPipeInfo); }
		}

		private static ProtocolWrapperBaseAddress newAddress(string baseAddress, ProtocolWrapperInfo info)
		{
			ProtocolWrapperBaseAddress current = info.ConfiguredBaseAddress;
			return new ProtocolWrapperBaseAddress(baseAddress, current == null ? null : current.SessionId, current == null ? null : current.Delimiter);
		}

		private static string runningText(ProtocolWrapperInfo info)
		{
			return info.IsRunning ? "Running on " + info.ActiveBaseAddress.FullBaseAddress : "Not running";
		}

		private void ok_Click(object sender, EventArgs e)
		{
			Uri restUri;
			if (!Uri.TryCreate(restAddress.Text.Trim(), UriKind.Absolute, out restUri) || (restUri.Scheme != Uri.UriSchemeHttp && restUri.Scheme != Uri.UriSchemeHttps))
			{
				MessageBox.Show(this, "The REST address must be an http or https address.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (namedPipeAddress.Text.Trim().Length == 0 || namedPipeAddress.Text.IndexOf('\\') >= 0)
			{
				MessageBox.Show(this, "The named pipe name must not be empty and must not contain a backslash.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
