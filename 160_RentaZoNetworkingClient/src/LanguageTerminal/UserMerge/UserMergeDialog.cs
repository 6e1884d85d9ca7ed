using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using RentaZo.Common;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
	/// <summary>
	/// (In no part of the first commit; written from its caller, LanguageTerminalConfigurationControl.) The window of
	/// the user merge: hosts the WPF UserMergeControl, which lists the server's own and its Language Terminal users of
	/// the given server and merges or creates them.
	/// </summary>
	public class UserMergeDialog : Form
	{
		public UserMergeDialog(string serverUrl)
		{
			ElementHost host = new ElementHost { Name = "elementHost", Dock = DockStyle.Fill };
			host.Child = new UserMergeControl(serverUrl, this);
			Controls.Add(host);
			Name = "UserMergeDialog";
			Text = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.UserMerge.Caption");
			ClientSize = new Size(900, 600);
			MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
