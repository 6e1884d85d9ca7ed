// Stand-in for Crownwood DotNetMagic's TabPage (not served by any registry): the program's files only
// hold a reference to one, so it is a plain Windows Forms tab page.
namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>A page of a tab control.</summary>
	public class TabPage : System.Windows.Forms.TabPage
	{
	}
}
