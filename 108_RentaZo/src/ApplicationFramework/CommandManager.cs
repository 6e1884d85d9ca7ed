/*
 * Finds the main window's menu items, tool strip buttons, toolbar buttons, ribbon items, gallery
 * items and backstage buttons by reflection and derives a command id for each from its field name
 * or Tag. Each id maps to one shared Command, which an adapter ties to every control carrying that
 * id, and which dispatches through the window manager. The containers of those controls (top-level
 * menus, tool strips, toolbars, ribbon pages) are recorded with the ids they hold.
 * UpdateCommandUIStates then enables each command by whether some handler exists and shows a
 * container only when at least one of its commands is enabled. The constructor enforces a single
 * instance and must finish InitializeCommands before any AddCommand call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.CommonControls;
using RentaZo.Common.Activation;
using Keys = System.Windows.Forms.Keys;
using MainForm = RentaZo.Security.Client.MainFormForClientSessionManager;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
	/// Abstract base that subclasses supply default shortcuts and extra commands to; the
	/// constructor stores itself in a static field, so a second construction throws.
	/// </summary>
	public abstract class CommandManager
	{
		/// <summary>
		/// Callback run by UpdateCommandUIStates after all containers and commands have been
		/// refreshed, so a subclass can adjust UI that this class does not track.
		/// </summary>
		public delegate void OnUpdateCommandUI();
		
		private OnUpdateCommandUI updateCommandUI;
		/// <summary>
		/// Command id to Command. Stays null until InitializeCommands runs, which only happens when
		/// a main window is given; every AddCommand overload throws while it is null.
		/// </summary>
		CommandTable commandTable;
		/// <summary>
		/// Container (top-level menu item, ToolStrip, ToolBar or RibbonPage) to the ids of the
		/// commands it holds; UpdateCommandUIStates derives each container's visibility from this.
		/// </summary>
		CommandControlsCollection commandControlsCollection;
	
		Form mainWindow;

        private CommandShortcutManager commandShortcutManager;

		private WindowManager windowManager;

		protected internal abstract CommandShortcutList createDefaultShortcutList();
		
		/// <summary>
		/// Single live instance, set in the constructor and read by Instance and GetCommand.
		/// </summary>
		static CommandManager commandManager;
		
		/// <summary>
		/// Climbs Parent links and returns the outermost MenuItem ancestor, or null when the item's
		/// own parent is not a MenuItem, that is, when the item is itself top-level.
		/// </summary>
		private MenuItem GetTopLevelParent(MenuItem item)
		{
			MenuItem top = null;
			
			while (item.Parent is MenuItem) // don't collect the top-level menuitem
			{
				top = item.Parent as MenuItem;
				item = (MenuItem)item.Parent;
			}
			return top;
		}

        /// <summary>
        /// Same climb over OwnerItem: for an item two levels below the strip it returns the strip's
        /// own menu item; for an item directly on the strip it returns null.
        /// </summary>
        private ToolStripMenuItem GetTopLevelParent(ToolStripMenuItem item)
		{
			ToolStripMenuItem top = null;

			while (item.OwnerItem is ToolStripMenuItem) // don't collect the top-level menuitem
			{
				top = item = (ToolStripMenuItem)item.OwnerItem;
			}
			return top;
		}
		
		/// <summary>
		/// Builds the command table from the main window's fields. The else-if order picks the
		/// first matching control type; the prefix checks then decide the id, e.g. field
		/// m_FileOpen_ gives FileOpen and tsbSave_ gives Save. Fields whose value matches no branch
		/// are ignored.
		/// </summary>
		private void InitializeCommands()
		{
			commandTable = new CommandTable();
			
            // Only the concrete window type is asked, so private fields declared in its base
            // classes are not visited here.
            FieldInfo[] fields = mainWindow.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

            foreach (FieldInfo field in fields)
			{
                Object fieldValue = field.GetValue(mainWindow);
                String fieldName = field.Name;

				// Names of two characters or fewer would leave no id once the prefix is removed.
				if (fieldName.Length <= 2)
					continue;
								
				if (fieldValue is ToolStripMenuItem)
				{
					if (fieldName.StartsWith("m_"))
					{
						string commandId = fieldName.Remove(0, 2);
						commandId = commandId.TrimEnd(new char[] { '_' });
						AddCommand(commandId, (ToolStripMenuItem) fieldValue);
					}
				}
                else if (fieldValue is ToolStripButton)
				{
					if (fieldName.StartsWith("tsb"))
					{
						string commandId = fieldName.Remove(0, 3);
						commandId = commandId.TrimEnd(new char[] { '_' });
                        AddCommand(commandId, (ToolStripButton) fieldValue);
                        ToolStripButton btn = (fieldValue as ToolStripButton);
						// A button with no tooltip gets its command id as tooltip text, e.g. Save.
						if (btn.ToolTipText == String.Empty)
						{
							btn.ToolTipText = commandId;
						}
					}
				}
                else if (fieldValue is ToolStripDropDownButton)
				{
					if (fieldName.StartsWith("tsb"))
					{
						string commandId = fieldName.Remove(0, 3);
						commandId = commandId.TrimEnd(new char[] { '_' });
						AddCommand(commandId, (ToolStripDropDownButton)fieldValue);
						ToolStripDropDownButton btn = (fieldValue as ToolStripDropDownButton);
						if (btn.ToolTipText == String.Empty)
						{
							btn.ToolTipText = commandId;
						}
					}
				}
				else if (fieldValue is ToolStripSplitButtonEx)
				{
					if (fieldName.StartsWith("tsb"))
					{
						string commandId = fieldName.Remove(0, 3);
						commandId = commandId.TrimEnd(new char[] { '_' });
						AddCommand(commandId, (ToolStripSplitButtonEx)fieldValue);
						ToolStripSplitButtonEx btn = (fieldValue as ToolStripSplitButtonEx);
						if (btn.ToolTipText == String.Empty)
						{
							btn.ToolTipText = commandId;
						}
					}
				}
				else if (fieldValue is MenuItem)
				{
					MenuItem menuItem = (MenuItem)fieldValue;
					// Text "-" marks a legacy separator, which gets no command. Unlike the tool
					// strip branches, the first two characters are dropped without a prefix check
					// and trailing underscores are kept.
					if (menuItem.Text != "-")
					{
						string commandId = fieldName.Remove(0, 2);
						AddCommand(commandId, menuItem);
					}
				}
                else if (fieldValue is ToolBarButton)
				{
					string commandId = fieldName.Remove(0, 2);
                    AddCommand(commandId, (ToolBarButton) fieldValue);
				}
				else if (fieldValue is BarItem)
				{
					String commandId = String.Empty;
					BarItem barItem = (BarItem)fieldValue;
					// A non-null Tag wins over the field name; without one, only r_ fields (any
					// case) qualify, e.g. R_Paste__ gives Paste.
					if (barItem.Tag != null)
						commandId = barItem.Tag.ToString();
					else
					{
						// This name replacement is not needed anymore, but keep it as safety measure.
						if (!fieldName.StartsWith("r_", StringComparison.OrdinalIgnoreCase))
							continue;
						commandId = fieldName.Remove(0, 2);
						commandId = commandId.TrimEnd(new char[] { '_' });
					}
					AddCommand(commandId, barItem);
				}
				else if (fieldValue is GalleryControl)
				{
					GalleryControl g = fieldValue as GalleryControl;
					// Gallery items take their id only from a non-empty Tag; items without a Tag
					// are left unconnected.
					foreach (GalleryItemGroup group in g.Gallery.Groups)
					{
						foreach (GalleryItem item in group.Items)
						{
							if (item.Tag != null)
							{
								String commandId = item.Tag.ToString();
								if (!String.IsNullOrEmpty(commandId))
									AddCommand(commandId, item);
							}
						}
					}
				}
				else if (fieldValue is BackstageViewButtonItem && fieldName.StartsWith("rm_"))
				{
					String commandId = fieldName.Remove(0, 3);
					commandId = commandId.TrimEnd(new char[] { '_' });
					AddCommand(commandId, (BackstageViewButtonItem)fieldValue);
				}
			}
			// Hook for subclasses to register commands that have no control in the main window; it
			// runs after all field-based commands exist.
			addNonMenuCommands();
		}

        /// <summary>
        /// Default is null; subclasses return shortcuts that must stay reserved even though no menu
        /// item carries them.
        /// </summary>
        protected internal virtual ReservedShortcutList createNonMenuReservedShortcuts()
        {
            return null;
        }
		
		protected virtual void addNonMenuCommands()
		{
		}
		
		/// <summary>
		/// Recurses to the base type first and stops below UserControl, Control and
		/// DocumentControl, so fields of intermediate ancestors, including their private fields
		/// that GetFields on the derived type alone would miss, are registered before those of the
		/// derived type. Since an existing id keeps its first Command, ancestor controls define it.
		/// </summary>
		private void addCommandsInHierarchy(Control c, Type type)
		{
			Type superType = type.BaseType;
			if (superType != typeof(UserControl) && superType != typeof(Control) && superType != typeof(DocumentControl))
			{
				addCommandsInHierarchy(c, superType);
			}
			FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            foreach (FieldInfo field in fields)
            {
                Object fieldValue = field.GetValue(c);
                String fieldName = field.Name;
                // Menu and toolbar fields here lose their first two characters without a prefix
                // check or underscore trimming, unlike InitializeCommands.
                if (fieldValue is ToolStripMenuItem)
                {
                    string commandId = fieldName.Remove(0, 2);
                    AddCommand(commandId, (ToolStripMenuItem)fieldValue);
                }
                else if (fieldValue is MenuItem && (fieldValue as MenuItem).Text != "-")
                {
                    string commandId = fieldName.Remove(0, 2);
                    AddCommand(commandId, (MenuItem)fieldValue);
                }
                else if (fieldValue is ToolBarButton)
                {
                    string commandId = fieldName.Remove(0, 2);
                    AddCommand(commandId, (ToolBarButton)fieldValue);
                }
                else if (fieldValue is BarButtonGroup)
                {
                    // Ids for grouped ribbon buttons come from each linked item's Name, not from
                    // the group's field name, and still need the r_ prefix.
                    BarButtonGroup group = fieldValue as BarButtonGroup;
                    foreach (BarItemLink itemLink in group.ItemLinks)
                    {
                        BarItem barItem = itemLink.Item;
						if (barItem.Name.StartsWith("r_", StringComparison.OrdinalIgnoreCase))
						{
							string commandId = barItem.Name.Remove(0, 2);
							commandId = commandId.TrimEnd(new char[] { '_' });
							AddCommand(commandId, barItem);
						}
                    }
                }
                else if (fieldValue is BarItem)
                {
                    if (fieldName.StartsWith("r_", StringComparison.OrdinalIgnoreCase))
                    {
						string commandId = fieldName.Remove(0, 2);
						commandId = commandId.TrimEnd(new char[] { '_' });
                        AddCommand(commandId, (BarItem)fieldValue);
                    }
                }
                else if (fieldValue is GalleryControl)
                {
                    GalleryControl g = fieldValue as GalleryControl;
                    foreach (GalleryItemGroup group in g.Gallery.Groups)
                    {
                        foreach (GalleryItem item in group.Items)
                        {
                            if (item.Tag == null)
                                continue;
                            String commandId = item.Tag.ToString();
                            if (!String.IsNullOrEmpty(commandId))
                                AddCommand(commandId, item);
                        }
                    }
                }
                else if (fieldValue is BackstageViewButtonItem && fieldName.StartsWith("rm_"))
                {
                    String commandId = fieldName.Remove(0, 3);
                    commandId = commandId.TrimEnd(new char[] { '_' });
                    AddCommand(commandId, (BackstageViewButtonItem)fieldValue);
                }
            }
		}
		
		/// <summary>
		/// Registers the command-bearing controls of a user control, walking its type hierarchy.
		/// </summary>
		public void AddCommands(Control c)
		{
			addCommandsInHierarchy(c, c.GetType());
		}
		
		/// <summary>
		/// Shares one Command per id. When the id already exists, for example created first by a
		/// toolbar button with empty texts, its missing category and name are filled from this menu
		/// item, so menus supply the display texts shortcut lists show.
		/// </summary>
		public void AddCommand(string commandID, ToolStripMenuItem menuItem)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");
			
			ToolStripMenuItem top = GetTopLevelParent(menuItem);
			// Category is the cleaned top-level menu text, e.g. "&Edit" becomes Edit; items with
			// no MenuItem ancestor get a resource string as category instead.
			string topLevelText = top == null ? RentaZoResourceManager.Instance.GetString("ShortCutKey.NoTopLevelMenuItemCommandCategory") : cleanMenuText(top.Text);
			
			string leafMenuItemText = cleanMenuText(menuItem.Text);
			
			Command command = new Command(commandID, windowManager.DispatchCommand, topLevelText, leafMenuItemText);
			if (!commandTable.Contains(commandID))
			{
				ToolStripMenuItemCommandAdapter.Connect(menuItem, command);
				commandTable[commandID] = command;
				}
			else
			{
				Command toFill = commandTable[commandID];
				if (String.IsNullOrEmpty(toFill.DisplayCategory))
					toFill.DisplayCategory = topLevelText;
				if (String.IsNullOrEmpty(toFill.DisplayName))
					toFill.DisplayName = leafMenuItemText;
					
				ToolStripMenuItemCommandAdapter.Connect(menuItem, toFill);
			}
			
            // Only the top-level menu is tracked, so it is hidden when none of the commands
            // beneath it are enabled; items directly on the strip are not tracked at all.
            if (top != null)
            {
                if (!commandControlsCollection.Contains(top))
                    commandControlsCollection[top] = new StringCollection();
                commandControlsCollection[top].Add(commandID);
            }
			
			// A shortcut already assigned in the designer is reserved under this id so the
			// shortcut manager can account for it.
			if (menuItem.ShortcutKeys != Keys.None)
				commandShortcutManager.addReservedShortcut(new ReservedShortcut(command.ID, menuItem.ShortcutKeys, command.DisplayCategory, command.DisplayName));
		}
		
		public void AddCommand(string commandID, ToolStripButton button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");
			
			// Tool strip buttons create commands with empty texts; a later menu item with the same
			// id can fill them in.
			if (!commandTable.Contains(commandID))
			{
				Command command = new Command(commandID, windowManager.DispatchCommand, string.Empty, string.Empty);
				ToolStripButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolStripButtonCommandAdapter.Connect(button, commandTable[commandID]);
			}
			// Keyed by the owning ToolStrip, so the whole strip is hidden when none of its
			// buttons' commands are enabled.
			if (!commandControlsCollection.Contains(button.Owner))
				commandControlsCollection[button.Owner] = new StringCollection();
			commandControlsCollection[button.Owner].Add(commandID);
		}

		public void AddCommand(string commandID, ToolStripDropDownButton button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (!commandTable.Contains(commandID))
			{
				Command command = new Command(commandID, windowManager.DispatchCommand, string.Empty, string.Empty);
				ToolStripDropDownButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolStripDropDownButtonCommandAdapter.Connect(button, commandTable[commandID]);
			}
			if (!commandControlsCollection.Contains(button.Owner))
				commandControlsCollection[button.Owner] = new StringCollection();
			commandControlsCollection[button.Owner].Add(commandID);
		}
		public void AddCommand(string commandID, ToolStripSplitButtonEx button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (!commandTable.Contains(commandID))
			{
				Command command = new Command(commandID, windowManager.DispatchCommand, string.Empty, string.Empty);
				ToolStripSplitButtonExCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolStripSplitButtonExCommandAdapter.Connect(button, commandTable[commandID]);
			}
			if (!commandControlsCollection.Contains(button.Owner))
				commandControlsCollection[button.Owner] = new StringCollection();
			commandControlsCollection[button.Owner].Add(commandID);
		}

		/// <summary>
		/// Legacy menu version. The display name includes the direct parent's text when that parent
		/// is itself nested in a menu, e.g. "File" &gt; "Recent" &gt; "&amp;List" gives display
		/// name Recent/List under category File.
		/// </summary>
		public void AddCommand(string commandID, MenuItem menuItem)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			MenuItem top = GetTopLevelParent(menuItem);
            MenuItem firstMenuItem;
			string topLevelText = top == null ? RentaZoResourceManager.Instance.GetString("ShortCutKey.NoTopLevelMenuItemCommandCategory") : cleanMenuText(top.Text);
			String firstMenuItemText = null;
			if (menuItem.Parent != null)
			{
                firstMenuItem = menuItem.Parent as MenuItem;
                if (firstMenuItem != null && firstMenuItem.Parent != null && firstMenuItem.Parent is MenuItem)
                    firstMenuItemText = firstMenuItem.Text + "/";
			}
			Command command = new Command(commandID, new Command.Action(windowManager.DispatchCommand), topLevelText, cleanMenuText(firstMenuItemText == null ? menuItem.Text : firstMenuItemText + menuItem.Text));
			if (!commandTable.Contains(commandID))
			{
				MenuItemCommandAdapter.Connect(menuItem, command);
				commandTable[commandID] = command;
			}
			else
			{
				MenuItemCommandAdapter.Connect(menuItem, commandTable[commandID]);
			}
            if (top != null)
            {
                if (!commandControlsCollection.Contains(top))
                    commandControlsCollection[top] = new StringCollection();
                commandControlsCollection[top].Add(commandID);
            }

			// Shortcut enum values are cast straight to Keys for the reserved shortcut entry.
			if (menuItem.Shortcut != Shortcut.None)
				commandShortcutManager.addReservedShortcut(new ReservedShortcut(command.ID, (Keys)menuItem.Shortcut, command.DisplayCategory, command.DisplayName));
		}
		
		public void AddCommand(string commandID, ToolBarButton button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandID, windowManager.DispatchCommand, string.Empty, string.Empty);
            if (!commandTable.Contains(commandID))
			{
				ToolBarButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolBarButtonCommandAdapter.Connect(button, commandTable[commandID]);
			}

			// Keyed by the toolbar the button belongs to, so the toolbar's visibility follows its
			// commands.
			if (!commandControlsCollection.Contains(button.Parent))
				commandControlsCollection[button.Parent] = new StringCollection();
			commandControlsCollection[button.Parent].Add(commandID);
		}
		
		/// <summary>
		/// Adds a command with no control behind it; an existing id is left unchanged, so display
		/// texts are not overwritten.
		/// </summary>
		public void AddCommand(string commandID, String displayCategory, String displayName)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");
			
			if (commandTable.Contains(commandID))
				return;
			
			Command command = new Command(commandID, windowManager.DispatchCommand, displayCategory, displayName);
			commandTable[commandID] = command;
		}
		
		/// <summary>
		/// Ribbon items are tracked per RibbonPage of each group that shows them. An item found in
		/// no ribbon group is not registered at all, so its id does not enter the command table
		/// through this call.
		/// </summary>
		public void AddCommand(string commandID, BarItem button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");
			
			Command command = new Command(commandID, windowManager.DispatchCommand, String.Empty, String.Empty);
			
			List<RibbonPageGroup> rpg = getParentRibbonPageGroup(button);
			if (!rpg.Any())
				return;
			
			foreach (RibbonPageGroup g in rpg)
			{
				if (!commandControlsCollection.Contains(g.Page))
					commandControlsCollection[g.Page] = new StringCollection();
				commandControlsCollection[g.Page].Add(commandID);
			}
			
			if (!commandTable.Contains(commandID))
			{
				RibbonBarItemCommandAdapter.Connect(button, command, rpg);
				commandTable[commandID] = command;
			}
			else
			{
				RibbonBarItemCommandAdapter.Connect(button, commandTable[commandID], rpg);
			}
		}
		
		/// <summary>
		/// Scans every page and group of the ribbon that owns the item's bar manager, looking one
		/// level into sub-menus, drop-down popup menus and button groups. Each group is added at
		/// most once, because the scan of a group's links stops at the first match.
		/// </summary>
		private List<RibbonPageGroup> getParentRibbonPageGroup(BarItem button)
		{
			List<RibbonPageGroup> rpgList = new List<RibbonPageGroup>();
			RibbonControl ribbonControl = button.Manager.Form as RibbonControl;
			
			// Every button has to be unique
			foreach (RibbonPage page in ribbonControl.TotalPageCategory.Pages)
			{
				foreach (RibbonPageGroup group in page.Groups)
				{
					foreach (BarItemLink itemLink in group.ItemLinks)
					{
						// A direct match ends this group's scan; the checks below cover items
						// nested one level inside a link.
						if (itemLink.Item == button)
						{
							rpgList.Add(group);
							break;
						}
						
						Boolean found = false;
						if (itemLink.Item is BarSubItem)
						{
						    BarSubItem bsbi = itemLink.Item as BarSubItem;
							foreach (BarItemLink subLink in bsbi.ItemLinks)
							{
								if (subLink.Item == button)
								{
									rpgList.Add(group);
									found = true;
									break;
								}
							}
						}
						
						if (itemLink.Item is BarButtonItem)
						{
							PopupMenu g = (itemLink.Item as BarButtonItem).DropDownControl as PopupMenu;
							if (g != null)
							{
								foreach (BarItemLink subLink in g.ItemLinks)
								{
									if (subLink.Item == button)
									{
										rpgList.Add(group);
										found = true;
										break;
									}
								}
							}
						}
						
						if (itemLink.Item is BarButtonGroup)
						{
							BarButtonGroup bbg = itemLink.Item as BarButtonGroup;
							foreach (BarItemLink subLink in bbg.ItemLinks)
							{
								if (subLink.Item == button)
								{
									rpgList.Add(group);
									found = true;
									break;
								}
							}
						}
						
						// Nested matches set found so the group is not added a second time by
						// later links.
						if (found)
							break;
					}
				}
			}
			
			return rpgList;
		}
		
		/// <summary>
		/// Backstage buttons and gallery items are connected but not tracked in
		/// commandControlsCollection, so UpdateCommandUIStates never changes their visibility.
		/// </summary>
		public void AddCommand(string commandID, BackstageViewButtonItem button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandID, windowManager.DispatchCommand, string.Empty, string.Empty);
			if (!commandTable.Contains(commandID))
			{
				RibbonBackstageViewButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				RibbonBackstageViewButtonCommandAdapter.Connect(button, commandTable[commandID]);
			}
		}
		
		public void AddCommand(string commandID, GalleryItem button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");
			
			Command command = new Command(commandID, windowManager.DispatchCommand, string.Empty, string.Empty);
			if (!commandTable.Contains(commandID))
			{
				RibbonGalleryItemCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				RibbonGalleryItemCommandAdapter.Connect(button, commandTable[commandID]);
			}
		}

		/// <summary>
		/// Order matters: the controls map and shortcut manager must exist before
		/// InitializeCommands, because AddCommand writes to both; the shortcut manager is finalized
		/// only after all commands are created, and the UI is refreshed last. With a null main
		/// window the command table is never created.
		/// </summary>
		protected CommandManager(Form mainWindow, WindowManager windowManager, OnUpdateCommandUI updateCommandUI)
		{
            if (commandManager != null)
				throw new InvalidOperationException("CommandManager already created.");
			
			commandManager = this;
			
			commandManager.mainWindow = mainWindow;
			commandManager.windowManager = windowManager;
			commandManager.updateCommandUI = updateCommandUI;
			this.commandControlsCollection = new CommandControlsCollection();
			
			// The window manager's UpdateCommandUIStates event triggers a full refresh through
			// this class.
			this.windowManager.UpdateCommandUIStates += new EventHandler(windowManager_UpdateCommandUIStates);

            if (mainWindow != null)
            {
                commandShortcutManager = new CommandShortcutManager();

                InitializeCommands();

                commandShortcutManager.initAfterCommandsCreated();

                UpdateCommandUIStates();
            }
		}
		
		/// <summary>
		/// A command is enabled when the window manager, the active command control, or any open
		/// document's control (through its always-handler check) handles it. A container is visible
		/// when at least one of its commands is enabled; some containers are then forced hidden or
		/// shown by the rules below. Layout is suspended around the pass so the many visibility
		/// changes lay out once.
		/// </summary>
		public void UpdateCommandUIStates()
		{
			CommandControl activeCommandControl = WindowManager.Instance.ActiveCommandControl;

			Form mainForm = MainForm.Instance;
            mainForm.SuspendLayout();
			foreach (Object control in commandControlsCollection.Keys)
			{
				StringCollection commandList = commandControlsCollection[control];
				// A container without a command list is hidden outright.
				if (commandList == null)
				{
					if (control is MenuItem)
						((MenuItem)control).Visible = false;
					if (control is ToolBar)
						((ToolBar)control).Visible = false;
					if (control is ToolStripItem)
						((ToolStripItem)control).Visible = false;
					if (control is ToolStrip)
						((ToolStrip)control).Visible = false;
				}
				else
				{
					bool controlVisible = false;
					
					foreach (String commandName in commandList)
					{
						Command command = commandTable[commandName];

						bool enabled = false;
						// handler for commands in WindowManager
						if (windowManager.HasCommandHandler(commandName))
						{
							enabled = true;
						}
						else if (windowManager.ActiveCommandControl != null && windowManager.ActiveCommandControl.HasCommandHandler(commandName))
						{
							enabled = true;
						}
                        else
                        {
                            foreach (Document document in windowManager.Documents)
                            {
                                if (document.DocumentControl != null && document.DocumentControl.HasAlwaysCommandHandler(commandName))
                                {
                                    enabled = true;
                                    break;
                                }
                            }
                        }

						if (enabled)
						{
							commandTable[commandName].IsEnabled = true;
							controlVisible = true;
						} else
						{
							commandTable[commandName].IsEnabled = false;
						}
					}
					
					if (control is MenuItem)
						((MenuItem)control).Visible = controlVisible;
					if (control is ToolBar)
						((ToolBar)control).Visible = controlVisible;
					if (control is ToolStripMenuItem)
					{
						// The active command control can force a menu hidden by its Name whatever
						// its commands' states.
						if (activeCommandControl != null && activeCommandControl.IsMenuForceHidden(((ToolStripItem)control).Name))
						{
							((ToolStripItem) control).Visible = false;
						} else
						{
		                	((ToolStripItem) control).Visible = controlVisible;
						}
					} else
					{
		                if (control is ToolStripItem)
		                	((ToolStripItem) control).Visible = controlVisible;
					}
					if (control is ToolStrip)
					{
						if (activeCommandControl != null && activeCommandControl.IsToolStripForceHidden(((ToolStrip)control).Name))
						{
							((ToolStrip)control).Visible = false;
						} else
						{
							((ToolStrip)control).Visible = controlVisible;
	                	}
					}
					// Ribbon page rules run in order and later ones override earlier ones: a fixed
					// set of page names is hidden or shown only when it is the project document's
					// selected page, pages named by the active document are hidden, rpMyRibbon
					// shows only while selected, and the page the active document has selected is
					// finally shown and selected.
					if (control is RibbonPage)
					{
						RibbonPage rp = control as RibbonPage;
						rp.Visible = controlVisible;
						if (rp.Name == "rpRentaZo")
							rp.Visible = false;
						if(rp.Name == "rpWorkflow")
							rp.Visible = false;
						// these should only be on at dockable tab window mode
						if ((rp.Name == "rpLiveDocs") || (rp.Name == "rpTM") || (rp.Name == "rpTB") || (rp.Name == "rpMuses"))
						{
							rp.Visible = false;
							if (this.WindowManager.ProjectDocument != null)
							{
								if(rp.Name == this.WindowManager.ProjectDocument.DocumentControl.SelectedRibbonPageName)
									rp.Visible = true;
							}
						}
                        if (WindowManager.ActiveDocument != null && WindowManager.ActiveDocument.DocumentControl.ForceHiddenRibbonPageName.Contains(rp.Name))
		                {
                            rp.Visible = false;
                        }
                        if (rp.Name == "rpMyRibbon" && rp.Ribbon.SelectedPage.Name != "rpMyRibbon")
                        {
                            rp.Visible = false;
                        }
                        // rpWorkflow is also tested against the strongest activated edition, whose
                        // type must be numerically above 3; the result can only hide the page
                        // further.
                        Edition documentAssemblerEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.DocumentAssembler));
                        Boolean isDocumentAssemblerActive = documentAssemblerEdition != null && ((int)documentAssemblerEdition.EditionType > 3);
                        if (rp.Name == "rpWorkflow" && !isDocumentAssemblerActive)
		                {
                            rp.Visible = false;
                        }
                        if (this.WindowManager.ActiveDocument != null)
                        {
                            RibbonControl rc = AppModel.Instance.RibbonControl;
                            String rpName = this.WindowManager.ActiveDocument.DocumentControl.SelectedRibbonPageName;
                            if (rp.Name.Equals(rpName))
                            {
                                rp.Visible = true;
                                rc.SelectedPage = rp;
                            }
                        }
					}
					if (control is RibbonPageGroup)
					{
						((RibbonPageGroup)control).Visible = controlVisible;
					}
				}
			}
            mainForm.ResumeLayout();
            mainForm.PerformLayout();

			// Runs after the main form's layout resumes, so callbacks see final visibility.
			if (updateCommandUI != null)
				updateCommandUI();
			
			if (WindowManager.ActiveCommandControl != null)
			{
				WindowManager.ActiveCommandControl.UpdateCommandUI();
			}

			// The three layout commands each compare the same setting to a different value, so at
			// most one is checked.
			commandTable["ActiveRowAnywhere"].IsChecked =
				MQLayoutSettings.Instance.ActiveRowBehavior == ActiveRowBehaviors.Anywhere;
			commandTable["ActiveRowMiddleLeftRight"].IsChecked =
				MQLayoutSettings.Instance.ActiveRowBehavior == ActiveRowBehaviors.MiddleLeftRight;
			commandTable["ActiveRowHorizontal"].IsChecked =
				MQLayoutSettings.Instance.ActiveRowBehavior == ActiveRowBehaviors.MiddleHorizontal;
		}
		
		/// <summary>
		/// Hides separators in the drop-downs of items owned by a MenuStripEx strip so no menu
		/// shows a leading, doubled or trailing separator. A separator is shown only when some
		/// visible item precedes it since the last shown separator, and the last shown separator is
		/// hidden again if nothing visible follows it.
		/// </summary>
		public void PurgeMenuSplitters()
		{
			Dictionary<ToolStripMenuItem, List<ToolStripItem>> hierarchy = new Dictionary<ToolStripMenuItem, List<ToolStripItem>>();
			
			FieldInfo[] fields = mainWindow.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			
			for (int i = 0; i < fields.Length; i++)
			{
                Object fieldValue = fields[i].GetValue(mainWindow);
                String fieldName = fields[i].Name;
				if (fieldName.Length <= 2)
					continue;
				
				// Owner is matched by type name, so only items placed directly on such a strip are
				// scanned, and only their direct drop-down items.
				if (fieldValue is ToolStripMenuItem && (fieldValue as ToolStripMenuItem).Owner.GetType().Name == "MenuStripEx")
				{
                    ToolStripMenuItem menuItem = fieldValue as ToolStripMenuItem;
					if (!hierarchy.ContainsKey(menuItem))
						hierarchy.Add(menuItem, new List<ToolStripItem>());
					
					foreach (ToolStripItem item in menuItem.DropDownItems)
						hierarchy[menuItem].Add(item);
				}
			}
			
			foreach (ToolStripMenuItem key in hierarchy.Keys)
			{
				bool willShow = false;
				ToolStripSeparator separator = null;
				
				foreach (ToolStripItem item in hierarchy[key])
				{
					if (item is ToolStripSeparator)
					{
						if (willShow)
						{
							item.Visible = true;
							willShow = false;
							separator = (ToolStripSeparator)item;
						}
						else
						{
							item.Visible = false;
                        }
					}
					else if (item.Name.Length < 3)
					{
						willShow = true;
					}
					else
					{
						// The name's first two characters are dropped and trailing underscores
						// trimmed, e.g. m_Copy_ gives Copy; it counts as visible only when that
						// command exists and is not hidden.
						string name = item.Name.Substring(2).TrimEnd(new char[] { '_' });
                        if (commandTable.Contains(name) && !commandTable[name].IsHidden)
							willShow = true;
					}
				}
				
				// Example: [Copy, separator, Paste(hidden)] shows the separator when it is
				// reached, then hides it because nothing visible followed.
				if (!willShow && separator != null)
					separator.Visible = false;
			}
		}

		/// <summary>
		/// Retrieve command by its name(unique id)
		/// </summary>
		/// <param name="key">Unique id of command. (command.id)</param>
		/// <returns></returns>
		public Command GetCommand(string key)
		{
			// Reads the static instance, so it returns null before construction, before the table
			// exists, or for an unknown id.
			if (commandManager == null)
				return null;

			if (commandManager.commandTable == null)
				return null;

			if (!commandManager.commandTable.Contains(key))
				return null;

			return commandManager.commandTable[key];
		}
		
		/// <summary>
		/// Adds a disabled menu item under the top-level menu whose Tag equals menuItemTag and
		/// wires it to commandId, in the legacy main menu and in the main menu strip, whichever the
		/// main form has. A missing parent menu throws, naming senderModule.
		/// </summary>
		public ToolStripMenuItem AddMenuItemAndCommand(string menuText, string menuItemTag, bool appendLimiter, string senderModule, string commandId)
		{
			Form mainForm = MainForm.Instance;
			if (mainForm.Menu != null)
			{
				MenuItem parentMenu = null;
				foreach (MenuItem item in mainForm.Menu.MenuItems)
				{
					if ((string)item.Tag == menuItemTag)
					{
						parentMenu = item;
						break;
					}
				}
				if (parentMenu == null)
					throw new ApplicationException(string.Format("The {0} menu was not found ({1})", menuItemTag, senderModule));
				
				if (appendLimiter)
					parentMenu.MenuItems.Add("-");
				MenuItem m = new MenuItem(menuText);
				m.Enabled = false;
				parentMenu.MenuItems.Add(m);

				AddCommand(commandId, m);
			}
			if (mainForm.MainMenuStrip != null)
			{
				ToolStripMenuItem parentMenu = null;
				foreach (ToolStripItem item in mainForm.MainMenuStrip.Items)
				{
					if ((string)item.Tag == menuItemTag)
					{
						parentMenu = item as ToolStripMenuItem;
						break;
					}
				}
				if (parentMenu == null)
					throw new ApplicationException(string.Format("The {0} menu was not found ({1})", menuItemTag, senderModule));
				
				// Re-adding an id already tagged under the parent skips creation and returns null,
				// so repeated calls do not duplicate the item.
				bool commandExists = false;
				foreach (ToolStripItem item in parentMenu.DropDownItems)
				{
					if ((string)item.Tag == commandId)
					{
						commandExists = true;
						break;
					}
				}

				if (!commandExists)
				{
					if (appendLimiter)
						parentMenu.DropDownItems.Add(new ToolStripSeparator());
					ToolStripMenuItem m = new ToolStripMenuItem(menuText);
					m.Enabled = false;
					// The Tag holds the id so the duplicate check above finds it on the next call.
					m.Tag= commandId;
					parentMenu.DropDownItems.Add(m);

					AddCommand(commandId, m);

					return m;
				}
			}
			// Also reached when only the legacy menu exists, since that path does not return its
			// new item.
			return null;
		}
		
		public WindowManager WindowManager
		{
			get { return windowManager; }
		}
		
		public static CommandManager Instance
		{
			get { return commandManager; }
		}

        public CommandShortcutManager CommandShortcutManager
        {
			// Each read refreshes the shortcut manager's resources before returning it.
			get { this.commandShortcutManager.RefreshResource();  return this.commandShortcutManager; }
		}
		
		void windowManager_UpdateCommandUIStates(object sender, EventArgs e)
		{
			UpdateCommandUIStates();
		}
		
		/// <summary>
		/// Drops everything from the first tab, where menu texts keep their shortcut, and removes
		/// &amp; access-key markers, e.g. "&amp;Open\tCtrl+O" gives Open.
		/// </summary>
		private string cleanMenuText(string menuText)
		{
			int tabIndex = menuText.IndexOf('\t');
			if (tabIndex != -1)
				menuText = menuText.Substring(0, tabIndex);
			menuText = menuText.Replace("&", string.Empty);
			return menuText;
		}
	}
}
