using System.Windows.Forms;

namespace RentaZo.Translation
{
	/// <summary>
	/// The tabbed pane under the translation grid (preview, review info, active comments): each
	/// control added gets its own tab. Written from its callers in TranslationControl.
	/// </summary>
	public class FloatingTabControl : TabControl
	{
		public void AddTabControl(Control control, string text)
		{
			TabPage page = new TabPage(text);
			control.Dock = DockStyle.Fill;
			page.Controls.Add(control);
			TabPages.Add(page);
		}
	}
}
