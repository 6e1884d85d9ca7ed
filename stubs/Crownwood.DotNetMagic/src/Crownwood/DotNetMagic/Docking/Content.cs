// Stand-in for Crownwood DotNetMagic's docking Content (not served by any registry): only the members
// the program's files call.
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>A control with a title that the docking manager shows in one of its windows.</summary>
	public class Content
	{
		private Control control;
		internal readonly string Title;
		internal bool Hidden;
		internal WindowContent Window;

		internal Content(Control control, string title)
		{
			this.control = control;
			Title = title;
			UniqueName = title;
		}

		/// <summary>The hosted control; setting it while the content is docked swaps the control in its window.</summary>
		public Control Control
		{
			get { return control; }
			set
			{
				Detach();
				control = value;
				if (Window != null)
				{
					Window.Rebuild();
				}
			}
		}

		/// <summary>True while the content is docked and not hidden.</summary>
		public bool Visible
		{
			get { return Window != null && !Hidden; }
		}

		public bool CaptionBar { get; set; } = true;
		public bool CloseButton { get; set; } = true;
		/// <summary>Name under which the saved configuration finds the content; the title until set.</summary>
		public string UniqueName { get; set; }
		public Size AutoHideSize { get; set; } = new Size(150, 150);
		/// <summary>Size of the content when docked: width in a left/right zone, height in a top/bottom one.</summary>
		public Size DisplaySize { get; set; } = new Size(150, 150);
		public OfficeColor Office2003BackColor { get; set; }
		public OfficeColor Office2007BackColor { get; set; }

		/// <summary>Takes the control out of the window that shows it.</summary>
		internal void Detach()
		{
			if (Window != null && control != null && control.Parent != null)
			{
				control.Parent.Controls.Remove(control);
			}
		}
	}
}
