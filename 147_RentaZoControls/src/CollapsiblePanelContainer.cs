/*
 * Stacks CollapsiblePanels vertically in list order at the container's width. It re-stacks them on
 * load, on resize, on removal and whenever a panel expands or collapses. Adding and removing
 * through the nested collection type also updates Controls and the ExpansionChanged subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	/// <summary>
	/// Contains one or more CollapsiblePanels which stick together when expanded/collapsed.
	/// </summary>
	public class CollapsiblePanelContainer : UserControl
	{
		public class CollapsiblePanelControlCollection: List<CollapsiblePanel>
		{
			private CollapsiblePanelContainer parent;

			public CollapsiblePanelControlCollection(CollapsiblePanelContainer parent)
			{
				this.parent = parent;
			}

			/// <summary>
			/// Hides List.Add, so only calls made through this collection type reach addPanel.
			/// Adding does not re-stack until the next load, resize or expansion change.
			/// </summary>
			public new void Add(CollapsiblePanel item)
			{
				base.Add(item);
				parent.addPanel(item);
			}

			public new void Remove(CollapsiblePanel item)
			{
				base.Remove(item);
				parent.removePanel(item);
			}
		}

		private CollapsiblePanelControlCollection panels;

		public CollapsiblePanelContainer()
			: base()
		{
			panels = new CollapsiblePanelControlCollection(this);
		}

		#region Public members

		[ Category("Behavior"),
		MergableProperty(false),
		Description("The panels in the CollapsiblePanelContainer control"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CollapsiblePanelControlCollection Panels
		{
			get { return panels; }
		}

		#endregion Public members

		#region Private Methods

		private void arrangePanels()
		{
			// Each panel starts where the previous one ends; heights 132, 20 and 132 give tops 0,
			// 132 and 152.
			int curY = 0;
			foreach (CollapsiblePanel pnl in panels) 
			{
				pnl.Location = new Point(0, curY);
				pnl.Width = this.Width;
				curY += pnl.Height;
			}
		}

		private void addPanel(CollapsiblePanel panel)
		{
			Controls.Add(panel);
			panel.ExpansionChanged += panel_ExpansionChanged;
		}

		private void removePanel(CollapsiblePanel panel)
		{
			Controls.Remove(panel);
			panel.ExpansionChanged -= panel_ExpansionChanged;
			arrangePanels();
		}

		#endregion

		#region Events of the controls and windows

		private void panel_ExpansionChanged(CollapsiblePanel sender, bool expanded)
		{
			arrangePanels();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			arrangePanels();
		}

		protected override void OnLoad(EventArgs e)
		{
			arrangePanels();
			base.OnLoad(e);
		}

		#endregion 
	}
}
