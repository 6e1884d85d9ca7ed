using System.Windows.Forms;
using MouseSB;

namespace RentaZo.Translation
{
	/// <summary>
	/// Members of the translation view that its other files call and none of them holds, written
	/// from those callers.
	/// </summary>
	public partial class TranslationControl
	{
		public new TranslationDocument Document => (TranslationDocument)document;

		/// <summary>The grid position of the active row, -1 if there is none.</summary>
		public int ActiveRowNum => tgrid.ActiveRowNum;

		public TranslationRowControl ActiveRow => tgrid.ActiveRow;

		public SBH SBH => _SBH;

		/// <summary>The grid and its rows handle the mouse; the view itself passes every message on.</summary>
		public bool OnMouseMsg(object sender, ref MouseEventArgs e, Msg m, bool sink) => false;

		public bool OnMouseLeft(object sender) => false;

		/// <summary>The grid row positions of the selected rows.</summary>
		public int[] GetSelectedRowIndexes() => tgrid.Sel1.SelectedRowIndexes();
	}
}
