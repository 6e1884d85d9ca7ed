using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview
{
	/// <summary>
	/// Asks the user whether a preview tool that asks to register (or whose start command changed) may connect. Held by
	/// no part; written from its caller (PreviewToolManager's registration). Shows what the tool says of itself and the
	/// command it is started with; OK allows the connection, with the user's choice of starting the tool with the editor
	/// (only where it has a start command) and of letting the tool move the active row.
	/// </summary>
	public class RegistrationRequestReceivedForm : Form
	{
		private readonly CheckBox autoStartup = new CheckBox { Dock = DockStyle.Top, Text = "Start the preview tool automatically when a document is opened", Height = 24 };
		private readonly CheckBox acceptFocusChangeEvents = new CheckBox { Dock = DockStyle.Top, Text = "Let the preview tool move the active row", Height = 24, Checked = true };

		public RegistrationRequestReceivedForm(PreviewToolRegistrationRequest registrationRequest)
		{
			Text = "Preview tool registration";
			Width = 520;
			Height = 340;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;

			TextBox details = new TextBox
			{
				Dock = DockStyle.Fill,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Vertical,
				Text = string.Join(Environment.NewLine, new[]
				{
					"A preview tool asks to connect to the editor.",
					string.Empty,
					"Name: " + registrationRequest.PreviewToolName,
					"Description: " + (registrationRequest.PreviewToolDescription ?? string.Empty),
					"Id: " + registrationRequest.PreviewToolId,
					"Preview parts: " + registrationRequest.PreviewPartIdRegex,
					"Start command: " + (registrationRequest.AutoStartupCommand ?? string.Empty),
				})
			};

			autoStartup.Enabled = !string.IsNullOrEmpty(registrationRequest.AutoStartupCommand);

			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
			Button refuse = new Button { Text = "Refuse", DialogResult = DialogResult.Cancel };
			Button allow = new Button { Text = "Allow", DialogResult = DialogResult.OK };
			buttons.Controls.AddRange(new Control[] { refuse, allow });

			Controls.AddRange(new Control[] { details, acceptFocusChangeEvents, autoStartup, buttons });
			AcceptButton = allow;
			CancelButton = refuse;
		}

		/// <summary>Whether the tool is started with its command when a document it previews is opened.</summary>
		public bool AutoStartup
		{
			get { return autoStartup.Enabled && autoStartup.Checked; }
		}

		/// <summary>Whether the tool may change the active row (its highlight change requests are carried out).</summary>
		public bool AcceptFocusChangeEvents
		{
			get { return acceptFocusChangeEvents.Checked; }
		}
	}
}
