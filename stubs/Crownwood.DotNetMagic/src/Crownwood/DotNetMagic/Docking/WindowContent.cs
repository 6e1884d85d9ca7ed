// Stand-in for Crownwood DotNetMagic's WindowContent (not served by any registry): only the members the
// program's files call.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
	/// <summary>
	/// A docking window showing its contents: one fills it, several share it as tabs. The first shown
	/// content's caption bar (title, close button, context menu) runs along the top.
	/// </summary>
	public class WindowContent : Window
	{
		internal readonly List<Content> Contents = new List<Content>();
		internal bool Shown;

		internal WindowContent(DockingManager manager) : base(manager)
		{
		}

		/// <summary>Lays the window out anew from its contents.</summary>
		internal void Rebuild()
		{
			SuspendLayout();
			foreach (Content c in Contents)
			{
				c.Detach();
			}
			while (Controls.Count > 0)
			{
				Controls[0].Dispose();
			}
			List<Content> shown = Contents.FindAll(c => !c.Hidden);
			if (shown.Count == 1)
			{
				Host(this, shown[0].Control);
			}
			else if (shown.Count > 1)
			{
				TabControl tabs = new TabControl();
				tabs.Dock = DockStyle.Fill;
				foreach (Content c in shown)
				{
					System.Windows.Forms.TabPage page = new System.Windows.Forms.TabPage(c.Title);
					Host(page, c.Control);
					tabs.TabPages.Add(page);
				}
				Controls.Add(tabs);
			}
			if (shown.Count > 0 && shown[0].CaptionBar)
			{
				Controls.Add(Caption(shown[0]));
			}
			Shown = shown.Count > 0;
			Visible = Shown;
			ResumeLayout();
			if (ParentZone != null)
			{
				ParentZone.UpdateVisibility();
			}
		}

		private static void Host(Control parent, Control control)
		{
			if (control != null)
			{
				// Hidden while it moves: Mono does not map again a control that was shown under
				// another parent.
				control.Visible = false;
				control.Dock = DockStyle.Fill;
				parent.Controls.Add(control);
				control.Visible = true;
			}
		}

		private Control Caption(Content c)
		{
			Label caption = new Label();
			caption.Text = c.Title;
			caption.Dock = DockStyle.Top;
			caption.Height = 20;
			caption.TextAlign = ContentAlignment.MiddleLeft;
			caption.BackColor = SystemColors.ActiveCaption;
			caption.ForeColor = SystemColors.ActiveCaptionText;
			caption.MouseUp += (s, e) =>
			{
				if (e.Button == MouseButtons.Right)
				{
					Manager.ShowContextMenu(this, caption, e.Location);
				}
			};
			if (c.CloseButton)
			{
				Button close = new Button();
				close.Text = "x";
				close.Dock = DockStyle.Right;
				close.Width = 20;
				close.FlatStyle = FlatStyle.Flat;
				close.Click += (s, e) => Manager.HideContent(c);
				caption.Controls.Add(close);
			}
			return caption;
		}
	}
}
