using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// The horizontal editing pane of the old translation grid, shown in the lower panel of TranslationSplitContainer.
	/// (In no part of the first commit; written from its callers: the old grid's TranslationRow tests "this is
	/// HorizontalEditingControl" and TranslationGrid uses it as its editing row, so it is a TranslationRow.)
	/// </summary>
	public class HorizontalEditingControl : TranslationRow
	{
		/// <summary>It edits the rows of a translation document.</summary>
		public HorizontalEditingControl() : base(true)
		{
		}
	}
}
