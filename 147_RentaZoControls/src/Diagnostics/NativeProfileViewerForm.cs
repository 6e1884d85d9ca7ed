using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.Diagnostics
{
	/// <summary>
	/// The native TM engine's profile viewer (no part holds it; written from its caller, 120's developer "do not press"
	/// button, when CustomConfig.ProfilerAvailable is set). The native engine and its profiler are in no part: the TM
	/// engine gives no profile, and the window says that profiling is not available.
	/// </summary>
	public class NativeProfileViewerForm : Form
	{
		public NativeProfileViewerForm(object profileInfo)
		{
			Text = "Native profile";
			ClientSize = new Size(420, 120);
			StartPosition = FormStartPosition.CenterParent;
			var label = new Label
			{
				Dock = DockStyle.Fill,
				TextAlign = ContentAlignment.MiddleCenter,
				Text = profileInfo == null ? "Native profiling is not available: the TM engine gives no profile." : profileInfo.ToString()
			};
			Button btnClose = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
			CancelButton = btnClose;
			Controls.Add(label);
			Controls.Add(btnClose);
		}
	}
}
