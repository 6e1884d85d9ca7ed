using System.Windows.Forms;
using RentaZo.Controls.PreviewFramework;

namespace RentaZo.Translation
{
	/// <summary>
	/// The preview tab of the translation view: holds the preview manager that the preview
	/// dispatcher attaches the document to. Written from its callers in TranslationControl.
	/// </summary>
	public class PreviewHostControl : UserControl
	{
		public PreviewManager PreviewManager { get; } = new PreviewManager(null);
	}
}
