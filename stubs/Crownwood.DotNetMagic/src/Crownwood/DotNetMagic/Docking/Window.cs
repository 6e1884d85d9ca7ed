// Stand-in for Crownwood DotNetMagic's docking Window (not served by any registry): only the members the
// program's files call.
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>A docking window inside a zone.</summary>
	public class Window : Panel
	{
		internal readonly DockingManager Manager;
		/// <summary>Splitter beside the window when it is docked to a side of its zone.</summary>
		internal Splitter Splitter;

		internal Window(DockingManager manager)
		{
			Manager = manager;
		}

		/// <summary>The zone that holds the window.</summary>
		public Zone ParentZone
		{
			get { return Parent as Zone; }
		}
	}
}
