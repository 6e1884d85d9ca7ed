using System;
using System.Windows.Forms;

namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// Asks for a folder, starting in InitialFolder; the chosen one is SelectedPath.
	/// </summary>
	public class OpenFolderDialog : IDisposable
	{
		public string InitialFolder { get; set; }

		private string selectedPath;

		/// <summary>The initial folder until a folder is chosen.</summary>
		public string SelectedPath { get => selectedPath ?? InitialFolder; private set => selectedPath = value; }

		public DialogResult ShowDialog()
		{
			return ShowDialog(null, null);
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			return ShowDialog(owner, null);
		}

		public DialogResult ShowDialog(IWin32Window owner, string description)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = InitialFolder ?? "";
				dialog.Description = description ?? "";
				DialogResult result = dialog.ShowDialog(owner);
				if (result == DialogResult.OK)
					SelectedPath = dialog.SelectedPath;
				return result;
			}
		}

		public void Dispose()
		{
		}
	}
}
