using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Crownwood.DotNetMagic.Docking;
using RentaZo.Common;
using RentaZo.Controls.Application;
using MainForm = RentaZo.Security.Client.MainFormForClientSessionManager;


namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>Handles the layouts of one or more <see cref="DocumentControl"/> instances.</summary>
	public abstract class DockLayoutManager : IDisposable
	{
		/// <returns>The currently active layout.</returns>
		public DockLayout CurrentDockLayout
		{
			get { return currentDockLayout; }
		}

		/// <summary>Fires when the layout is changed.</summary>
		public event EventHandler LayoutChanged;

		/// <summary>Constructor. Calls <see cref="createLayouts"/>, then <see cref="initCurrentLayout"/>, then <see cref="applyCurrentLayout"/>.</summary>
		/// <param name="dockingManager">Docking manager.</param>
		/// <param name="container">Container.</param>
		/// <param name="commandControl">Command control.</param>
		public DockLayoutManager(DockingManager dockingManager, DocumentControl container, CommandControl commandControl)
		{
			if (dockingManager == null)
			{
				throw new ArgumentNullException("dockingManager");
			}

			this.dockingManager = dockingManager;

			if (container == null)
			{
				throw new ArgumentNullException("container");
			}

			this.container = container;

			this.commandControl = commandControl;

			// Configs can only be matched once the layouts exist, and each layout must have its
			// config before applyCurrentLayout restores state. Changing this order would silently
			// drop the saved configs.
			createLayouts();
			loadLayoutConfigs();

			initCurrentLayout();
			// This runs from the base constructor, before a derived constructor body runs.
			// Overrides of createLayouts, initCurrentLayout and the hooks must not depend on
			// derived fields set in that body.
			applyCurrentLayout();
		}

		/// <summary>Creates the dockable contents.</summary>
		protected abstract void createLayouts();

		/// <summary>Initializes the current layout.</summary>
		protected virtual void initCurrentLayout()
		{
		}

		protected abstract void beforeLayoutChange();
		protected abstract void afterLayoutChange();

		/// <summary>Frees the docking manager, menu items and ribbon items.</summary>
		public virtual void Dispose()
		{
			// Without a main menu there is nothing to unhook. In that case the ribbon handlers are
			// left attached as well.
			if (MainForm.Instance.MainMenuStrip == null) return;
			
			ToolStripMenuItem currentLayoutMenuItem = getCurrentLayoutMenuItem();
			foreach (ToolStripItem tsi in currentLayoutMenuItem.DropDownItems)
			{
				tsi.Click -= mi_Click;
			}

			BarSubItem currentLayoutRibbonMenuItem = getCurrentLayoutRibbonItem();
			foreach (BarItemLink link in currentLayoutRibbonMenuItem.ItemLinks)
			{
				if (link is BarCheckItemLink)
				{
					link.Item.ItemClick -= bci_ItemClick;
				}
			}
		}

		#region Current layout

		/// <summary>
		/// Reset the current layout.
		/// </summary>
		public void ResetCurrentLayout()
		{
			// Reset does not call saveCurrentLayoutName or UpdateLayoutMenuItems, because the
			// current layout stays the same.
			if (currentDockLayout == null) return;
			// We need to make sure that they are docked, and that default
			// ordering is restored.
			currentDockLayout.Reset();
			fireLayoutChanged();
		}

		/// <summary>
		/// Called by application when restoring a saved layout configuration.
		/// </summary>
		public void SetCurrentLayout(string layoutName)
		{
			// An unknown name throws KeyNotFoundException from the dictionary indexer. The names
			// come from the Tag values set in UpdateLayoutMenuItems.
			DockLayout newLayout = dockLayouts[layoutName];
			if (currentDockLayout != newLayout)
			{
				beforeLayoutChange();
				setCurrentLayout(newLayout);
				afterLayoutChange();
			}
		}

		/// <summary>
		/// In the list of the layouts, finds the "next" one.
		/// </summary>
		public void SwitchToNextLayout()
		{
			if (currentDockLayout == null) return;

			// This walks the dictionary in enumeration order and wraps around to the first layout
			// after the last. For example, with layouts A, B, C and C current, the result is A.
			// With a single layout, the loop ends with firstLayout equal to the current layout, so
			// the layout is torn down and rebuilt in place.
			bool nextIsWanted = false;
			bool first = true;
			DockLayout firstLayout = null;
			foreach (DockLayout aLayout in dockLayouts.Values)
			{					
				if (first)
				{
					firstLayout = aLayout;
					first = false;
				}

				if (nextIsWanted)
				{
					beforeLayoutChange();
					setCurrentLayout(aLayout);
					afterLayoutChange();
					return;
				}
				else
				{
					if (currentDockLayout == aLayout)
					{
						nextIsWanted = true;
					}
				}
			}
			
			// if we got here, make the first one layout the current one!
			if (nextIsWanted)
			{
				beforeLayoutChange();
				setCurrentLayout(firstLayout);
				afterLayoutChange();
			}
		}

		/// <summary>
		/// Loads the configuration state of the supplied control
		/// only. (This will originate from the persisted layout
		/// entries.  Entries for controls no longer in existence
		/// are simply ignored.
		/// </summary>
		public void LoadCurrentLayoutControlState(string controlName)
		{
		}
		#endregion

		/// <summary>Updates the menu items of this manager.</summary>
		public void UpdateLayoutMenuItems()
		{
			// Command enablement
			CommandBinding commandBinding;

			// Switching needs at least two layouts. Reset and the layouts menu need at least one.
			commandBinding = commandControl.CommandBindingTable[AppCommands.SwitchToNextLayout];
			if (commandBinding != null)
				commandBinding.IsEnabled = dockLayouts.Count > 1;

			commandBinding = commandControl.CommandBindingTable[AppCommands.ResetCurrentLayout];
			if (commandBinding != null)
				commandBinding.IsEnabled = dockLayouts.Count > 0;

			commandBinding = commandControl.CommandBindingTable[AppCommands.Layouts];
			if (commandBinding != null)
				commandBinding.IsEnabled = dockLayouts.Count > 0;
			
			// menu items
			ToolStripMenuItem currentLayoutMenuItem = getCurrentLayoutMenuItem();
			// Handlers are removed before Clear so the discarded items hold no reference back to
			// this manager.
			foreach (ToolStripItem tsi in currentLayoutMenuItem.DropDownItems)
			{
				tsi.Click -= mi_Click;
			}
			currentLayoutMenuItem.DropDownItems.Clear();

			// ribbon items
			BarSubItem currentLayoutRibbonMenuItem = getCurrentLayoutRibbonItem();
			
			// remove all
			List<BarItemLink> checkedItemLinks = new List<BarItemLink>();
			foreach (BarItemLink link in currentLayoutRibbonMenuItem.ItemLinks)
			{
				BarCheckItem bci = link.Item as BarCheckItem;
				if (bci != null)
				{
					bci.ItemClick -= bci_ItemClick;
					checkedItemLinks.Add(link);
				}
			}
			// Links are collected first and removed in a second pass, because removing them while
			// enumerating ItemLinks would change the collection during iteration.
			foreach (BarItemLink link in checkedItemLinks)
			{
				currentLayoutRibbonMenuItem.ItemLinks.Remove(link);
			}

			int count = 0;
			foreach (DockLayout layout in dockLayouts.Values)
			{
				ToolStripMenuItem mi = new ToolStripMenuItem();
				mi.Text = layout.Text;
				if (layout == currentDockLayout)
				{
					mi.Checked = true;
				}
				mi.Tag = layout.Name;
				mi.Click += new EventHandler(mi_Click);

				currentLayoutMenuItem.DropDownItems.Add(mi);

				// we need to create a new BarCheckItem per layout, rather than use a bar manager per layout,
				// because otherwise when they check one item, none of the others will automatically get
				// unchecked.
				// this way, we have to manually uncheck the rest!

				BarCheckItem bci = new BarCheckItem();
				// All items share GroupIndex 1, so that checking one item unchecks the others in
				// the group.
				bci.GroupIndex = 1;
				if (layout == currentDockLayout)
				{
					bci.Checked = true;
				}
				bci.Tag = layout.Name;
				bci.ItemClick += new ItemClickEventHandler(bci_ItemClick);
				BarItemLink link = currentLayoutRibbonMenuItem.ItemLinks.Add(bci);
				// Only the first layout link starts a group. This separates the layout list from
				// the non-check items that remain under the sub item.
				if (count == 0)
				{
					link.BeginGroup = true;
				}

				// hook up to command manager
				commandControl.CommandBindingTable[layout.UniqueName] = new CommandBinding(layout.UniqueName, delegate() { return true; });
				CommandManager.Instance.AddCommand(layout.UniqueName, bci);
				
				// set caption
				bci.Caption = layout.Text;					

				count++;
			}
		}

		void bci_ItemClick(object sender, ItemClickEventArgs e)
		{
			BarCheckItem bci = (BarCheckItem)e.Item;
			string layoutName = (string)bci.Tag;
			SetCurrentLayout(layoutName);

			// change glyph of the top item too, so that it looks nice
			ribbonItemCurrentLayout.Glyph = bci.Glyph;
			ribbonItemCurrentLayout.LargeGlyph = bci.LargeGlyph;
		}

		void mi_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem mi = (ToolStripMenuItem)sender;
			string layoutName = (string)mi.Tag;
			SetCurrentLayout(layoutName);
		}

		#region Protected properties

		/// <summary>Dockable pages are hosted in this container.</summary>
		protected DocumentControl Container
		{
			get { return container; }
		}

		protected DockingManager DockingManager
		{
			get { return dockingManager; }
		}
		#endregion

		/// <summary>Sets specified dock layout. Also sets current layout variable.</summary>
		private void setCurrentLayout(DockLayout layout)
		{
			if (layout == null)
			{
				throw new ArgumentNullException("layout");
			}

			if (currentDockLayout != null)
			{
				// OnBeforeApply and OnAfterApply are called here directly, because cleanup and
				// set() do not call them. This is different from Apply and Reset, which call them
				// themselves.
				currentDockLayout.OnBeforeApply();

				currentDockLayout.cleanup();
			}

			currentDockLayout = layout;
			currentDockLayout.set();
			// The name is saved only after set() succeeds. If building the new layout throws, the
			// previous name stays persisted, but currentDockLayout already points at the new
			// layout.
			saveCurrentLayoutName();

			currentDockLayout.OnAfterApply();

			UpdateLayoutMenuItems();

			fireLayoutChanged();
		}

		/// <summary>Applies the current dock layout (without setting).</summary>
		private void applyCurrentLayout()
		{
			if (currentDockLayout == null)
			{
				throw new InvalidOperationException("currentDockLayout is null calling applyCurrentLayout.");
			}

			currentDockLayout.Apply();
			saveCurrentLayoutName();
		}

		/// <summary>Descendant should redefine this method to save current layout name.</summary>
		protected virtual void saveCurrentLayoutName()
		{}

		/// <summary>Adds a new dock layout to the registered dock layouts. The first added is sets as the current layout.</summary>
		/// <param name="dockLayout">Reference to dock layout.</param>
		/// <remarks>This function must be called firstly in <see cref="createLayouts"/>.</remarks>
		protected void addDockLayout(DockLayout dockLayout)
		{
			if (dockLayout == null)
			{
				throw new ArgumentNullException("dockLayout");
			}

			// The first registered layout becomes the default current layout. initCurrentLayout
			// may override it before applyCurrentLayout runs.
			if (currentDockLayout == null)
			{
				currentDockLayout = dockLayout;
			}

			// Dictionary.Add throws on a duplicate layout name.
			dockLayouts.Add(dockLayout.Name, dockLayout);
		}

		/// <summary>Sets the dockable contents controls, if not set previously.</summary>
		public virtual void SetContentControls()
		{
		}

		/// <summary>Fires the <see cref="LayoutChanged"/> event.</summary>
		protected void fireLayoutChanged()
		{
			if (LayoutChanged != null)
			{
				LayoutChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Saves the configurations of the dock layouts to config manager.</summary>
		public void SaveLayoutConfigs()
		{
			// The existing file is read first so that entries for layouts of other containers,
			// which share this file, are kept and not overwritten.
			Dictionary<string, byte[]> dockLayoutConfigs
				= (Dictionary<string, byte[]>)(ConfigManager.LoadObjectFromBinaryFile
					("DockLayoutConfigs", typeof(Dictionary<string, byte[]>)));

			if (dockLayoutConfigs == null)
			{
				dockLayoutConfigs = new Dictionary<string, byte[]>();
			}

			// Only the current layout has live contents. The others already hold the snapshot
			// taken when they were switched away from. This throws if no layout was ever
			// registered.
			currentDockLayout.SaveState();

			foreach (DockLayout dockLayout in dockLayouts.Values)
			{
				byte[] layoutConfig = dockLayout.GetLayoutConfig();

				// Layouts never shown in this session are skipped, so their previously persisted
				// entry is kept unchanged.
				if (dockLayout.IsCreated)
				{
					dockLayoutConfigs[dockLayout.UniqueName] = layoutConfig;
				}
			}

			ConfigManager.SaveObjectToBinaryFile("DockLayoutConfigs", dockLayoutConfigs);
		}

		/// <summary>Loads the configurations of the dock layouts from config manager.</summary>
		private void loadLayoutConfigs()
		{
			Dictionary<string, byte[]> dockLayoutConfigs
				= (Dictionary<string, byte[]>)ConfigManager.LoadObjectFromBinaryFile
					("DockLayoutConfigs", typeof(Dictionary<string, byte[]>));

			if (dockLayoutConfigs != null)
			{
				foreach (DockLayout dockLayout in dockLayouts.Values)
				{
					if (dockLayoutConfigs.ContainsKey(dockLayout.UniqueName))
					{
						dockLayout.SetLayoutConfig(dockLayoutConfigs[dockLayout.UniqueName]);
					}
				}
			}

			fireLayoutChanged();
		}

		/// <summary>Gets the current layout menu item.</summary>
		static ToolStripMenuItem getCurrentLayoutMenuItem()
		{
			// menuItemCurrentLayout is never assigned, so this branch never returns. The menu is
			// looked up again on every call.
			if (RentaZo.ApplicationFramework.Legacy.DockLayoutManager.menuItemCurrentLayout != null) return RentaZo.ApplicationFramework.Legacy.DockLayoutManager.menuItemCurrentLayout;
			
			Form mainForm = MainForm.Instance;
			ToolStripMenuItem viewMenu = (ToolStripMenuItem)mainForm.MainMenuStrip.Items["m_View"];
			if (viewMenu == null)
			{
				throw new ApplicationException("m_View menu item could not be found.");
			}

			// If the View item or the entry exists but is not a ToolStripMenuItem, the cast throws
			// InvalidCastException before the null checks.
			ToolStripMenuItem currentLayoutMenuItem = (ToolStripMenuItem)viewMenu.DropDownItems[menuItemCurrentLayoutName];

			if (currentLayoutMenuItem == null)
			{
				throw new ApplicationException("m_Layouts menu item could not be found.");
			}

			return currentLayoutMenuItem;
		}

		/// <summary>Gets the layouts ribbon item.</summary>
		static BarSubItem getCurrentLayoutRibbonItem()
		{
			if (RentaZo.ApplicationFramework.Legacy.DockLayoutManager.ribbonItemCurrentLayout != null) return RentaZo.ApplicationFramework.Legacy.DockLayoutManager.ribbonItemCurrentLayout;

			BarSubItem res = null;
			foreach (BarItem item in AppModel.Instance.RibbonControl.Items)
			{
				// There is no break, so if several items share this name the last one wins.
				if (item.Name == ribbonItemCurrentLayoutName)
				{
					res = (BarSubItem)item;
				}
			}

			if (res == null)
			{
				throw new ApplicationException("bsiCurrentLayout menu item could not be found.");
			}

			// The cache is static, so every manager instance shares one ribbon item and its
			// handlers.
			ribbonItemCurrentLayout = res;

			return res;
		}

		/// <summary>Name of entry in layout menu.</summary>
		const string menuItemCurrentLayoutName = "m_Layouts";

		/// <summary>Name of entry in current layout ribbon item.</summary>
		const string ribbonItemCurrentLayoutName = "bsiCurrentLayout";

		/// <summary>Dictionary of the available dock layouts.</summary>
		protected Dictionary<string, DockLayout> dockLayouts = new Dictionary<string, DockLayout>();
		/// <summary>The currently active layout.</summary>
		protected DockLayout currentDockLayout = null;

		/// <summary>Docking manager.</summary>
		private DockingManager dockingManager;
		private CommandControl commandControl;

		/// <summary>Dockable pages are hosted in this container.</summary>
		private DocumentControl container;

		private static ToolStripMenuItem menuItemCurrentLayout;
		private static BarSubItem ribbonItemCurrentLayout;
	}
}
