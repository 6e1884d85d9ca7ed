using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// The application framework's tool bar (in no part of the first commit; TBDirectEditControl
	/// of 209 is its only user and sets only members of the Windows Forms ToolBar it derives from).
	/// </summary>
	public class ToolBarEx : ToolBar
	{
	}
}
