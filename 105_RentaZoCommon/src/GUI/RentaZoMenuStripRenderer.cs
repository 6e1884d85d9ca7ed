using System.Windows.Forms;

namespace RentaZo.Common.GUI
{
	/// <summary>
	/// In no part: written from its callers (120's ViewsProjectSettingsControl and ManageProjectsControl). The renderer
	/// the program's menus are drawn with, for the context menus of the parts below the program; null (nothing set):
	/// they keep the default renderer.
	/// </summary>
	public static class RentaZoMenuStripRenderer
	{
		public static ToolStripRenderer TheRenderer { get; set; }
	}
}
