using MouseSB;
using RentaZo.Controls.EditBox;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// The older row's force-save event type (in no part), written from 177's older TranslationHitRow, which raises it
	/// with no arguments.
	/// </summary>
	public delegate void IRowForceSaveDataHandler();

	/// <summary>
	/// The members of 147's IRow and 130's ISB that 177's older TranslationHitRow lacks (written from the interfaces, as
	/// 022's TranslationHitRow has them): the hit row has no hidden cursor, keeps no original number and never holds the
	/// left button.
	/// </summary>
	public partial class TranslationHitRow
	{
		public event HiddenCursorDelegate HiddenCursor;

		public int OriginalNumber
		{
			set { }
		}

		public bool OnMouseLeft(object sender) => false;
	}
}
