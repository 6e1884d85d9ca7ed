// Stand-in for Crownwood DotNetMagic's docking Zone (not served by any registry): the program's files
// only read and set its size, which it has as a panel.
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>A panel docked in the container that holds one or more docking windows.</summary>
	public class Zone : Panel
	{
		internal State State { get; private set; }
		/// <summary>Splitter between the zone and the rest of the container.</summary>
		internal readonly Splitter Splitter = new Splitter();

		internal Zone(State state)
		{
			State = state;
		}

		/// <summary>Shows the zone while one of its windows shows a content, hides it otherwise.</summary>
		internal void UpdateVisibility()
		{
			bool any = false;
			foreach (Control c in Controls)
			{
				WindowContent w = c as WindowContent;
				if (w != null)
				{
					any |= w.Shown;
					if (w.Splitter != null)
					{
						w.Splitter.Visible = w.Shown;
					}
				}
			}
			Visible = any;
			Splitter.Visible = any && Dock != DockStyle.Fill;
		}
	}
}
