namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// The etched separator line of Bridarix.Utils under the name the program's screens use.
	/// </summary>
	public class HorizontalLine : Bridarix.Utils.GUI.CommonControls.HorizontalLine
	{
	}
}
