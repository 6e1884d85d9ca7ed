using System.Drawing;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Colours of the program's own list drawing (in no part: written from its one caller, TMCustomPropertyValuesControlNew,
	/// which draws a selected list item on this background with black text instead of the system highlight).
	/// </summary>
	public static class RentaZoColors
	{
		public static readonly Color ListboxSelectionBackground = Color.FromArgb(204, 232, 255);
	}
}
