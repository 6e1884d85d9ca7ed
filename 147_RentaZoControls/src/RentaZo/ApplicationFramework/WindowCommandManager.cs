/*
 * Binds command ids to the menu items, tool strip buttons, legacy toolbar buttons, DevExpress
 * ribbon, backstage and gallery items, and WPF text blocks of one form, and keeps their enabled,
 * hidden and visible states in step with which commands currently have handlers. Commands are
 * found by reflection over control fields, whose name prefixes or Tag values give the command id,
 * and each binding goes through an adapter's Connect with a Command whose callback is
 * DispatchCommand. Two pieces of shared state drive everything: the table of commands by id, and a
 * map from container (top menu, tool strip, toolbar, ribbon page, or the form) to the ids it
 * hosts. The Add methods must run before UpdateCommandUIStates, which walks that map to enable
 * commands and show or hide their containers; PurgeMenuSplitters then tidies separators based on
 * the resulting hidden flags.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Reflection;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

using Bridarix.Utils;

using RentaZo.Common.ResFx;

using RentaZo.Controls._AppFx_.Command;
using RentaZo.Controls._AppFx_.Command.CommandAdapters;
using RentaZo.Controls.CommonControls;
using RentaZo.Controls.WPF.Dashboard;
using RentaZo.Controls._Client_;

namespace RentaZo.ApplicationFramework
{
	public class WindowCommandManager
	{
		/// <summary>
		/// Local commands by id; lookups through isCommandExisting and getExistingCommand consult
		/// this first and then the global CommandManager.
		/// </summary>
		CommandTable commandTable;
		/// <summary>
		/// Maps each container object to the ids of commands placed in it; ids are appended without
		/// a duplicate check, so one id can appear several times under one container.
		/// </summary>
		CommandControlsCollection commandControlsCollection;

		/// <summary>
		/// The form this manager serves: source of reflected fields, second dispatcher after the
		/// app-level one, layout host, source of active children, and fallback container key when
		/// no ribbon page is given.
		/// </summary>
		ICommandHandlerForm commandForm;

		public WindowCommandManager(ICommandHandlerForm commandForm)
		{
			this.commandTable = new CommandTable();
			this.commandControlsCollection = new CommandControlsCollection();

			this.commandForm = commandForm;
		}

		/// <summary>
		/// Returns only locally registered commands; a global command known to CommandManager
		/// yields null here, unlike getExistingCommand.
		/// </summary>
		public Command GetCommand(string key)
		{
			if (!commandTable.Contains(key))
				return null;

			return commandTable[key];
		}

		public bool DispatchCommand(string commandId, object param = null)
		{
			return DispatchCommand(commandId, param, false);
		}

		/// <summary>
		/// The app-level dispatcher gets the first chance; when it handles the id, the form's
		/// dispatcher is never called. The out state is not used, and false means neither handler
		/// took the command. Every Command created in this class calls back into this method.
		/// </summary>
		public bool DispatchCommand(string commandId, object param, bool forced)
		{
			bool state;

			if (AppModel.Instance.AppLevelCommandHandler.CommandDispatcher.DispatchCommand(commandId, param, forced, out state))
				return true;

			if (commandForm.CommandDispatcher.DispatchCommand(commandId, param, forced, out state))
				return true;

			return false;
		}

		/// <summary>
		/// The container and command-state pass runs on the form's thread through SyncInvoke, and
		/// it completes before either handler's UpdateCommandUI is called.
		/// </summary>
		public void UpdateCommandUIStates()
		{
			commandForm.SyncInvoke(() => updateCommandFormUIStates());
			AppModel.Instance.AppLevelCommandHandler.UpdateCommandUI();
			commandForm.UpdateCommandUI();
		}

		private void updateCommandFormUIStates()
		{
			// Layout is suspended around the loop so the many Visible changes are laid out once by
			// the PerformLayout at the end.
			commandForm.SuspendLayout();
			foreach (object control in commandControlsCollection.Keys)
			{
				StringCollection commands = commandControlsCollection[control];

				// A container with no id list is hidden outright; only the control types tested
				// here are affected.
				if (commands == null)
				{
					MenuItem item = control as MenuItem;
					if (item != null)
						item.Visible = false;
					ToolBar toolBar = control as ToolBar;
					if (toolBar != null)
						toolBar.Visible = false;
					ToolStripItem tsi = control as ToolStripItem;
					if (tsi != null)
						tsi.Visible = false;
					ToolStrip ts = control as ToolStrip;
					if (ts != null)
						ts.Visible = false;
				}
				else
				{
					// A container stays visible if at least one of its commands has a handler in
					// either dispatcher. Example: a tool strip hosting A and B where only B is
					// handled ends with A disabled, B enabled and the strip visible.
					bool isUsed = false;
					foreach (string commandId in commands)
					{
						bool isSupported =
							AppModel.Instance.AppLevelCommandHandler.CommandDispatcher.HasCommandHandler(commandId)
							|| commandForm.CommandDispatcher.HasCommandHandler(commandId);
						if (isSupported)
						{
							safeSetEnabled(commandId, true);
							isUsed = true;
							// Commands marked hidden out of context are shown only while
							// supported; an unsupported command gets IsHidden equal to that mark,
							// so an ordinary unsupported command stays visible but disabled.
							if (CommandUIHelper.IsCommandHiddenOutOfContext(commandId))
								safeSetHidden(commandId, false);
						}
						else
						{
							safeSetEnabled(commandId, false);
							safeSetHidden(commandId, CommandUIHelper.IsCommandHiddenOutOfContext(commandId));
						}
					}
					setVisibility(control, isUsed);
				}
			}
			commandForm.ResumeLayout();
			commandForm.PerformLayout();
		}

		/// <summary>
		/// Picks the selected page name from the first active child that reports a non-empty one,
		/// matches it against ribbon pages registered as containers, and shows and selects that
		/// page; nothing changes when no registered page matches.
		/// </summary>
		public void UpdateSelectedRibbonPage()
		{
			RibbonPage ribbonPage = null;
			string selectedPageName = string.Empty;
			foreach (CommandControl c in commandForm.GetActiveChildren())
			{
				// getSelectedRibbonPageName searches children before the handler itself, so the
				// most deeply nested active child's choice wins.
				selectedPageName = getSelectedRibbonPageName(c);
				if (!string.IsNullOrEmpty(selectedPageName))
					break;
			}
			foreach (RibbonPage page in commandControlsCollection.Keys.OfType<RibbonPage>())
			{
				if (page.Name.Equals(selectedPageName))
				{
					ribbonPage = page;
					break;
				}
			}
			if (ribbonPage != null)
			{
				ribbonPage.Visible = true;
				ribbonPage.Ribbon.SelectedPage = ribbonPage;
			}
		}


		/// <summary>
		/// Hides menu separators that would appear at the top of a drop-down, after another
		/// separator, or at the bottom, judging each item by its command's hidden flag rather than
		/// by the item's own Visible.
		/// </summary>
		public void PurgeMenuSplitters()
		{
			Dictionary<ToolStripMenuItem, List<ToolStripItem>> toplevelMenusAndItems = new Dictionary<ToolStripMenuItem, List<ToolStripItem>>();
			FieldInfo[] fields = commandForm.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			for (int i = 0; i < fields.Length; i++)
			{
				object o = fields[i].GetValue(commandForm);
				string name = fields[i].Name;

				// Fields named with two characters or fewer are ignored, the same rule
				// AddCommandsFromParentForm applies.
				if (name.Length <= 2)
					continue;

				ToolStripMenuItem tsmi = o as ToolStripMenuItem;
				// Only top-level items are collected, identified by an owning strip whose runtime
				// type name is MenuStripEx; their drop-down items are then processed in display
				// order.
				if (tsmi != null && tsmi.Owner.GetType().Name == "MenuStripEx")
				{
					if (!toplevelMenusAndItems.ContainsKey(tsmi))
						toplevelMenusAndItems.Add(tsmi, new List<ToolStripItem>());

					foreach (ToolStripItem item in tsmi.DropDownItems)
						toplevelMenusAndItems[tsmi].Add(item);
				}
			}

			foreach (ToolStripMenuItem tsmi in toplevelMenusAndItems.Keys)
			{
				// True once an item counted as shown has appeared since the last separator; a
				// separator is shown only while this is true.
				bool prevWasForSure = false;
				ToolStripSeparator lastVisibleSeparator = null;
				foreach (ToolStripItem item in toplevelMenusAndItems[tsmi])
				{
					if (item is ToolStripSeparator)
					{
						if (prevWasForSure)
						{
							item.Visible = true;
							prevWasForSure = false;
							lastVisibleSeparator = (ToolStripSeparator)item;
						}
						else
							item.Visible = false;
					}
					else
					{
						// Items with names under three characters always count as shown; otherwise
						// the id is the name after its two-character prefix with trailing
						// underscores cut, e.g. m_Save_ gives Save, and the item counts only if
						// that id is in the local table and not hidden.
						if (item.Name.Length < 3)
							prevWasForSure = true;
						else
						{
							string commandId = item.Name.Substring(2).TrimEnd('_');
							if (commandTable.Contains(commandId) && !commandTable[commandId].IsHidden)
								prevWasForSure = true;
						}
					}
				}

				// Trace for [Sep1, A shown, Sep2, B hidden, Sep3]: Sep1 is hidden, Sep2 shown and
				// remembered, Sep3 hidden, and since nothing shown followed Sep2 it is hidden
				// here, leaving only A.
				if (!prevWasForSure && lastVisibleSeparator != null)
					lastVisibleSeparator.Visible = false;
			}
		}

		/// <summary>
		/// Releases and drops local commands only; global commands are untouched and the container
		/// map keeps its ids.
		/// </summary>
		public void CleanUp()
		{
			foreach (Command command in commandTable.Values)
			{
				command.Release();
			}
			commandTable.Clear();
		}

		/// <summary>
		/// Scans the form's instance fields and binds each recognised control type by naming rule;
		/// each branch ends with continue, so the first matching type decides and later tests are
		/// skipped.
		/// </summary>
		public void AddCommandsFromParentForm()
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			object parentForm = commandForm;

			foreach (FieldInfo fieldInfo in GetFields(parentForm))
			{
				object o = fieldInfo.GetValue(parentForm);

				// Fields not yet assigned a control are skipped before the name is read.
				if (o == null)
					continue;

				string fieldName = fieldInfo.Name;
				if (fieldName.Length <= 2)
					continue;


				ToolStripMenuItem tsmi = o as ToolStripMenuItem;
				if (tsmi != null)
				{
					// Tool strip menu items need the m_ prefix; trailing underscores are trimmed
					// so m_Print and m_Print_ both map to Print, and the second field connects to
					// the command created for the first.
					if (!fieldName.StartsWith("m_"))
						continue;

					string commandId = fieldName.Remove(0, 2).TrimEnd('_');

					AddCommand(commandId, tsmi);
					continue;
				}

				ToolStripButton toolStripButton = o as ToolStripButton;
				if (toolStripButton != null)
				{
					// Tool strip buttons use the tsb prefix, and an empty tooltip is filled with
					// the command id so the button has some hover text.
					if (!fieldName.StartsWith("tsb"))
						continue;

					string commandId = fieldName.Remove(0, 3).TrimEnd('_');

					AddCommand(commandId, toolStripButton);
					if (toolStripButton.ToolTipText == string.Empty)
						toolStripButton.ToolTipText = commandId;
					continue;
				}

				ToolStripDropDownButton toolStripDropButton = o as ToolStripDropDownButton;
				if (toolStripDropButton != null)
				{
					if (!fieldName.StartsWith("tsb"))
						continue;

					string commandId = fieldName.Remove(0, 3).TrimEnd('_');

					AddCommand(commandId, toolStripDropButton);
					if (toolStripDropButton.ToolTipText == string.Empty)
						toolStripDropButton.ToolTipText = commandId;
					continue;
				}

				ToolStripSplitButtonEx toolStripSplitButton = o as ToolStripSplitButtonEx;
				if (toolStripSplitButton != null)
				{
					if (!fieldName.StartsWith("tsb"))
						continue;

					string commandId = fieldName.Remove(0, 3).TrimEnd('_');

					AddCommand(commandId, toolStripSplitButton);
					if (toolStripSplitButton.ToolTipText == string.Empty)
						toolStripSplitButton.ToolTipText = commandId;
					continue;
				}

				MenuItem menuItem = o as MenuItem;
				if (menuItem != null)
				{
					// Legacy menu items have no prefix check and no underscore trimming: the first
					// two characters of any field name are dropped, and separators with text "-"
					// are not bound.
					if (menuItem.Text != "-")
					{
						string commandId = fieldName.Remove(0, 2);

						AddCommand(commandId, menuItem);
					}
					continue;
				}

				ToolBarButton toolBarButton = o as ToolBarButton;
				if (toolBarButton != null)
				{
					string commandId = fieldName.Remove(0, 2);

					AddCommand(commandId, toolBarButton);

					continue;
				}

				BarItem barItem = o as BarItem;
				if (barItem != null)
				{
					// Every ribbon bar item gets its Name copied to AccessibleDescription, even
					// when no command id is found for it.
					barItem.AccessibleDescription = barItem.Name;
					string commandId = GetCommandId(barItem);
					if (string.IsNullOrEmpty(commandId))
						continue;

					AddCommand(commandId, barItem);
					continue;
				}

				BackstageViewButtonItem backStageButton = o as BackstageViewButtonItem;
				if (backStageButton != null)
				{
					// Backstage buttons need the rm_ prefix; other backstage button fields are
					// ignored.
					if (!fieldName.StartsWith("rm_"))
						continue;

					string commandID = fieldName.Remove(0, 3).TrimEnd('_');

					AddCommand(commandID, backStageButton);
					continue;
				}


				GalleryControl gallery = o as GalleryControl;
				if (gallery != null)
				{
					foreach (GalleryItemGroup group in gallery.Gallery.Groups)
					{
						foreach (GalleryItem item in group.Items)
						{
							// Gallery items are bound by their Tag text alone; items with no Tag
							// or an empty one are left unbound.
							if (item.Tag != null)
							{
								string commandId = item.Tag.ToString();
								if (!string.IsNullOrEmpty(commandId))
								{
									AddCommand(commandId, item);
								}
							}
						}
					}
					continue;
				}

				// Tested by name, and bound in its own method: the interface's signature names WPF types, which a runtime
				// without WPF (Mono) cannot load; only the WPF hosts implement it.
				if (o.GetType().GetInterface(nameof(IGiveWpfUiElementsForCommandBinding)) != null)
				{
					addWpfCommands(o);

					continue;
				}
			}
		}

		/// <summary>
		/// A Tag takes precedence over the name. Example: Tag null and Name R_Export_ give Export,
		/// since the r_ test ignores case; with neither, the empty string tells callers to skip the
		/// item.
		/// </summary>
		public static string GetCommandId(BarItem button)
		{
			string commandId = string.Empty;
			if (button.Tag != null)
				commandId = button.Tag.ToString();
			else if (button.Name.StartsWith("r_", StringComparison.OrdinalIgnoreCase))
			{
				commandId = button.Name.Remove(0, 2);
				commandId = commandId.TrimEnd('_');
			}

			return commandId;
		}

		/// <summary>
		/// Scans the control's fields from its base types down to its own type, using the naming
		/// rules in addCommandsInHierarchy.
		/// </summary>
		public void AddCommands(Control c)
		{
			addCommandsInHierarchy(c, c.GetType());
		}

		/// <summary>
		/// Registers an id that has no UI element so it can still be dispatched; a no-op when the
		/// id exists locally or globally.
		/// </summary>
		public void AddNonMenuCommand(string commandId)
		{
			if (!isCommandExisting(commandId))
			{
				Command cmd = new Command(commandId, DispatchCommand, string.Empty, string.Empty);
				commandTable[commandId] = cmd;
			}
		}

		/// <summary>
		/// The id is recorded under parentPageToAdd, or under the form when that page is null,
		/// before connecting, and even when the command already exists; the adapter receives an
		/// empty name when there is no original page.
		/// </summary>
		public void AddCommand(string commandId, BarItem button,
							   RibbonPage parentPageToAdd, RibbonPage originalRibbonPage)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandId, DispatchCommand, string.Empty, string.Empty);

			AddCommandToControlCollection(commandId, parentPageToAdd);

			string origName = (originalRibbonPage != null) ? originalRibbonPage.Name : "";

			if (!(isCommandExisting(commandId)))
			{
				RibbonBarItemCommandAdapter.Connect(button, command, parentPageToAdd, origName);
				commandTable[commandId] = command;
			}
			else
			{
				RibbonBarItemCommandAdapter.Connect(button, getExistingCommand(commandId), parentPageToAdd, origName);
			}
		}

		public void AddCommandToControlCollection(string commandId, RibbonPage parentPage)
		{
			if (parentPage == null)
			{
				addCommandToControlCollection(commandId, this.commandForm);
				return;
			}

			addCommandToControlCollection(commandId, parentPage);
		}

		/// <summary>
		/// The id list for a container is created on first use.
		/// </summary>
		private void addCommandToControlCollection(string commandId, object parentControl)
		{
			if (!this.commandControlsCollection.Contains(parentControl))
				this.commandControlsCollection[parentControl] = new StringCollection();
			this.commandControlsCollection[parentControl].Add(commandId);
		}

		/// <summary>
		/// Locates every ribbon page group that shows the button and records the id under each
		/// group's page; a button found in no group gets no command and no binding at all.
		/// </summary>
		public void AddCommand(string commandID, BarItem button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
			List<RibbonPageGroup> pgs = GetParentRibbonPageGroup(button);

			if (!pgs.Any())
				return;

			foreach (RibbonPageGroup pg in pgs)
			{
				AddCommandToControlCollection(commandID, pg.Page);
			}
			if (!(isCommandExisting(commandID)))
			{
				RibbonBarItemCommandAdapter.Connect(button, command, pgs);
				commandTable[commandID] = command;
			}
			else
			{
				RibbonBarItemCommandAdapter.Connect(button, getExistingCommand(commandID), pgs);
			}
		}

		/// <summary>
		/// Backstage and gallery bindings add no container entry, so these items never affect the
		/// visibility of any ribbon page.
		/// </summary>
		public void AddCommand(string commandID, BackstageViewButtonItem button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
			if (!(isCommandExisting(commandID)))
			{
				RibbonBackstageViewButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				RibbonBackstageViewButtonCommandAdapter.Connect(button, getExistingCommand(commandID));
			}
		}

		public void AddCommand(string commandID, GalleryItem button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
			if (!(isCommandExisting(commandID)))
			{
				RibbonGalleryItemCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				RibbonGalleryItemCommandAdapter.Connect(button, getExistingCommand(commandID));
			}
		}

		/// <summary>
		/// Display texts come from cleaned menu text. Example: parent &amp;File and item &amp;Save
		/// with tab Ctrl+S give category File and name Save; a top-level item takes its category
		/// from a resource string. An existing command has its states reset and only empty display
		/// fields filled.
		/// </summary>
		public void AddCommand(string commandID, ToolStripMenuItem menuItem, HeavyResourceTypes? resourceType = null)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			ToolStripMenuItem parent = getTopLevelParent(menuItem);

			string category = parent == null
			   ? RentaZo.Common.RentaZoResourceManager.Instance.GetString("ShortCutKey.NoTopLevelMenuItemCommandCategory")
			   : cleanMenuText(parent.Text);
			string name = cleanMenuText(menuItem.Text);

			Command command = new Command(commandID, DispatchCommand, category, name);

			if (!isCommandExisting(commandID))
			{
				ToolStripMenuItemCommandAdapter.Connect(menuItem, command, resourceType);
				commandTable[commandID] = command;
			}
			else
			{
				Command existingCommand = getExistingCommand(commandID);
				existingCommand.ResetStates();
				if (string.IsNullOrEmpty(existingCommand.DisplayCategory))
					existingCommand.DisplayCategory = category;
				if (string.IsNullOrEmpty(existingCommand.DisplayName))
					existingCommand.DisplayName = name;

				ToolStripMenuItemCommandAdapter.Connect(menuItem, existingCommand, resourceType);
			}

			// The top-level menu item becomes the container, so it is hidden when none of its
			// commands are handled.
			if (parent != null)
			{
				if (!commandControlsCollection.Contains(parent))
					commandControlsCollection[parent] = new StringCollection();

				commandControlsCollection[parent].Add(commandID);
			}
		}

		/// <summary>
		/// The button's owning tool strip becomes the container for the id, whether or not the
		/// command was new.
		/// </summary>
		public void AddCommand(string commandID, ToolStripButton button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (!isCommandExisting(commandID))
			{
				Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
				ToolStripButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolStripButtonCommandAdapter.Connect(button, getExistingCommand(commandID));
			}

			if (!commandControlsCollection.Contains(button.Owner))
				commandControlsCollection[button.Owner] = new StringCollection();

			commandControlsCollection[button.Owner].Add(commandID);
		}

		public void AddCommand(string commandID, ToolStripDropDownButton button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (!isCommandExisting(commandID))
			{
				Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
				ToolStripDropDownButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolStripDropDownButtonCommandAdapter.Connect(button, getExistingCommand(commandID));
			}

			if (!commandControlsCollection.Contains(button.Owner))
				commandControlsCollection[button.Owner] = new StringCollection();

			commandControlsCollection[button.Owner].Add(commandID);
		}

		public void AddCommand(string commandID, ToolStripSplitButtonEx button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (!isCommandExisting(commandID))
			{
				Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
				ToolStripSplitButtonExCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolStripSplitButtonExCommandAdapter.Connect(button, getExistingCommand(commandID));
			}

			if (!commandControlsCollection.Contains(button.Owner))
				commandControlsCollection[button.Owner] = new StringCollection();

			commandControlsCollection[button.Owner].Add(commandID);
		}

		/// <summary>
		/// The display name gains the parent's text and a slash only when the item sits three or
		/// more levels deep: for File then Export then PDF the name is Export/PDF with category
		/// File, while File then Save gives just Save. An existing command is connected unchanged,
		/// without the state reset the tool strip overload performs.
		/// </summary>
		public void AddCommand(string commandID, MenuItem menuItem)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			MenuItem parent = getTopLevelParent(menuItem);


			string parentName = null;
			if (menuItem.Parent != null)
			{
				MenuItem parentMI = menuItem.Parent as MenuItem;
				if (parentMI != null && parentMI.Parent != null && parentMI.Parent is MenuItem)
				{
					parentName = parentMI.Text + "/";
				}
			}

			Command command = new Command(commandID, DispatchCommand,
				parent == null
					? RentaZo.Common.RentaZoResourceManager.Instance.GetString("ShortCutKey.NoTopLevelMenuItemCommandCategory")
					: cleanMenuText(parent.Text),
					cleanMenuText(parentName == null ? menuItem.Text : parentName + menuItem.Text));

			if (!isCommandExisting(commandID))
			{
				MenuItemCommandAdapter.Connect(menuItem, command);
				commandTable[commandID] = command;
			}
			else
			{
				MenuItemCommandAdapter.Connect(menuItem, getExistingCommand(commandID));
			}

			if (parent != null)
			{
				if (!commandControlsCollection.Contains(parent))
					commandControlsCollection[parent] = new StringCollection();
				commandControlsCollection[parent].Add(commandID);
			}
		}

		/// <summary>
		/// No container is recorded, so this item never drives container visibility.
		/// </summary>
		public void AddCommand(string commandID, ReleaseableMenuItem menuItem)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (!isCommandExisting(commandID))
			{
				Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
				ReleasableMenuItemCommandAdapter.Connect(menuItem, command);
				commandTable[commandID] = command;
			}
			else
			{
				ReleasableMenuItemCommandAdapter.Connect(menuItem, getExistingCommand(commandID));
			}
		}

		/// <summary>
		/// The legacy toolbar owning the button becomes its container.
		/// </summary>
		public void AddCommand(string commandID, ToolBarButton button)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			Command command = new Command(commandID, DispatchCommand, string.Empty, string.Empty);
			if (!isCommandExisting(commandID))
			{
				ToolBarButtonCommandAdapter.Connect(button, command);
				commandTable[commandID] = command;
			}
			else
			{
				ToolBarButtonCommandAdapter.Connect(button, getExistingCommand(commandID));
			}

			if (!commandControlsCollection.Contains(button.Parent))
				commandControlsCollection[button.Parent] = new StringCollection();

			commandControlsCollection[button.Parent].Add(commandID);
		}

		/// <summary>
		/// Registers a command with explicit display texts and no UI; unlike most overloads it
		/// checks only the local table, so an id known globally still gets a local command.
		/// </summary>
		public void AddCommand(string commandID, string displayCategory, string displayName)
		{
			if (commandTable == null)
				throw new InvalidOperationException("AddCommand can be called only after InitializeCommands()");

			if (commandTable.Contains(commandID))
				return;

			Command command = new Command(commandID, DispatchCommand, displayCategory, displayName);

			commandTable[commandID] = command;
		}

		/// <summary>
		/// Adds a menu entry under the top menu whose Tag equals menuItemTag, in the legacy Menu
		/// and in the MainMenuStrip when each exists, throwing if either lacks that menu. Only the
		/// strip path skips ids already present, detected by a child whose Tag equals commandId;
		/// the return value is the new strip item, or null when it already existed or there is no
		/// strip.
		/// </summary>
		public ToolStripMenuItem AddMenuItemAndCommand(string menuText, string menuItemTag, bool appendLimiter, string senderModule, string commandId)
		{
			Form self = RentaZo.Controls.ThreadParentFormHelper.CurrentThreadsParentForm.AsForm();

			if (self.Menu != null)
			{
				MenuItem itemsMenu = null;
				foreach (MenuItem menu in self.Menu.MenuItems)
				{
					if ((string)menu.Tag == menuItemTag)
					{
						itemsMenu = menu;
						break;
					}
				}
				if (itemsMenu == null)
					throw new ApplicationException(string.Format("The {0} menu was not found ({1})", menuItemTag, senderModule));

				if (appendLimiter)
					itemsMenu.MenuItems.Add("-");

				MenuItem menuItem = new MenuItem(menuText);
				menuItem.Enabled = false; // will have it when the user logs in
				itemsMenu.MenuItems.Add(menuItem);

				AddCommand(commandId, menuItem);
			}

			if (self.MainMenuStrip != null)
			{
				ToolStripMenuItem itemsMenu = null;
				foreach (ToolStripItem menu in self.MainMenuStrip.Items)
				{
					if ((string)menu.Tag == menuItemTag)
					{
						itemsMenu = menu as ToolStripMenuItem;
						break;
					}
				}
				if (itemsMenu == null)
					throw new ApplicationException(string.Format("The {0} menu was not found ({1})", menuItemTag, senderModule));

				bool isAlreadyAdded = false;
				foreach (ToolStripItem child in itemsMenu.DropDownItems)
				{
					if ((string)child.Tag == commandId)
					{
						isAlreadyAdded = true; break;
					}
				}
				if (!isAlreadyAdded)
				{
					if (appendLimiter)
						itemsMenu.DropDownItems.Add(new ToolStripSeparator());

					ToolStripMenuItem menuItem = new ToolStripMenuItem(menuText);
					menuItem.Enabled = false; // will have it when the user logs in
					menuItem.Tag = commandId;
					itemsMenu.DropDownItems.Add(menuItem);

					AddCommand(commandId, menuItem);
					return menuItem;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns public and non-public instance fields of the object's runtime type.
		/// </summary>
		private FieldInfo[] GetFields(object o)
		{
			return o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		/// <summary>
		/// The cast is reached only after the caller has found the interface by name on the
		/// object's type.
		/// </summary>
		private void addWpfCommands(object o) => AddCommandsRecursive(((IGiveWpfUiElementsForCommandBinding)o).CollectBindables());

		/// <summary>
		/// Text blocks with a non-empty Tag are bound by that id; nested providers are searched
		/// recursively, and other elements are skipped. The command is stored first and then
		/// fetched, so new and existing ids connect the same way, and no container entry is
		/// recorded.
		/// </summary>
		private void AddCommandsRecursive(IEnumerable<System.Windows.UIElement> uIElements)
		{
			foreach (System.Windows.UIElement elem in uIElements)
			{
				var tb = elem as System.Windows.Controls.TextBlock;
				if (tb != null)
				{
					string commandId = tb.Tag?.ToString();
					if (string.IsNullOrEmpty(commandId))
						continue;

					if (!isCommandExisting(commandId))
						this.commandTable[commandId] = new Command(commandId, DispatchCommand, string.Empty, string.Empty);
					WpfTextBlockCommandAdapter.Connect(tb, getExistingCommand(commandId));
					continue;
				}
				var giver = elem as IGiveWpfUiElementsForCommandBinding;
				if (giver != null)
				{
					AddCommandsRecursive(giver.CollectBindables());
					continue;
				}
			}
		}

		/// <summary>
		/// The active children are captured once; for tool strip menu items and tool strips, any
		/// child reporting the name as force-hidden overrides shouldBeVisible. Ribbon pages are
		/// changed on the ribbon's thread through SyncInvoke.
		/// </summary>
		private void setVisibility(object control, bool shouldBeVisible)
		{
			var cc = commandForm.GetActiveChildren().ToArray();

			MenuItem item = control as MenuItem;
			if (item != null)
				item.Visible = shouldBeVisible;
			ToolBar toolBar = control as ToolBar;
			if (toolBar != null)
				toolBar.Visible = shouldBeVisible;
			ToolStripItem tsi = control as ToolStripItem;
			if (tsi != null)
			{
				if (tsi is ToolStripMenuItem)
				{
					bool isForceHidden = false;

					foreach (CommandControl c in cc)
						isForceHidden |= c.IsMenuForceHidden(tsi.Name);

					if (isForceHidden)
						tsi.Visible = false;
					else
						tsi.Visible = shouldBeVisible;
				}
				else
					tsi.Visible = shouldBeVisible;
			}
			ToolStrip ts = control as ToolStrip;
			if (ts != null)
			{
				bool isForceHidden = false;

				foreach (CommandControl c in cc)
					isForceHidden |= c.IsToolStripForceHidden(ts.Name);

				if (isForceHidden)
					ts.Visible = false;
				else
					ts.Visible = shouldBeVisible;
			}
			RibbonPage ribbonPage = control as RibbonPage;
			if (ribbonPage != null)
			{
				InvokeHelper.SyncInvoke(ribbonPage.Ribbon, () => setRibbonPageVisibility(ribbonPage, shouldBeVisible));
			}
			RibbonPageGroup rpg = control as RibbonPageGroup;
			if (rpg != null)
			{
				rpg.Visible = shouldBeVisible;
			}
		}

		/// <summary>
		/// Depth-first: a child's non-empty page name is returned before the handler's own.
		/// </summary>
		private string getSelectedRibbonPageName(CommandControl handler)
		{
			foreach (CommandControl child in handler.GetActiveChildren())
			{
				string pageName = getSelectedRibbonPageName(child);
				if (!string.IsNullOrEmpty(pageName))
					return pageName;
			}
			return handler.SelectedRibbonPageName;
		}

		/// <summary>
		/// Each rule below can overwrite the previous one, so order matters; the final loop wins
		/// over every earlier hide. Example: rpWorkflow hidden by the edition rule is still shown
		/// and selected when an active child names it as its selected page.
		/// </summary>
		private void setRibbonPageVisibility(RibbonPage ribbonPage, bool shouldBeVisible)
		{
			var cc = commandForm.GetActiveChildren().ToArray();

			ribbonPage.Visible = shouldBeVisible;

			if (ribbonPage.Name == "rpRentaZo" || ribbonPage.Name == "rpHidden")
			{
				ribbonPage.Visible = false; // Workaround for no RibbonPagry group and control on the tab page
			}
			// These named pages stay hidden unless some active child has one of them as its
			// selected page.
			if (ribbonPage.Name == "rpLiveDocs" || ribbonPage.Name == "rpTM" || ribbonPage.Name == "rpTB" || ribbonPage.Name == "rpMuses")
			{
				ribbonPage.Visible = false;

				foreach (CommandControl form in cc)
				{
					if (ribbonPage.Name == form.SelectedRibbonPageName)
					{
						ribbonPage.Visible = true;
					}
				}
			}

			// Any active child listing this page as force-hidden hides it, before the later rules
			// are applied.
			foreach (CommandControl child in commandForm.GetActiveChildren())
			{
				if (child.ForceHiddenRibbonPageName.Contains(ribbonPage.Name))
					ribbonPage.Visible = false;
			}

			// If given window does not have any commands, hide ribbon page by default.
			if (!cc.Any() && ribbonPage.Name != "rpProject" && ribbonPage.Name != "rpWorkflow")
			{
				ribbonPage.Visible = false;
			}

			//hide pages depending on the active tab
			if (ribbonPage.Name == "rpMyRibbon" && ribbonPage.Ribbon.SelectedPage != null && ribbonPage.Ribbon.SelectedPage.Name != "rpMyRibbon" && ribbonPage.Ribbon.SelectedPage.Name != "rpReview")
			{
				ribbonPage.Visible = false;
			}

			//hide workflow page depending on the licensed edition
			var edition = RentaZo.Common.Activation.ActivationHandler.GetStrongestEdition(new RentaZo.Activator.Common.Product(RentaZo.Activator.Common.Product.ProductTypes.RentaZo));
			// The flag is true only when an edition is found and its type compares greater than
			// Enterprise in the enum's order.
			bool isEnterpriseEdition = edition != null && edition.EditionType > RentaZo.Activator.Common.Edition.EditionTypes.Enterprise;
			if (ribbonPage.Name == "rpWorkflow" && !isEnterpriseEdition)
			{
				ribbonPage.Visible = false;
			}

			// Showing and selecting the page an active child asks for comes last so no earlier
			// rule can hide it.
			foreach (CommandControl form in cc)
			{
				string selectedName = form.SelectedRibbonPageName;
				if (ribbonPage.Name.Equals(selectedName))
				{
					ribbonPage.Visible = true;
					ribbonPage.Ribbon.SelectedPage = ribbonPage;
				}
			}
		}

		/// <summary>
		/// Removes accelerator marks and any shortcut text after the first tab. Example: &amp;Open
		/// with tab Ctrl+O becomes Open.
		/// </summary>
		private string cleanMenuText(string menuText)
		{
			// A new menu item's text: empty on .NET, null on Mono.
			menuText = menuText ?? string.Empty;
			int tabPos = menuText.IndexOf('\t');
			if (tabPos != -1)
				menuText = menuText.Substring(0, tabPos);
			menuText = menuText.Replace("&", string.Empty);
			return menuText;
		}

		/// <summary>
		/// Climbs the Parent chain and returns the outermost MenuItem ancestor; returns null when
		/// the item is itself top-level.
		/// </summary>
		private MenuItem getTopLevelParent(MenuItem item)
		{
			MenuItem parentMenuItem = null;
			while (item.Parent is MenuItem)
			{
				parentMenuItem = (MenuItem)item.Parent;
				item = parentMenuItem;
			}

			return parentMenuItem;
		}

		/// <summary>
		/// Same climb through OwnerItem; null when the item has no menu item above it.
		/// </summary>
		private ToolStripMenuItem getTopLevelParent(ToolStripMenuItem item)
		{
			ToolStripMenuItem parentMenuItem = null;
			while (item.OwnerItem is ToolStripMenuItem)
			{
				parentMenuItem = item = (ToolStripMenuItem)item.OwnerItem;
			}

			return parentMenuItem;
		}

		/// <summary>
		/// Base types are scanned before the derived type, and the walk stops below UserControl,
		/// Control and DocumentControl, whose own fields are not scanned; since c is a Control the
		/// chain always reaches one of these.
		/// </summary>
		private void addCommandsInHierarchy(Control c, Type type)
		{
			Type baseType = type.BaseType;

			if (baseType != typeof(UserControl) && baseType != typeof(Control)
				&& baseType != typeof(DocumentControl))
			{
				addCommandsInHierarchy(c, baseType);
			}

			FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			for (int i = 0; i < fields.Length; i++)
			{
				object o = fields[i].GetValue(c);
				string name = fields[i].Name;

				// Unlike the form scan there is no prefix check or underscore trimming here: the
				// first two characters of any field name are dropped. Null fields match no cast
				// and fall through.
				ToolStripMenuItem tsmi = o as ToolStripMenuItem;
				if (tsmi != null)
				{
					string commandId = name.Remove(0, 2);

					AddCommand(commandId, tsmi);
					continue;
				}

				MenuItem menuItem = o as MenuItem;
				if (menuItem != null && menuItem.Text != "-")
				{
					string commandId = name.Remove(0, 2);

					AddCommand(commandId, menuItem);
					continue;
				}

				ToolBarButton button = o as ToolBarButton;
				if (button != null)
				{
					string commandId = name.Remove(0, 2);

					AddCommand(commandId, button);
					continue;
				}

				// Items inside a button group are bound by the group item's own Name when it
				// starts with r_, in any letter case.
				BarButtonGroup barGroup = o as BarButtonGroup;
				if (barGroup != null)
				{
					foreach (BarItemLink barItem in barGroup.ItemLinks)
					{
						if (barItem.Item.Name.StartsWith("r_", StringComparison.OrdinalIgnoreCase))
						{
							string commandId2 = barItem.Item.Name.Remove(0, 2);
							commandId2 = commandId2.TrimEnd('_');
							AddCommand(commandId2, barItem.Item);
						}
					}
					continue;
				}

				BarItem barButton = o as BarItem;
				if (barButton != null)
				{
					if (name.StartsWith("r_", StringComparison.OrdinalIgnoreCase))
					{
						string commandId = name.Remove(0, 2);
						commandId = commandId.TrimEnd('_');
						AddCommand(commandId, barButton);
					}
					continue;
				}

				GalleryControl gallery = o as GalleryControl;
				if (gallery != null)
				{
					foreach (GalleryItemGroup group in gallery.Gallery.Groups)
					{
						foreach (GalleryItem item in group.Items)
						{
							string commandId = item.Tag?.ToString();
							if (!string.IsNullOrEmpty(commandId))
							{
								AddCommand(commandId, item);
							}
						}
					}
				}

				BackstageViewButtonItem backstageButton = o as BackstageViewButtonItem;
				if (backstageButton != null)
				{
					if (name.StartsWith("rm_"))
					{
						string commandID = name.Remove(0, 3).TrimEnd('_');

						AddCommand(commandID, backstageButton);
					}
					continue;
				}

			}
		}

		/// <summary>
		/// Searches every page of the ribbon for groups that link the button directly or one level
		/// down inside a sub-item, a button's popup menu or a button group. Each group is added at
		/// most once because the link loop stops after a match; an empty list means the button is
		/// not on the ribbon.
		/// </summary>
		public static List<RibbonPageGroup> GetParentRibbonPageGroup(BarItem button)
		{
			List<RibbonPageGroup> ribbonPageGroups = new List<RibbonPageGroup>();
			RibbonControl ribbon = button.Manager.Form as RibbonControl;

			foreach (RibbonPage page in ribbon.TotalPageCategory.Pages)
			{
				foreach (RibbonPageGroup pg in page.Groups)
				{
					foreach (BarItemLink l in pg.ItemLinks)
					{
						if (l.Item == button)
						{
							ribbonPageGroups.Add(pg);
							break;
						}
						bool isSearching = false;

						if (l.Item is BarSubItem)
						{
							BarSubItem bsi = l.Item as BarSubItem;
							foreach (BarItemLink sl in bsi.ItemLinks)
							{
								if (sl.Item == button)
								{
									ribbonPageGroups.Add(pg);
									isSearching = true;
									break;
								}
							}
						}

						if (l.Item is BarButtonItem)
						{
							PopupMenu pm = (l.Item as BarButtonItem).DropDownControl as PopupMenu;
							if (pm != null)
							{
								foreach (BarItemLink sl in pm.ItemLinks)
								{
									if (sl.Item == button)
									{
										ribbonPageGroups.Add(pg);
										isSearching = true;
										break;
									}
								}
							}
						}

						if (l.Item is BarButtonGroup)
						{
							BarButtonGroup barGroup = l.Item as BarButtonGroup;
							foreach (BarItemLink barItem in barGroup.ItemLinks)
							{
								if (barItem.Item == button)
								{
									ribbonPageGroups.Add(pg);
									isSearching = true;
									break;
								}
							}
						}

						if (isSearching)
							break;
					}
				}
			}
			return ribbonPageGroups;
		}

		/// <summary>
		/// Local commands shadow global ones with the same id; null when neither source knows the
		/// id.
		/// </summary>
		private Command getExistingCommand(string commandId)
		{
			if (commandTable.Contains(commandId))
				return commandTable[commandId];
			if (CommandManager.Instance.IsGlobalCommand(commandId))
				return CommandManager.Instance.GetGlobalCommand(commandId);
			return null;
		}

		private bool isCommandExisting(string commandId)
		{
			return commandTable.Contains(commandId) || CommandManager.Instance.IsGlobalCommand(commandId);
		}

		/// <summary>
		/// Ids with no command in either source are ignored instead of failing.
		/// </summary>
		private void safeSetEnabled(string commandId, bool isEnabled)
		{
			var command = getExistingCommand(commandId);
			if (command != null)
				command.IsEnabled = isEnabled;
		}

		private void safeSetHidden(string commandId, bool isHidden)
		{
			var command = getExistingCommand(commandId);
			if (command != null)
				command.IsHidden = isHidden;
		}
	}
}
