using RentaZo.Translation.Legacy;

namespace RentaZo.Translation
{
	/// <summary>
	/// The older row's events that 177's older TranslationGridEx (RentaZo.Translation.Legacy) subscribes to, added to
	/// this, its newer form, written from the grid's calls. This row raises neither: it hands its edited data on through
	/// FlushEditedData and never asks for a forced save, and its warnings are set from the document's checks, not
	/// changed by the row itself.
	/// </summary>
	public partial class TranslationRowControl
	{
		public delegate void WarningsChangedHandler(int rowNumber);

		public event IRowForceSaveDataHandler ForceSaveData;

		public event WarningsChangedHandler WarningsChanged;
	}
}
