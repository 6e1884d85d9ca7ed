// In no part of the first commit: the separator line 169's TMRepairForm (built here) places above its buttons.
namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The program's etched separator line under the name the TM repair wizard uses.
	/// </summary>
	public class HorizontalLineTM : RentaZo.Utils.Gui.CommonControls.HorizontalLine
	{
	}
}
