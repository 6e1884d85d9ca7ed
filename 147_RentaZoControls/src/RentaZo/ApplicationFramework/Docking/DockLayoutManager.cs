using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using RentaZo.ApplicationFramework;
using WF = System.Windows.Forms;
using DevExpress.XtraBars;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.ApplicationFramework.Docking
{
	/// <summary>
	/// Owns the DockLayouts of one document control and switches between them. It keeps the ribbon
	/// list of layouts in step with the current workspace and persists layout configs through a
	/// static dictionary shared by every manager.
	/// </summary>
	public abstract class DockLayoutManager : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockLayoutManager"/> class.
		/// </summary>
		/// <param name="dockingManager">The docking manager.</param>
		/// <param name="container">The container.</param>
		public DockLayoutManager(DockingManager dockingManager, DocumentControl container, MainWindowCommandControl commandControl)
		{
			if (dockingManager == null)
				throw new ArgumentNullException("dockingManager");
			this.dockingManager = dockingManager;

			if (container == null)
				throw new ArgumentNullException("container");
			this.container = container;

			this.commandControl = commandControl;

			// Order matters. Layouts must exist before their stored configs can be matched by
			// UniqueName, and a current layout must be chosen before it is applied. If
			// initCurrentLayout picks none, the first added layout stays current.
			createLayouts();

			loadLayoutConfigs();

			initCurrentLayout();
			applyCurrentLayout();
        }

        protected DockLayout currentDockLayout;
        /// <summary>
        /// Static, so it is shared by all managers in the process and keyed by UniqueName. Each
        /// container type and layout name therefore maps to one stored config.
        /// </summary>
        protected static Dictionary<string, byte[]> layoutConfigs;

        private DockingManager dockingManager;
        private MainWindowCommandControl commandControl;
        private UserControl container;

        protected Dictionary<string, DockLayout> dockLayouts =
           new Dictionary<string, DockLayout>();

		/// <summary>
		/// This event is fired when the current dock layout changed.
		/// </summary>
		public event EventHandler LayoutChanged;

        protected abstract void beforeLayoutChange();
        protected abstract void afterLayoutChange();

        protected abstract void createLayouts();

		/// <summary>
		/// Initializes the current layout when the layout manager starts.
		/// </summary>
        protected virtual void initCurrentLayout()
		{

		}

		/// <summary>
		/// Saves the name of the current layout.
		/// </summary>
		protected virtual void saveCurrentLayoutName()
		{

		}

        private static ToolStripMenuItem menuItemCurrentLayout;
        private const string menuItemCurrentLayoutName = "m_Layouts";
        private static ToolStripMenuItem getCurrentLayoutMenuItem()
        {
            if (menuItemCurrentLayout != null)
                return menuItemCurrentLayout;

            // Looks up View > Layouts in the main form's menu and throws if either item is
            // missing.
            Form mainForm = ThreadParentFormHelper.CurrentThreadsParentForm.AsForm();
            ToolStripMenuItem parent = (ToolStripMenuItem)mainForm.MainMenuStrip.Items["m_View"];
            if (parent == null)
            {
                throw new ApplicationException("m_View menu item could not be found.");
            }
           
            ToolStripMenuItem mi = (ToolStripMenuItem)parent.DropDownItems[menuItemCurrentLayoutName];
            if (mi == null)
            {
                throw new ApplicationException("m_Layouts menu item could not be found.");
            }
            return mi;
        }

        /// <summary>
        /// Cached after the first successful lookup, so every manager shares one ribbon sub-item.
        /// </summary>
        private static BarSubItem ribbonItemCurrentLayout;
        private const string ribbonItemCurrentLayoutName = "r_CurrentLayout";
        private static BarSubItem getCurrentLayoutRibbonItem()
        {
            if (ribbonItemCurrentLayout != null)
                return ribbonItemCurrentLayout;

            BarSubItem parent = null;

            // Scans all ribbon items. If several carry this name, the last one found is used.
            foreach (BarItem bi in AppModel.Instance.RibbonControl.Items)
            {
                if (bi.Name == ribbonItemCurrentLayoutName)
                {
                    parent = (BarSubItem)bi;
                }
            }
            
            if (parent == null)
            {
                throw new ApplicationException("r_CurrentLayout menu item could not be found.");
            }

            ribbonItemCurrentLayout = parent;

            return parent;
        }

        public void UpdateLayoutMenuItems()
        {
            // Without a window command manager there is nothing to register commands with, so
            // neither command states nor the ribbon list are updated.
            if (CommandManager.Instance.CurrentWindowCommandManager == null)
                return;

            DockLayoutManager thisCopy = this;
            CommandBinding nextLayoutCommand = commandControl.CommandBindingTable[AppCommands.SwitchToNextLayout];
            if (nextLayoutCommand != null)
                nextLayoutCommand.IsEnabled = thisCopy.dockLayouts.Count > 1;

            CommandBinding resetCommand = commandControl.CommandBindingTable[AppCommands.ResetCurrentLayout];
            if (resetCommand != null)
                resetCommand.IsEnabled = thisCopy.dockLayouts.Count > 0;

            CommandBinding layoutsCommand = commandControl.CommandBindingTable[AppCommands.Layouts];
            if (layoutsCommand != null)
                layoutsCommand.IsEnabled = thisCopy.dockLayouts.Count > 0;

            //Update view/layouts ribbon to show the layouts of the current workspace.

            BarSubItem ribbonItemLayouts = getCurrentLayoutRibbonItem();

            //Clear previous layout list.
            List<BarItemLink> removableLinks = new List<BarItemLink>();
            // Only check items are removed, so other links in the sub-item stay. They are
            // collected first because the link collection cannot change while it is being
            // enumerated.
            foreach (BarItemLink link in ribbonItemLayouts.ItemLinks)
            {
                BarCheckItem bci = (link.Item as BarCheckItem);
                if (bci != null)
                {
                    removableLinks.Add(link);
                }
            }

            foreach (var removableLink in removableLinks)
            {
                ribbonItemLayouts.ItemLinks.Remove(removableLink);
            }

            //Insert new layouts.
            int layoutKey = 0;

            foreach (DockLayout layout in thisCopy.dockLayouts.Values)
            {
                BarCheckItem bci = new BarCheckItem();
                // A shared GroupIndex makes the check items mutually exclusive, so only the
                // current layout shows as checked.
                bci.GroupIndex = 1;
                if (layout == thisCopy.currentDockLayout)
                {
                    bci.Checked = true;
                }
                bci.Tag = layout.Name;

                BarItemLink newLink = ribbonItemLayouts.ItemLinks.Add(bci);
                // Starts a group at the first layout item, setting the list apart from the links
                // before it.
                if (layoutKey == 0)
                {
                    newLink.BeginGroup = true;
                }

                // The command id is the layout's UniqueName, so a shortcut stored for that id
                // finds it again. The binding is replaced on every update.
                this.commandControl.CommandBindingTable[layout.UniqueName] = new CommandBinding(layout.UniqueName,
                    delegate () { return this.setCurrentLayout(bci); }, false);

                CommandManager.Instance.CurrentWindowCommandManager.AddCommand(layout.UniqueName, bci);

                bci.Caption = layout.Text;

                var shortcut = CommandManager.Instance.CommandShortcutManager.CommandShortcutList.CommandItems.FirstOrDefault(cs => cs.CommandId == layout.UniqueName);
                if (shortcut != null)
                {
                    CommandManager.Instance.GetCommand(layout.UniqueName).UpdateShortcutKeyText(shortcut.ShortcutKey.ToString());
                }

                layoutKey++;
            }
        }

        private bool setCurrentLayout(BarCheckItem ribbonItemClicked)
        {
            DockLayoutManager thisCopy = this;
           
            string layoutName = (string)ribbonItemClicked.Tag;
            thisCopy.SetCurrentLayout(layoutName);

            // The sub-item takes the clicked item's icons so it shows the current layout. The
            // cached field is already set because the items were built through
            // getCurrentLayoutRibbonItem.
            ribbonItemCurrentLayout.Glyph = ribbonItemClicked.Glyph;
            ribbonItemCurrentLayout.LargeGlyph = ribbonItemClicked.LargeGlyph;

            return true;
        }

        private void mi_Click(object sender, EventArgs e)
        {
            DockLayoutManager thisCopy = this;
            ToolStripMenuItem sendingControl = (ToolStripMenuItem)sender;
            string layoutName = (string)sendingControl.Tag;
            thisCopy.SetCurrentLayout(layoutName);
        }

        public virtual void SetContentControls()
        {
            return;
        }

        public virtual void Dispose()
        {
            return;
        }

        /// <summary>
        /// Resets the current dock layout. The layout's contents are recreated and its
        /// layout is set to default. The user-defined layout is lost, so the layout returns
        /// to the default settings.
        /// </summary>
        public void ResetCurrentLayout()
        {
            if (currentDockLayout == null)
                return;
            
			currentDockLayout.Reset();
			fireLayoutChanged();
		}

		/// <summary>
		/// Sets the current layout.
		/// </summary>
		/// <param name="layoutName">Name of the dock layout.</param>
		public void SetCurrentLayout(string layoutName)
		{
			// An unknown name throws KeyNotFoundException. Selecting the layout that is already
			// current does nothing.
			DockLayout layout = dockLayouts[layoutName];
			if (currentDockLayout != layout)
			{
				beforeLayoutChange();
				setCurrentLayout(layout);
				afterLayoutChange();
			}
		}

		/// <summary>
		/// Sets the next layout of the dock layouts.
		/// </summary>
        public void SwitchToNextLayout()
        {
            if (currentDockLayout == null)
                return;

			// The cycle follows dictionary order: take the layout after the current one, or wrap
			// to the first when the current one is last. With A, B, C and B current, C is chosen;
			// with C current, A is chosen. With a single layout, that layout is reapplied. If the
			// current layout is not in the dictionary, nothing happens.
			bool found = false;
			bool first = true;
			DockLayout firstLayout = null;
			foreach(DockLayout layout in dockLayouts.Values)
			{
				if (first)
				{
					firstLayout = layout;
					first = false;
				}
				if (found)
				{
					beforeLayoutChange();
					setCurrentLayout(layout);
					afterLayoutChange();
					return;
				}
				if (currentDockLayout == layout)
					found = true;
			}
			if (found)
			{
				beforeLayoutChange();
				setCurrentLayout(firstLayout);
				afterLayoutChange();
				return;
			}
        }

        public void LoadCurrentLayoutControlState(string controlName)
        {
        }

        private void setCurrentLayout(DockLayout layout)
        {
            if (layout == null)
            {
                throw new ArgumentNullException("layout");
            }
            if (currentDockLayout != null)
            {
                // cleanup saves the outgoing layout's state and leaves the container's layout
                // suspended. set on the incoming layout resumes it, so the two must stay paired.
                currentDockLayout.OnBeforeApply();

                currentDockLayout.cleanup();
            }

            currentDockLayout = layout;
            currentDockLayout.set();

            saveCurrentLayoutName();

            currentDockLayout.OnAfterApply();

            UpdateLayoutMenuItems();
            fireLayoutChanged();
        }

		/// <summary>
		/// Applies the current dock layout. Call this function when you initialize your layout
		/// manager, after creating the possible dock layouts, and initializing the current one (in settings maybe).
		/// </summary>
		private void applyCurrentLayout()
		{
			if (currentDockLayout == null)
			{
				throw new InvalidOperationException("currentDockLayout is null calling applyCurrentLayout.");
			}
			// At construction no contents exist yet, so Apply saves and frees nothing and only
			// restores the config loaded from file, if any.
			currentDockLayout.Apply();
			saveCurrentLayoutName();
        }

		/// <summary>
		/// Adds a new dock layout to this instance. Call this method when you create a new layout manager
		/// for defining the possible dock layouts.
		/// </summary>
		/// <param name="dockLayout">The dock layout.</param>
		protected void addDockLayout(DockLayout dockLayout)
		{
			if (dockLayout == null)
				throw new ArgumentNullException("dockLayout");

			// The first layout added becomes current unless initCurrentLayout chooses another.
			if (currentDockLayout == null)
				currentDockLayout = dockLayout;

			// Names must be unique within a manager; a duplicate throws ArgumentException.
			dockLayouts.Add(dockLayout.Name, dockLayout);
		}

        /// <summary>
        /// Gets a container control of the real control.
        /// </summary>
        /// <value>The container.</value>
        protected UserControl Container
		{
			get { return container; }
		}

		/// <summary>
		/// Gets the docking manager.
		/// </summary>
		/// <value>The docking manager.</value>
		protected DockingManager DockingManager
		{
			get { return dockingManager; }
		}

		/// <summary>
		/// Fires the layout changed.
		/// </summary>
		protected void fireLayoutChanged()
		{
			if (LayoutChanged != null)
				LayoutChanged(this, EventArgs.Empty);
		}

        /// <summary>
        /// Copies the layout configs from the container objects to the <see cref="layoutConfigs"/>
        /// dictionary. The <see cref="layoutConfigs"/> object is filled with the layout config objects
        /// loaded from the config xml file, if it wasn't filled.
        /// </summary>
        public void CopyLayoutConfigsToDictionary()
        {
            if (layoutConfigs == null)
                loadLayoutConfigsFromFile();

            // Captures the visible layout's latest arrangement first. Layouts that were switched
            // away from saved theirs when they were left.
            currentDockLayout.SaveState();

            foreach (DockLayout layout in dockLayouts.Values)
            {
                byte[] layoutConfig = layout.GetLayoutConfig();
                // Layouts never created are skipped, so they keep whatever config was loaded from
                // the file.
                if (layout.IsCreated)
                    layoutConfigs[layout.UniqueName] = layoutConfig;
            }
        }

        private void loadLayoutConfigsFromFile()
        {
            // If loading yields null, an empty dictionary is used, so later lookups and saves
            // still work.
            if (layoutConfigs == null)
                layoutConfigs = (Dictionary<string, byte[]>)ConfigManager.LoadObjectFromBinaryFile(
                    "DockLayoutConfigs", typeof(Dictionary<string, byte[]>));

            if (layoutConfigs == null)
                layoutConfigs = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Writes the settings of the docking (providing resizable panels) to the config file as a rentaZo-specific format (normal cache folder).
        /// </summary>
        public void SaveLayoutConfigsToFile()
        {
            // Every constructor loads the configs, so this only throws if no manager has been
            // constructed.
            if (layoutConfigs == null)
                throw new ApplicationException("Tried to save layout configs, but it wasn't" +
                    " loaded yet");

            ConfigManager.SaveObjectToBinaryFile("DockLayoutConfigs", layoutConfigs);
        }

        /// <summary>
        /// Loads the layout configs.
        /// </summary>
        private void loadLayoutConfigs()
        {
            if (layoutConfigs == null)
                loadLayoutConfigsFromFile();

            // Did we load them?
            if (layoutConfigs != null)
            {
                foreach (DockLayout layout in dockLayouts.Values)
                {
                    if (layoutConfigs.ContainsKey(layout.UniqueName))
                        layout.SetLayoutConfig(layoutConfigs[layout.UniqueName]);
                }
            }
            fireLayoutChanged();
        }
    }
}
