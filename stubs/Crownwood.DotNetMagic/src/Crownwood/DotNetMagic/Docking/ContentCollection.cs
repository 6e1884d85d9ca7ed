// Stand-in for Crownwood DotNetMagic's ContentCollection (not served by any registry): only the members
// the program's files call.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>The contents of a docking manager; clearing it removes their windows from the container.</summary>
	public class ContentCollection : Collection<Content>
	{
		private readonly DockingManager manager;

		internal ContentCollection(DockingManager manager)
		{
			this.manager = manager;
		}

		/// <summary>Creates a content for the control (which may be null and set later) and adds it.</summary>
		public Content Add(Control control, string title)
		{
			Content c = new Content(control, title);
			Add(c);
			return c;
		}

		protected override void ClearItems()
		{
			foreach (Content c in this)
			{
				c.Detach();
				c.Window = null;
			}
			base.ClearItems();
			if (manager != null)
			{
				manager.RemoveZones();
			}
		}
	}
}
