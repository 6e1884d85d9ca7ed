using System.Windows.Forms;

namespace RentaZo.Controls.Async
{
	/// <summary>
	/// The "please wait" dialog DelayedAsyncOperation shows while an operation runs longer than a second
	/// (held by no part; written from that caller): a running progress bar; the operation closes it.
	/// </summary>
	public class AsyncOperationFrom : Form
	{
		public AsyncOperationFrom()
		{
			Text = "Please wait...";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Width = 300;
			Height = 80;
			Controls.Add(new ProgressBar { Dock = DockStyle.Fill, Style = ProgressBarStyle.Marquee });
		}
	}
}
