using System.Drawing;

namespace RentaZo.Translation.Legacy
{
	/// <summary>
	/// Written from 177's older TranslationGridEx, built on 147's current GridContainer over 022's TranslationRowControl
	/// (the renamed newer form of its row): the older container's members the grid reads, in the current container's terms.
	/// </summary>
	public partial class TranslationGridEx
	{
		// The older container kept the height of its horizontal editing row, which the grid's Horizontal property read
		// and wrote through base.Horizontal; the current container has no horizontal editing (147's HorizontalEdit is
		// never on), so the grid keeps the value itself.
		private int horizontal;

		/// <summary>
		/// The older container's "pin the edited segment to the middle" (the older control saves it as
		/// UserApplicationData.PinEditedSegmentToTheMiddle): the current container's anchor in the middle.
		/// </summary>
		public bool PinTM
		{
			get { return AnchorMode == AnchorModes.MiddleV; }
			set { AnchorMode = value ? AnchorModes.MiddleV : AnchorModes.Top; }
		}

		/// <summary>Whether the anchor row is shown from the top (the current container's AnchorModes.Top).</summary>
		protected bool AnchorTop
		{
			get { return AnchorMode == AnchorModes.Top; }
		}

		/// <summary>
		/// The older container's row panel (the upper panel of its split with the horizontal editing row); the current
		/// container lays its rows out on itself, so the rows' area is its client area.
		/// </summary>
		protected Rectangle Panel1
		{
			get { return ClientRectangle; }
		}
	}

	/// <summary>
	/// Written from 177's older TranslationGridEx's calls on its rows and data binder (022's TranslationRowControl and
	/// TranslationGridDataBinder, their current forms).
	/// </summary>
	internal static class LegacyTranslationGridExtensions
	{
		/// <summary>The older row stopped taking keyboard input while the grid was busy: the row is disabled.</summary>
		public static void SwallowKeyboardInput(this TranslationRowControl row)
		{
			row.Enabled = false;
		}

		/// <summary>The older row took keyboard input again: the row is enabled.</summary>
		public static void ProcessKeyboardInput(this TranslationRowControl row)
		{
			row.Enabled = true;
		}

		/// <summary>A row's warnings changed: the binder asks the grid to update its view from the data.</summary>
		public static void OnWarningsChanged(this TranslationGridDataBinder binder, int rowNumber, TranslationGridData data)
		{
			binder.UpdateView();
		}
	}
}
