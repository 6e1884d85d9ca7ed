// Stand-in for Crownwood DotNetMagic's DockingManager (not served by any registry): only the members the
// program's files call. It docks the contents' controls in zones (panels with splitters) along the edges
// of its container; the last zone added fills the rest when InsideFill is set, a Document zone always.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Docking
{
	public class DockingManager : IDisposable
	{
		public delegate void ContentHandler(Content c, EventArgs cea);
		public delegate void ContentHidingHandler(Content c, CancelEventArgs cea);
		public delegate void ContextMenuHandler(ContentCollection cc, ContextMenuStrip cms, CancelEventArgs cea);

		/// <summary>Raised before a content is hidden; cancelling keeps it shown.</summary>
		public event ContentHidingHandler ContentHiding;
		/// <summary>Raised after a content was hidden.</summary>
		public event ContentHandler ContentHidden;
		/// <summary>Raised before the context menu of a caption bar opens; cancelling keeps it closed.</summary>
		public event ContextMenuHandler ContextMenu;

		private readonly Control container;
		private readonly List<Zone> zones = new List<Zone>();

		public DockingManager(Control container, VisualStyle visualStyle)
		{
			this.container = container;
			Contents = new ContentCollection(this);
		}

		public ContentCollection Contents { get; private set; }
		public Control InnerControl { get; set; }
		public bool InsideFill { get; set; }
		public bool AutoResize { get; set; }

		/// <summary>Docks the content in a new zone on the side the state names.</summary>
		public WindowContent AddContentWithState(Content c, State state)
		{
			Zone zone = new Zone(state);
			if (state == State.DockLeft || state == State.DockRight)
			{
				zone.Width = c.DisplaySize.Width;
			}
			else
			{
				zone.Height = c.DisplaySize.Height;
			}
			zones.Add(zone);
			WindowContent w = NewWindow(c, zone, DockStyle.Fill);
			LayoutZones();
			return w;
		}

		/// <summary>Docks the content in a new window beside the windows the zone has.</summary>
		public Window AddContentToZone(Content c, Zone zone, int index)
		{
			bool across = zone.State == State.DockTop || zone.State == State.DockBottom;
			return NewWindow(c, zone, across ? DockStyle.Right : DockStyle.Bottom);
		}

		/// <summary>Adds the content to a window, where it shares the space as a tab.</summary>
		public WindowContent AddContentToWindowContent(Content c, WindowContent w)
		{
			c.Window = w;
			c.Hidden = false;
			w.Contents.Add(c);
			w.Rebuild();
			return w;
		}

		public void HideContent(Content c)
		{
			if (!c.Visible)
			{
				return;
			}
			CancelEventArgs cea = new CancelEventArgs();
			if (ContentHiding != null)
			{
				ContentHiding(c, cea);
			}
			if (cea.Cancel)
			{
				return;
			}
			c.Hidden = true;
			c.Window.Rebuild();
			if (ContentHidden != null)
			{
				ContentHidden(c, EventArgs.Empty);
			}
		}

		public void ShowAllContents()
		{
			foreach (Content c in Contents)
			{
				if (c.Hidden && c.Window != null)
				{
					c.Hidden = false;
					c.Window.Rebuild();
				}
			}
		}

		/// <summary>Saves, per content, its unique name, whether it is hidden and its docked size.</summary>
		public byte[] SaveConfigToArray()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Content c in Contents)
			{
				if (c.Window != null)
				{
					c.DisplaySize = Sized(c.Window).Size;
				}
				sb.AppendFormat("{0}\t{1}\t{2}\t{3}\n", c.UniqueName, c.Hidden, c.DisplaySize.Width, c.DisplaySize.Height);
			}
			return Encoding.UTF8.GetBytes(sb.ToString());
		}

		/// <summary>Gives the contents of the same unique names the saved hidden state and size.</summary>
		public void LoadConfigFromArray(byte[] data)
		{
			foreach (string line in Encoding.UTF8.GetString(data).Split('\n'))
			{
				string[] f = line.Split('\t');
				Content c = null;
				foreach (Content k in Contents)
				{
					if (f.Length == 4 && k.UniqueName == f[0])
					{
						c = k;
					}
				}
				if (c == null)
				{
					continue;
				}
				c.Hidden = bool.Parse(f[1]);
				c.DisplaySize = new Size(int.Parse(f[2]), int.Parse(f[3]));
				if (c.Window != null)
				{
					Control sized = Sized(c.Window);
					if (sized.Dock == DockStyle.Left || sized.Dock == DockStyle.Right)
					{
						sized.Width = c.DisplaySize.Width;
					}
					else if (sized.Dock == DockStyle.Top || sized.Dock == DockStyle.Bottom)
					{
						sized.Height = c.DisplaySize.Height;
					}
					c.Window.Rebuild();
				}
			}
		}

		public void Dispose()
		{
			Contents.Clear();
		}

		private static DockStyle Edge(State state)
		{
			switch (state)
			{
				case State.DockLeft: return DockStyle.Left;
				case State.DockRight: return DockStyle.Right;
				case State.DockTop: return DockStyle.Top;
				case State.DockBottom: return DockStyle.Bottom;
				default: return DockStyle.Fill;
			}
		}

		/// <summary>The control whose size is the docked size of the window's contents.</summary>
		private static Control Sized(WindowContent w)
		{
			return w.Dock == DockStyle.Fill ? (Control)w.ParentZone : w;
		}

		private WindowContent NewWindow(Content c, Zone zone, DockStyle dock)
		{
			WindowContent w = new WindowContent(this);
			w.Dock = dock;
			w.Size = c.DisplaySize;
			if (dock != DockStyle.Fill)
			{
				w.Splitter = new Splitter();
				w.Splitter.Dock = dock;
				zone.Controls.Add(w.Splitter);
			}
			zone.Controls.Add(w);
			if (dock == DockStyle.Fill)
			{
				w.BringToFront();
			}
			AddContentToWindowContent(c, w);
			return w;
		}

		/// <summary>
		/// Orders the zones in the container: the fill zone innermost, the edge zones outward in the
		/// order they were added, each with its splitter on the inner side.
		/// </summary>
		private void LayoutZones()
		{
			Zone fill = zones.FindLast(z => z.State == State.Document);
			if (fill == null && InsideFill && zones.Count > 0)
			{
				fill = zones[zones.Count - 1];
			}
			List<Control> order = new List<Control>();
			if (fill != null)
			{
				order.Add(fill);
			}
			for (int i = zones.Count - 1; i >= 0; i--)
			{
				Zone z = zones[i];
				z.Dock = z == fill ? DockStyle.Fill : Edge(z.State);
				if (z != fill)
				{
					z.Splitter.Dock = z.Dock;
					order.Add(z.Splitter);
					order.Add(z);
				}
			}
			container.SuspendLayout();
			for (int i = 0; i < order.Count; i++)
			{
				if (order[i].Parent != container)
				{
					container.Controls.Add(order[i]);
				}
				container.Controls.SetChildIndex(order[i], i);
			}
			foreach (Zone z in zones)
			{
				z.UpdateVisibility();
			}
			container.ResumeLayout();
		}

		/// <summary>Opens the caption bar's menu (a Hide entry per content) unless a handler cancels it.</summary>
		internal void ShowContextMenu(WindowContent w, Control at, Point p)
		{
			ContentCollection cc = new ContentCollection(null);
			ContextMenuStrip cms = new ContextMenuStrip();
			foreach (Content c in w.Contents)
			{
				Content k = c;
				cc.Add(k);
				cms.Items.Add("Hide " + k.Title, null, (s, e) => HideContent(k));
			}
			CancelEventArgs cea = new CancelEventArgs();
			if (ContextMenu != null)
			{
				ContextMenu(cc, cms, cea);
			}
			if (!cea.Cancel)
			{
				cms.Show(at, p);
			}
		}

		/// <summary>Takes every zone out of the container.</summary>
		internal void RemoveZones()
		{
			foreach (Zone z in zones)
			{
				container.Controls.Remove(z.Splitter);
				container.Controls.Remove(z);
				z.Splitter.Dispose();
				z.Dispose();
			}
			zones.Clear();
		}
	}
}
