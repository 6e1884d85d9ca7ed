using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// The horizontal editing pane of the old translation grid, shown in the lower panel of TranslationSplitContainer.
	/// (In no part of the first commit; the old grid rows that edit through it are left out, so it holds only what
	/// TranslationSplitContainer uses: its type.)
	/// </summary>
	public class HorizontalEditingControl : UserControl
	{
	}
}
