namespace RentaZo.Utils.Gui.CommonControls
{
	/// <summary>
	/// The whole-text link label of Bridarix.Utils under the name the program's screens use.
	/// </summary>
	public class HyperlinkLabel : Bridarix.Utils.GUI.CommonControls.HyperlinkLabel
	{
	}
}
