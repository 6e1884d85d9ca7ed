/*
 * Keeps the application's keyboard shortcut set and uses it to turn key presses into command
 * dispatches, special-character insertions and inline-tag insertions. The constructor builds a
 * fixed table of commands per shortcut context and picks the single shortcut resource from the
 * project resource registry. initAfterCommandsCreated then loads that resource, removes duplicates
 * into the live list, updates command tooltips, rebuilds the per-command cache and refills the
 * symbol menu. The editor methods spread the list into a view model by context and merge edited
 * content back into saveable data, carrying along command shortcuts whose IDs belong to no
 * context. A registry reset or a newer stored version reruns initAfterCommandsCreated.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

using System.Windows.Forms;

using RentaZo.Common.ResFx;

using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Interfaces;
using RentaZo.Common.LightResources;
using RentaZo.Common.Resources;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.LightResources.KeyboardShortcuts;

using RentaZo.Controls;
using RentaZo.Controls.Application;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.WPF.KeyboardShortcuts;
using Bridarix.Utils;

using DevExpress.XtraBars;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Controls.Telemetry;

using Keys = RentaZo.Common.LightResources.KeyboardShortcuts.Keys;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Holds the live shortcut list, the per-context command table, reserved shortcuts and the
	/// symbol menu buttons. The context table is built once per instance, while the live list is
	/// replaced on every reload. Members that read the live list need initAfterCommandsCreated to
	/// have run first.
	/// </summary>
	public class CommandShortcutManager
	{
		/// <summary>
		/// Order matters: contexts first, so context lookups work at once; then the blocking client
		/// resource manager start-up; then the registry, whose single resource must exist or
		/// construction fails with ApplicationException. The live list stays null here and is
		/// filled later by initAfterCommandsCreated.
		/// </summary>
		internal CommandShortcutManager()
		{
			// The field has no initializer, so a new instance gets its reserved list here;
			// addReservedShortcut fills it later.
			if (reservedShortcuts == null)
			{
				reservedShortcuts = new ReservedShortcutList();
			}

			fillShortcutContexts();

			// Wait blocks the calling thread until the async start-up finishes, before any
			// registry or resource call below runs.
			ClientResourceManager.EnsureCreatedAsync().Wait();
			shortcutResourceRegistry = ProjectResourceRegistry.LoadAndOpenApplicationOrDefaultResources("KeyboardShortcuts2");
			// The handler is attached before the resource is read, so a later Reset event picks a
			// new resource and reloads the shortcuts.
			shortcutResourceRegistry.ListChanged += shortcutResourceRegistry_ListChanged;
			currentShortcutResource = shortcutResourceRegistry.GetSingleResource();
			// GetSingleResource returning null means no shortcut resource is selected, which the
			// rest of the class cannot work without.
			if (currentShortcutResource == null)
			{
				throw new ApplicationException("The application default keyboard shourtcuts could not be loaded. This should not happen.");
			}

			try
			{
				// Only a resource whose URL is not the local computer is refreshed from its
				// server; a local one is used as stored.
				if (!Defines.IsMyComputerUrl(currentShortcutResource.Url))
				{
					RemoteResourceUpdater.UpdateResources(new ResourceRef[] { currentShortcutResource }, "KeyboardShortcuts2", true);
				}
			}
			catch (Exception e)
			{
				// A failed remote update is only logged as a warning, and construction continues
				// with the resource as it is.
				Bridarix.Utils.Log.WriteWarning("Failed to update the pinned keyboard shorutcut: " + currentShortcutResource.Name, e);
			}
		}

		/// <summary>
		/// Projects each tag shortcut item to its InlineTag value, one entry per tag item in the
		/// live list, duplicates included.
		/// </summary>
		public List<ShortcutTag> GetInlineTags()
		{
			return shortcutList.TagItems.Select(ti => ti.InlineTag).ToList();
		}

		/// <summary>
		/// Each access calls Clone on the live list instead of handing out the field, so edits on
		/// the result are made on what Clone returns.
		/// </summary>
		public KeyboardShortcutDataEx CommandShortcutList { get { return shortcutList.Clone(); } }
		/// <summary>
		/// Returns the context table field itself, not a copy; GetShortcutEditorContent writes
		/// shortcut keys onto the items in it.
		/// </summary>
		public Dictionary<ShortcutContext, List<ShortcutItem>> CommandShortcutContexts { get { return commandShortcutContexts; } }

		public ProjectResourceRegistry KeyboardShortcutResourceRegistry { get { return shortcutResourceRegistry; } }

		/// <summary>
		/// Returns true only when a matching shortcut was dispatched and DispatchCommand reported
		/// true. Plain keys and Shift+key are left to normal typing unless they are F1 to F12,
		/// Enter, a bare Escape or Insert. For example Shift+A returns false at once, while Ctrl+A
		/// goes on to the lookup. Matches are tried in order and the first symbol, tag, or
		/// context-allowed command decides the result.
		/// </summary>
		public bool HandleKeyDown(System.Windows.Forms.Keys keyData)
		{
			// The Windows Forms key value is cast straight into the shortcut Keys enum, so both
			// enums must share the same numeric key and modifier values.
			var key = new ShortcutKey((RentaZo.Common.LightResources.KeyboardShortcuts.Keys)keyData);

			// keyIsTranslator is true for a key with no modifier or with Shift alone; any Ctrl or
			// Alt combination makes it false.
			bool keyIsTranslator = key.Modifiers == Keys.None || key.Modifiers == Keys.Shift;
			// Tested as a range, so it relies on F1 to F12 having consecutive values in the Keys
			// enum.
			bool functionKeyCode = key.Key >= Keys.F1 && key.Key <= Keys.F12;
			bool enterKey = key.Key == Keys.Enter;
			// Compared with CombinedKeys, so only Escape without modifiers sets this; Shift+Escape
			// is therefore filtered out by the check below.
			bool escKey = key.CombinedKeys == Keys.Escape;
			bool insKey = key.Key == Keys.Insert;

			if (keyIsTranslator && !functionKeyCode && !enterKey && !escKey && !insKey)
			{
				return false;
			}

			// For a bare Escape this yields one synthetic EscapePressed command instead of a
			// lookup in the live list.
			var matchingShortcuts = findAllCommandShortcuts(key);
			// May be null when no main window command control is active; then only Global and
			// Unknown commands can be dispatched.
			MainWindowCommandControl mainWindowController = MainWindowManager.Instance.ActiveCommandControl;
			WindowCommandManager currentCommandManager = CommandManager.Instance.CurrentWindowCommandManager;

			foreach (var item in matchingShortcuts)
			{
				// The telemetry event is sent before the context check, so it is recorded even
				// when this command is not dispatched in the current window.
				var cmdShortcut = item as CommandShortcutItem;
				if (cmdShortcut != null)
				{
                    // The null-conditional call skips tracking when no telemetry logger was
                    // registered in the service container.
                    if(cmdShortcut.CommandId == "Concordance")
                        telemetryLogger?.TrackEvent<ConcordanceOpenEvent>(new ConcordanceOpenEvent() { Source = cmdShortcut.ShortcutKey.ToString() });
                }

				// A symbol match returns immediately with the result of dispatching
				// InsertSpecialChar for its SymbolId, so later matches are never tried.
				var symbol = item as SymbolShortcutItem;
				if (symbol != null)
				{
					return currentCommandManager.DispatchCommand(AppCommands.InsertSpecialChar, symbol.SymbolId, false);
				}

				// A tag match returns immediately after dispatching InsertShortcutTag with the
				// item's InlineTag.
				var inlineTag = item as TagShortcutItem;
				if (inlineTag != null)
				{
					return currentCommandManager.DispatchCommand(AppCommands.InsertShortcutTag, inlineTag.InlineTag, false);
				}

				// Any item that is neither a symbol nor a tag item is handled as a command item
				// from here on.
				var cmd = item as CommandShortcutItem;
				// Looked up by a linear scan over every context list on each key press.
				var commandContext = GetShortcutContextById(cmd.CommandId);
				// Global commands, and commands listed in no context, dispatch in any window.
				if (commandContext == ShortcutContext.Global || commandContext == ShortcutContext.Unknown)
				{
					return currentCommandManager.DispatchCommand(cmd.CommandId);
				}
				else if (mainWindowController != null && mainWindowController.ShortcutContext.HasFlag(commandContext))
				{
					// HasFlag treats the window's ShortcutContext as a bit set that must include
					// the command's context; if it does not, the loop moves on, so one key
					// combination can reach different commands in different windows.
					return currentCommandManager.DispatchCommand(cmd.CommandId);
				}
			}

			// No match, or every matching command belonged to a context the active window does not
			// have.
			return false;
		}

		/// <summary>
		/// Builds the editor view model from the given resource, or from the live list when none is
		/// given. Each context of the table becomes one sorted list: symbols assigned in the
		/// resource plus built-in symbols it leaves unassigned, tags taken wholly from the
		/// resource, and for other contexts every listed command with the key the resource assigns
		/// or none. As a side effect it rebuilds unknownCommandShortcuts, which also changes which
		/// matches findAllCommandShortcuts drops during key handling.
		/// </summary>
		public ShortcutEditorViewModel GetShortcutEditorContent(ShortcutResourceChangedEventHandler resourceChanged, KeyboardShortcutDataEx resource = null)
		{
			if (resource == null)
				resource = shortcutList;
			// Loads the Unicode data files from disk on every call and throws
			// FileNotFoundException when they are absent.
			var unicodeInventory = getUnicodeInventory();
			// Reads the context table through CommandManager.Instance.CommandShortcutManager, not
			// this instance's own field.
			Dictionary<ShortcutContext, List<ShortcutItem>> shortcutContexts = CommandManager.Instance.CommandShortcutManager.CommandShortcutContexts;
			Dictionary<ShortcutContext, List<ShortcutEditorResourceInfo>> shortcutContextsEdited = new Dictionary<ShortcutContext, List<ShortcutEditorResourceInfo>>();

			var commandList = new List<CommandShortcutItem>();

			foreach (var context in shortcutContexts)
			{
				List<ShortcutEditorResourceInfo> editContent = new List<ShortcutEditorResourceInfo>();

				// Assigned symbols come first, each with its Unicode character name as
				// description, or an empty string when the inventory has no entry.
				if (context.Key == ShortcutContext.Symbol)
				{
					foreach (var symbol in resource.SymbolItems)
					{
						var codePointDescription = getSymbolDescription(symbol.SymbolId, unicodeInventory);
						editContent.Add(new ShortcutEditorResourceInfo(symbol, codePointDescription));
					}

					// A built-in symbol is added only when the resource assigns no key to its
					// SymbolId. For example a built-in symbol missing from the resource appears
					// once from the table, while one the resource assigns appears once from the
					// resource.
					foreach (var symbol in context.Value.OfType<SymbolShortcutItem>())
					{
						var codePointDescription = getSymbolDescription(symbol.SymbolId, unicodeInventory);
						if (symbol.IsBuiltIn)
						{
							var assignedShortcut = resource.SymbolItems.Any(s => s.SymbolId == symbol.SymbolId);
							if (!assignedShortcut)
							{
								editContent.Add(new ShortcutEditorResourceInfo(symbol, codePointDescription));
							}
						}
					}
				}
				else if (context.Key == ShortcutContext.Tag)
				{
					// The Tag list in the table is empty, so tag entries come only from the
					// resource's TagItems.
					foreach (TagShortcutItem tagItem in resource.TagItems)
					{
						editContent.Add(new ShortcutEditorResourceInfo(tagItem));
					}
				}
				else
				{
					// Every command of the context goes into commandList, which later decides
					// which resource commands count as unknown.
					foreach (CommandShortcutItem cmd in context.Value.OfType<CommandShortcutItem>())
					{
						commandList.Add(cmd);
						// HelpPressed is kept out of the editor but stays in commandList, so its
						// shortcut is not treated as unknown.
						if (cmd.CommandId == "HelpPressed")
							continue;
						// The first resource item with the same command ID supplies the key;
						// without one the command is shown with Keys.None.
						var assignedItem = resource.CommandItems.FirstOrDefault(ci => ci.CommandId == cmd.CommandId);
						var assignedKey = assignedItem != null ? assignedItem.ShortcutKey : new ShortcutKey(Keys.None);
						// Writes the key onto the item in the shared context table, so those items
						// hold the keys of the last resource passed here.
						cmd.ShortcutKey = assignedKey;
						editContent.Add(new ShortcutEditorResourceInfo(cmd, context.Key));
					}
				}
				// Each context's entries are ordered by CommandName, and the context replaces any
				// entry stored earlier under the same key.
				shortcutContextsEdited[context.Key] =
					editContent.OrderBy(s => s.CommandName).ToList();

			}

			// Collects resource commands whose IDs appear in no context list, duplicates included.
			unknownCommandShortcuts.Clear();
			foreach (var commandItem in resource.CommandItems)
			{
				if (!commandList.Any(c => c.CommandId == commandItem.CommandId))
				{
					unknownCommandShortcuts.Add(commandItem);
				}
			}

			// The resource's UnknownItems are passed along unchanged next to the per-context
			// lists.
			return new ShortcutEditorViewModel(shortcutContextsEdited.Select(c => new ShortcutContextInfo(c.Key, c.Value)),
				resource.UnknownItems, resourceChanged);
		}

		/// <summary>
		/// Merges the editor content into a resource: into a working copy of the live list when no
		/// resource is given, otherwise into the given one. Unknown command shortcuts from the last
		/// editor build are added back only when their command ID is absent and their key
		/// combination is free. For example an unknown command on Ctrl+Q is dropped if the editor
		/// gave Ctrl+Q to another item. Unknown items whose key is now used are removed before the
		/// persisted list is refreshed.
		/// </summary>
		public IDataWithTimestamp GetResourceData(ShortcutEditorViewModel editorContent, KeyboardShortcutDataEx resource = null)
		{
			KeyboardShortcutDataEx resultResource;
			if (resource == null)
			{
				// The CommandShortcutList getter calls Clone on the live list, so
				// RefreshResourceData works on that result rather than on the field.
				var temp = CommandShortcutList;
				// The live list's Timestamp is set explicitly on the working copy.
				temp.Timestamp = shortcutList.Timestamp;
				resultResource = editorContent.RefreshResourceData(temp);
			}
			else
			{
				resultResource = editorContent.RefreshResourceData(resource);
			}

			// Reads unknownCommandShortcuts as left by the most recent GetShortcutEditorContent
			// call.
			foreach (var item in unknownCommandShortcuts)
			{
				if (!resultResource.CommandItems.Any(c => c.CommandId == item.CommandId) &&
					!resultResource.Items.Any(i => i.ShortcutKey.CombinedKeys == item.ShortcutKey.CombinedKeys))
				{
					resultResource.Add(item);
				}
			}

			// An unknown item loses out to any item now on the same key combination.
			resultResource.UnknownItems.RemoveAll(ui =>
				resultResource.Items.Any(i => i.ShortcutKey.CombinedKeys == ui.ShortcutKey.CombinedKeys));

			// RefreshPersistedList runs after every merge and removal above, so it sees the final
			// item set.
			resultResource.RefreshPersistedList();

			return resultResource;
		}

		/// <summary>
		/// Reads the cache built by refreshCommandShortcutCache; a command with no cached shortcut
		/// gets a ShortcutKey of Keys.None.
		/// </summary>
		public ShortcutKey GetShortcutForCommand(string commandId)
		{
			CommandShortcutItem shortcutItem;
			if (commandShortcutCache.TryGetValue(commandId, out shortcutItem))
			{
				return shortcutItem.ShortcutKey;
			}
			return new ShortcutKey(Keys.None);
		}

		/// <summary>
		/// For a command with a shortcut the result is the message followed by the key text in
		/// parentheses; otherwise the message is returned unchanged.
		/// </summary>
		public string AppendShortcutKeyToTooltip(string tooltipMessage, string commandId)
		{
			ShortcutKey shortcut = GetShortcutForCommand(commandId);
			// Only Key is tested, so a shortcut whose main key is None adds nothing even if
			// modifiers were stored.
			if (shortcut.Key != Keys.None)
			{
				string result = String.Format(
					"{0} ({1})",
					tooltipMessage,
					shortcut);
				return result;
			}
			return tooltipMessage;
		}

		/// <summary>
		/// Keys.None returns null without searching the reserved list.
		/// </summary>
		public ReservedShortcut FindReservedShortcut(System.Windows.Forms.Keys key)
		{
			if (key == System.Windows.Forms.Keys.None)
			{
				return null;
			}
			return reservedShortcuts.FindByKey(key);
		}

		/// <summary>
		/// Only top-level items named "m_" followed by a command ID are handled, e.g. "m_Copy" is
		/// looked up as "Copy". The live list is searched first and the reserved shortcuts only
		/// when it has no entry; with neither, the item's display string is left as it was. Nested
		/// drop-down items are not visited.
		/// </summary>
		public void UpdateContextMenuShortcutStrings(ContextMenuStrip cms)
		{
			foreach (ToolStripItem item in cms.Items)
			{
				var menuItem = item as ToolStripMenuItem;
				if (menuItem != null && menuItem.Name.StartsWith("m_"))
				{
					// Drops the two-character prefix to get the command ID.
					string commandName = menuItem.Name.Substring(2);
					bool found = false;
					foreach (var shortcut in shortcutList.CommandItems)
					{
						if (shortcut.CommandId == commandName)
						{
							menuItem.ShortcutKeyDisplayString = shortcut.ShortcutKey.ToString();
							found = true;
							break;
						}
					}
					if (!found)
					{
						// Reserved keys are stored as Windows Forms keys and cast into the
						// shortcut Keys enum to get the same display text.
						var reservedShortcut = reservedShortcuts.FirstOrDefault(s => s.CommandId == commandName);
						if (reservedShortcut != null)
						{
							menuItem.ShortcutKeyDisplayString =
								(new ShortcutKey((RentaZo.Common.LightResources.KeyboardShortcuts.Keys)reservedShortcut.Keys).ToString());
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the tag editor on a clone, so cancelling returns before anything in editorContent
		/// changes. On OK the tag list is replaced with the edited tags, and assigned keys of every
		/// context are copied back by position.
		/// </summary>
		public void CustomizeTagShortcuts(ShortcutEditorViewModel editorContent)
		{
			ShortcutEditorViewModel tempEditor = editorContent.Clone();
			using (var dlg = new TagShortcutEditorForm(tempEditor))
			{
				if (dlg.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				// The inline tag list is cleared and refilled from the edited clone instead of
				// being merged item by item.
				editorContent.InlineTagShortcuts.Resources.Clear();
				foreach (TagShortcutViewModel tag in tempEditor.InlineTagShortcuts.Resources)
				{
					editorContent.InlineTagShortcuts.AddTagItem(tag);
				}

				//Retaining command, special character and inline tag ShortcutViewModels
				for (int i = 0; i < editorContent.ShortcutContexts.Count; i++)
				{
					// Pairs contexts and entries by index, which depends on the clone keeping the
					// same context order and entry counts.
					var tempShContext = tempEditor.ShortcutContexts[i];
					var origShContext = editorContent.ShortcutContexts[i];
					for (int m = 0; m < origShContext.ResourceCount; m++)
					{
						origShContext.Resources[m].AssignedShortcutKey = tempShContext.Resources[m].AssignedShortcutKey;
					}
				}
			}

			// Reached only after OK, since cancelling returns from inside the using block.
			editorContent.UnknownShortcuts.Clear();
			editorContent.UnknownShortcuts.AddRange(tempEditor.UnknownShortcuts);
		}

		/// <summary>
		/// Builds editor content from the live list with a change handler that does nothing, then
		/// edits it with saving to the resource turned on.
		/// </summary>
		public void CustomizeSymbolShortcuts()
		{
			var shortcutEditorContent = GetShortcutEditorContent((
				delegate ()
				{
				}
				));

			CustomizeSymbolShortcuts(shortcutEditorContent, true);
		}

		/// <summary>
		/// RefreshSymbolMenu does nothing until a menu has been set here.
		/// </summary>
		public void SetSymbolMenu(BarSubItem menu)
		{
			symbolMenu = menu;
		}

		/// <summary>
		/// Affects only the buttons created by the last RefreshSymbolMenu call.
		/// </summary>
		public void UpdateSymbolMenuStates(bool enabled)
		{
			foreach (var item in symbolButtons)
			{
				item.Value.Enabled = enabled;
			}
		}

		/// <summary>
		/// Rebuilds the symbol submenu from the live list: every link except the last is removed,
		/// then one button per assigned symbol, ordered by SymbolId, is inserted before that last
		/// link. The menu must already hold at least one link, which stays at the end.
		/// </summary>
		public void RefreshSymbolMenu()
		{
			if (symbolMenu == null)
			{
				return;
			}

			symbolButtons.Clear();
			// The last link is kept as the fixed trailing entry that new buttons are inserted
			// before.
			BarItemLink lastItemLink = symbolMenu.ItemLinks[symbolMenu.ItemLinks.Count - 1];

			// Links are collected first and removed afterwards, so ItemLinks is not changed while
			// it is being enumerated.
			var linksToRemove = new List<BarItemLink>();
			foreach (BarItemLink link in symbolMenu.ItemLinks)
			{
				if (lastItemLink != link)
				{
					linksToRemove.Add(link);
				}
			}

			foreach (BarItemLink link in linksToRemove)
			{
				symbolMenu.RemoveLink(link);
			}

			var unicodeInventory = getUnicodeInventory();

			//add new items
			var symbolsInShortcutList = shortcutList.SymbolItems.OrderBy(s => s.SymbolId);
			foreach (SymbolShortcutItem symbol in symbolsInShortcutList)
			{
				string descr = getSymbolDescription(symbol.SymbolId, unicodeInventory);

				//truncate the description so that it does not get too wide
				if (descr.Length > 30)
				{
					// A 35-character name becomes its first 30 characters plus three dots, 33
					// characters in all.
					descr = String.Format("{0}...", descr.Substring(0, 30));
				}

				// Argument 0 is the character itself: code points above 0xFFFF need a surrogate
				// pair, so ConvertFromUtf32 turns e.g. 0x1F600 into a two-unit string, while
				// smaller ones fit in a single char.
				string caption =
					String.Format(
							RentaZoResourceManager.Instance.GetTrickyString("Commands.InsertSpecialChar.CodePoint"),
							symbol.SymbolId > 0xFFFF ? (object)char.ConvertFromUtf32(symbol.SymbolId) : Convert.ToChar(symbol.SymbolId),
							descr);
				var btn = new BarButtonItem();
				btn.Caption = caption;
				btn.ShortcutKeyDisplayString = symbol.ShortcutKey.ToString();

				// Each button dispatches InsertSpecialChar for its own symbol to whichever window
				// command manager is current at click time.
				btn.ItemClick += delegate (object sender, ItemClickEventArgs args)
				{
					CommandManager.Instance.CurrentWindowCommandManager.DispatchCommand(AppCommands.InsertSpecialChar,
						symbol.SymbolId, false);
				};
				// Inserting at Count - 1 keeps the trailing link last as the list grows.
				symbolMenu.ItemLinks.Insert(symbolMenu.ItemLinks.Count - 1, btn);

				// Dictionary.Add throws on a repeated key; initAfterCommandsCreated keeps one item
				// per SymbolId in the live list, so each ID arrives once.
				symbolButtons.Add(symbol.SymbolId, btn);
			}
		}

		/// <summary>
		/// Delegates to CommandManager, which builds the default lists.
		/// </summary>
		public CommandShortcutList GetDefaultShortcutList()
		{
			return CommandManager.Instance.createDefaultShortcutList();
		}

		public KeyboardShortcutDataEx GetDefaultContextShortcutList()
		{
			return CommandManager.Instance.createDefaultContextShortcutList();
		}


		/// <summary>
		/// Reloads everything from the current resource: loads it, clears old tooltip texts,
		/// rebuilds the live list with the first item per command ID and per SymbolId, adds all
		/// tags, sorts, and sets the ribbon's F10 handling. When duplicates were dropped, the
		/// cleaned list is saved back. The cache and symbol menu are rebuilt last, from the
		/// finished list. Exceptions from loading propagate to the caller.
		/// </summary>
		internal void initAfterCommandsCreated()
		{
			KeyboardShortcutDataEx loadedShortcuts = loadShortcuts();

			// Must run before the field is replaced, because it clears tooltip texts for the
			// previous list's commands.
			clearShortcutTooltips();

			shortcutList = new KeyboardShortcutDataEx();
			// Keeps the loaded timestamp, which RefreshResource later compares with the stored
			// version.
			shortcutList.Timestamp = loadedShortcuts.Timestamp;

			loadedShortcuts.DropNonExistentShortcuts();

			var commands = new Dictionary<string, CommandShortcutItem>();
			var symbols = new Dictionary<int, SymbolShortcutItem>();
			var changed = false;
			// Refilled by addCommandShortcutIfCommandExists for the commands loaded below.
			currentUnknownCommandShortcuts.Clear();
			foreach (CommandShortcutItem cs in loadedShortcuts.CommandItems)
			{
				// The first occurrence wins; for example if Copy is loaded on Ctrl+C and again on
				// Ctrl+Insert, only Ctrl+C is kept.
				if (!commands.ContainsKey(cs.CommandId))
				{
					commands[cs.CommandId] = cs;
					addCommandShortcutIfCommandExists(cs);
				}
				else
				{
					changed = true; //loaded list contained the same command several times, save cleaned up list
				}
			}

			foreach (SymbolShortcutItem cs in loadedShortcuts.SymbolItems)
			{
				if (!symbols.ContainsKey(cs.SymbolId))
				{
					symbols[cs.SymbolId] = cs;
					addCommandShortcutIfCommandExists(cs);
				}
				else
				{
					changed = true; //loaded list contained the same special character several times, save cleaned up list
				}
			}

			// Tag items are added as loaded, without removing duplicates.
			shortcutList.AddRange(loadedShortcuts.TagItems);

			// The F10 check that follows reads the list through
			// CommandManager.Instance.CommandShortcutManager, so it sees this rebuilt list when
			// that manager is this object.
			shortcutList.SortByKeys();

			// The F10 key stands for both the Alt + F10 shortcut of Decrease rentaZo GUI scaling and
			// the shortcut for selecting the first rentaZo ribbon menu. These should not be mixed up. So if there is
			// a Decrease rentaZo GUI scaling shortcut containing the F10 key, we have to disable the
			// F10 ribbon menu shortcut, so that the Decreasing the rentaZo GUI scaling shortcut is accessible to the user.
			AppModel.Instance.RibbonControl.Manager.UseF10KeyForMenu = !CommandManager.Instance.CommandShortcutManager.CommandShortcutList.FindAll(Keys.F10).Any();

			// Only removed duplicates set changed; items removed by DropNonExistentShortcuts do
			// not trigger a save on their own.
			if (changed)
			{
				//save back loaded shortcut with cleaned-up content
				try
				{
					// A failed save is only logged; the cleaned list stays in use in memory.
					saveCurrentKeyboardShortcutSettings();
				}
				catch (Exception e)
				{
					string msg = "Failed to save user's local keyboard shortcuts resource at startup; details:\r\n";
					Bridarix.Utils.Log.WriteError(msg, e);
				}
			}

			// Built after the list is complete, so tooltips and the cache agree on the same keys.
			refreshCommandShortcutCache();

			RefreshSymbolMenu();
		}

		/// <summary>
		/// Filled through addReservedShortcut; read by FindReservedShortcut and by the context menu
		/// fallback.
		/// </summary>
		ReservedShortcutList reservedShortcuts;
		private ProjectResourceRegistry shortcutResourceRegistry;
		/// <summary>
		/// Replaced when the registry raises a Reset event.
		/// </summary>
		private ResourceRef currentShortcutResource;
		/// <summary>
		/// Null until initAfterCommandsCreated runs, then replaced by a new object on each reload.
		/// </summary>
		private KeyboardShortcutDataEx shortcutList;
		/// <summary>
		/// Built once in the constructor; maps each context to the items the editor shows and the
		/// key handler checks against.
		/// </summary>
		private Dictionary<ShortcutContext, List<ShortcutItem>> commandShortcutContexts;
		/// <summary>
		/// Null until SetSymbolMenu is called.
		/// </summary>
		private BarSubItem symbolMenu;
		/// <summary>
		/// Commands from the last GetShortcutEditorContent resource whose IDs are in no context;
		/// read when merging data and when filtering key matches.
		/// </summary>
		private List<CommandShortcutItem> unknownCommandShortcuts = new List<CommandShortcutItem>();
		/// <summary>
		/// Command ID to a cloned command shortcut item, rebuilt by refreshCommandShortcutCache.
		/// </summary>
		private readonly Dictionary<string, CommandShortcutItem> commandShortcutCache = new Dictionary<string, CommandShortcutItem>();
		/// <summary>
		/// Loaded command shortcuts for which CommandManager has no Command object; cleared at the
		/// start of each reload.
		/// </summary>
		private List<CommandShortcutItem> currentUnknownCommandShortcuts = new List<CommandShortcutItem>();
		/// <summary>
		/// Resolved once at construction; GetService returns null when no logger is registered, so
		/// callers must allow for null.
		/// </summary>
		private IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
		/// <summary>
		/// SymbolId to its menu button, filled by RefreshSymbolMenu.
		/// </summary>
		private Dictionary<int, BarButtonItem> symbolButtons = new Dictionary<int, BarButtonItem>();

		/// <summary>
		/// Stores clones of the command items, so the cache does not share objects with the live
		/// list; symbol and tag items are skipped, and a later item with the same ID would
		/// overwrite an earlier one.
		/// </summary>
		private void refreshCommandShortcutCache()
		{
			commandShortcutCache.Clear();

			foreach (var item in shortcutList.Items)
			{
				var command = item.Clone() as CommandShortcutItem;
				if (command != null)
				{
					commandShortcutCache[command.CommandId] = command;
				}
			}
		}

		/// <summary>
		/// Builds the fixed context table: each context gets a list of command items created from
		/// the command ID alone, the Symbol context gets the built-in symbols, and the Tag context
		/// an empty list. GetShortcutContextById returns the first context listing an ID, and the
		/// editor shows one section per context.
		/// </summary>
		private void fillShortcutContexts()
		{
			commandShortcutContexts = new Dictionary<ShortcutContext, List<ShortcutItem>>();

			//file context (list of commands in Files tab)
			var fileCommands = new List<ShortcutItem>();
			// The list is stored in the table before it is filled, so the entries added below are
			// part of the table.
			commandShortcutContexts[ShortcutContext.File] = fileCommands;

			fileCommands.Add(new CommandShortcutItem("HelpPressed"));
			fileCommands.Add(new CommandShortcutItem("Options"));
			fileCommands.Add(new CommandShortcutItem("ShowResourceCenter"));
			fileCommands.Add(new CommandShortcutItem("ServerAdministrator"));
			fileCommands.Add(new CommandShortcutItem("ManageLogins"));
			fileCommands.Add(new CommandShortcutItem("NewProjectFromTemplate"));
			fileCommands.Add(new CommandShortcutItem("NewProject"));
			fileCommands.Add(new CommandShortcutItem("CreateRemoteFromTemplate"));
			fileCommands.Add(new CommandShortcutItem("CreateRemote"));
			fileCommands.Add(new CommandShortcutItem("ImportPackage"));
			fileCommands.Add(new CommandShortcutItem("CheckoutServerProject"));
			fileCommands.Add(new CommandShortcutItem("PublishOnServer"));
			fileCommands.Add(new CommandShortcutItem("OpenManage"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Close));
			fileCommands.Add(new CommandShortcutItem("CloseProject"));
			fileCommands.Add(new CommandShortcutItem("WrapUp"));
			fileCommands.Add(new CommandShortcutItem("MoveToRecycleBin"));
			fileCommands.Add(new CommandShortcutItem("ViewRecycleBin"));
			fileCommands.Add(new CommandShortcutItem("BackupSelected"));
			fileCommands.Add(new CommandShortcutItem("RestoreFromBackup"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportDocument));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportDocumentWithOptions));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportDocumentFolderStructure));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ExportStoredPath));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ExportDialog));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ExportBilingual));
			fileCommands.Add(new CommandShortcutItem("ExportActiveDocAsText"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ChangeExportPath));
			fileCommands.Add(new CommandShortcutItem(
				AppCommands.OpenTranslationDocument));
			fileCommands.Add(
				new CommandShortcutItem(AppCommands.RemoveTranslationDocument));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ReimportDocument));
			fileCommands.Add(new CommandShortcutItem("XTranslate"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportReview));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Statistics));
			fileCommands.Add(new CommandShortcutItem("LQAStatistics"));
			fileCommands.Add(new CommandShortcutItem("EditDistanceStatistics"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Assign));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AutoAssign));
			fileCommands.Add(new CommandShortcutItem(AppCommands.TranscribeImages));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ExportImageLocalizationPack));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportImageLocalizationPack));
			fileCommands.Add(new CommandShortcutItem(AppCommands.HistoryReports));
			fileCommands.Add(new CommandShortcutItem(AppCommands.CreateDocSnapshot));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddToCorpus));
			fileCommands.Add(new CommandShortcutItem(AppCommands.CreateView));
			fileCommands.Add(new CommandShortcutItem(AppCommands.GetChangesFromSource));
			fileCommands.Add(new CommandShortcutItem(AppCommands.SendTranslationToSource));
			fileCommands.Add(new CommandShortcutItem(AppCommands.PreTranslateAll));
			fileCommands.Add(new CommandShortcutItem(AppCommands.TranslateGenerativeAI)); 
			fileCommands.Add(new CommandShortcutItem("CopySourceToTargetWhereEmpty"));
			fileCommands.Add(new CommandShortcutItem("PopulateNumberOnly"));
			fileCommands.Add(new CommandShortcutItem("ClearTranslations"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Find));
			fileCommands.Add(new CommandShortcutItem(AppCommands.FindNext));
			fileCommands.Add(new CommandShortcutItem(AppCommands.FindAdvanced));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Replace));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Undo));
			fileCommands.Add(new CommandShortcutItem("Redo"));
			fileCommands.Add(new CommandShortcutItem("ScopedLock"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.RunQA));
			fileCommands.Add(new CommandShortcutItem("ResolveErrorsAndWarnings"));
			fileCommands.Add(new CommandShortcutItem("ReviewDocChangesAndConflicts"));
			fileCommands.Add(new CommandShortcutItem("ClearDocumentChangeMarks"));
			fileCommands.Add(new CommandShortcutItem("ExtractTerms"));
			fileCommands.Add(new CommandShortcutItem("CommitAll"));
			fileCommands.Add(new CommandShortcutItem("FindAbbreviations"));
			fileCommands.Add(new CommandShortcutItem(AppCommands.MinVersionTrackingExportChangesToWord));
			fileCommands.Add(new CommandShortcutItem("ProjectOverview"));
			fileCommands.Add(new CommandShortcutItem("TranslationDocuments"));
			fileCommands.Add(new CommandShortcutItem("Views"));
			fileCommands.Add(new CommandShortcutItem("People"));
			fileCommands.Add(new CommandShortcutItem("ReferenceDocuments"));
			fileCommands.Add(new CommandShortcutItem("TranslationMemories"));
			fileCommands.Add(new CommandShortcutItem("Termbases"));
			fileCommands.Add(new CommandShortcutItem("Muses"));
			fileCommands.Add(new CommandShortcutItem("ProjectSettings"));
			fileCommands.Add(new CommandShortcutItem("ShowJobsForm"));
			fileCommands.Add(new CommandShortcutItem("Communication"));
			fileCommands.Add(new CommandShortcutItem("RestoreConnectionToServer"));

			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank1));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank2));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank3));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank4));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank5));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank6));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank7));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank8));
			fileCommands.Add(new CommandShortcutItem(AppCommands.AddTermToRank9));
			fileCommands.Add(new CommandShortcutItem(AppCommands.CopyFullPath));
			fileCommands.Add(new CommandShortcutItem(AppCommands.CopyRelativePath));
			fileCommands.Add(new CommandShortcutItem(AppCommands.CopyFileName));
			fileCommands.Add(new CommandShortcutItem(AppCommands.OpenLocation));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ToggleInvertedColorScheme));
			fileCommands.Add(new CommandShortcutItem(AppCommands.LinkProjectToCPQuote));
			fileCommands.Add(new CommandShortcutItem(AppCommands.UnlinkProjectFromCPQuote));
			fileCommands.Add(new CommandShortcutItem(AppCommands.DeliverProjectToCPExport));
			fileCommands.Add(new CommandShortcutItem(AppCommands.DeliverProjectToCPExternal));
			fileCommands.Add(new CommandShortcutItem(AppCommands.HeyRentaZo));
			fileCommands.Add(new CommandShortcutItem(AppCommands.LaunchProject));
			fileCommands.Add(new CommandShortcutItem(AppCommands.TurnOffAutopilot));
			fileCommands.Add(new CommandShortcutItem(AppCommands.OnlinePMOpenLocalCopy));
			fileCommands.Add(new CommandShortcutItem(AppCommands.OnlinePMCheckOutLocalCopy));
			fileCommands.Add(new CommandShortcutItem(AppCommands.OnlinePMCheckOutReadOnlyLocalCopy));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ExportDocAsHTML));
			fileCommands.Add(new CommandShortcutItem(AppCommands.SpecifyExportSettings));
			fileCommands.Add(new CommandShortcutItem(AppCommands.OpenInWebTrans));

			fileCommands.Add(new CommandShortcutItem(AppCommands.AsiaOnline));
			fileCommands.Add(new CommandShortcutItem(AppCommands.Slice));

			fileCommands.Add(new CommandShortcutItem(AppCommands.ChangeWorkflowStatus));

			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportHandoffUpdatePackage));
			fileCommands.Add(new CommandShortcutItem(AppCommands.ImportPackageIntoOpenProject));

			//translation memory context (list of commands in TMs tab)
			var tmCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.TranslationMemory] = tmCommands;
			tmCommands.Add(new CommandShortcutItem("TMImport"));
			tmCommands.Add(new CommandShortcutItem("TMExport"));
			tmCommands.Add(new CommandShortcutItem("TMProperties"));
			tmCommands.Add(new CommandShortcutItem("TMCommit"));
			tmCommands.Add(new CommandShortcutItem("TMNew"));
			tmCommands.Add(new CommandShortcutItem("TMDelete"));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMReplaceMeta));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMFlag));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMFlagAll));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMClearFlags));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMJumpToNextFlag));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMRemoveAllTags));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMRemoveSelectedTags));
			tmCommands.Add(new CommandShortcutItem("TMRemoveDuplicates"));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMFilter));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMMarkMaster));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMMarkMerge));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMMarkDelete));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMMarkSkip));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMMergeSelection));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMMergeCurrent));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMBackToNormalMode));
			tmCommands.Add(new CommandShortcutItem(AppCommands.TMFilterInSourceOrTarget));

			//termbase context (list of commands in Ter tab)
			var tbCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.Termbase] = tbCommands;
			tbCommands.Add(new CommandShortcutItem("TBNew"));
			tbCommands.Add(new CommandShortcutItem("TBDelete"));
			tbCommands.Add(new CommandShortcutItem("TBImport"));
			tbCommands.Add(new CommandShortcutItem("TBExport"));
			tbCommands.Add(new CommandShortcutItem("TBProperties"));
			tbCommands.Add(new CommandShortcutItem("TBTidyUpView"));
			tbCommands.Add(new CommandShortcutItem("TBApproveCurrentEntry"));
			tbCommands.Add(new CommandShortcutItem("TBShowEntryHistory"));
			tbCommands.Add(new CommandShortcutItem("TBRemoveDuplicates"));
			tbCommands.Add(new CommandShortcutItem("TBFilter"));
			tbCommands.Add(new CommandShortcutItem("TBMarkAsMaster"));
			tbCommands.Add(new CommandShortcutItem("TBMarkForMerge"));
			tbCommands.Add(new CommandShortcutItem("TBMarkForDelete"));
			tbCommands.Add(new CommandShortcutItem("TBMarkToSkip"));
			tbCommands.Add(new CommandShortcutItem("TBMergeAll"));
			tbCommands.Add(new CommandShortcutItem("TBMergeCurrent"));
			tbCommands.Add(new CommandShortcutItem("TBBackToNormalMode"));

			//layout context (list of commands in the Layout page)
			var layoutCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.Layout] = layoutCommands;
			layoutCommands.Add(new CommandShortcutItem(AppCommands.SynchroLink));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.CrossLink));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.Insertion));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.RemoveLink));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.ReviewLink));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.ConfirmAllAutoLinks));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.RemoveAllAutoLinks));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.RunAligner));
			layoutCommands.Add(new CommandShortcutItem(AppCommands.ExportToTM));

			//spellcheck overlay context (list of commands in spell check pane)
			var scoverlayCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.SpellCheckPane] = scoverlayCommands;
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWMovePrevious));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWMoveNext));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWIgnoreAndMove));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWAutoCorrect));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWIgnoreAll));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWRefreshData));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWExportReport));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWConfirm));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWIgnoreForRow));
			scoverlayCommands.Add(new CommandShortcutItem(AppCommands.REWConfirmWithoutUpdate));

			//find & replace in layout context (list of commands)
			var frlayoutCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.FindReplaceInLayout] = frlayoutCommands;
			frlayoutCommands.Add(new CommandShortcutItem(AppCommands.FRLMoveNext));
			frlayoutCommands.Add(new CommandShortcutItem(AppCommands.FRLMovePrevious));
			frlayoutCommands.Add(new CommandShortcutItem(AppCommands.FRLReplace));
			frlayoutCommands.Add(new CommandShortcutItem(AppCommands.FRLReplaceAll));
			frlayoutCommands.Add(new CommandShortcutItem(AppCommands.FRLConfirm));
			frlayoutCommands.Add(new CommandShortcutItem(AppCommands.FRLConfirmWithoutUpdate));

			//global context (list of commands that can be executed anytime)
			var noneCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.Global] = noneCommands;
			noneCommands.Add(new CommandShortcutItem(AppCommands.Copy));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Cut));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Paste));
			noneCommands.Add(new CommandShortcutItem("CopySelectionToTarget"));
			noneCommands.Add(new CommandShortcutItem(AppCommands.CopySourceToTarget));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Bold));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Italic));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Underline));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Superscript));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Subscript));
			noneCommands.Add(new CommandShortcutItem(AppCommands.ToggleCase));
			noneCommands.Add(new CommandShortcutItem("ShowNonPrinting"));
			noneCommands.Add(new CommandShortcutItem(AppCommands.InsertSymbol));
			noneCommands.Add(new CommandShortcutItem(AppCommands.CopyNextTagSequence));
			noneCommands.Add(new CommandShortcutItem(AppCommands.ShortInlineTags));
			noneCommands.Add(new CommandShortcutItem(AppCommands.MediumInlineTags));
			noneCommands.Add(new CommandShortcutItem(AppCommands.FilteredInlineTags));
			noneCommands.Add(new CommandShortcutItem(AppCommands.LongInlineTags));
			noneCommands.Add(new CommandShortcutItem(AppCommands.SelectAll));
			noneCommands.Add(new CommandShortcutItem(AppCommands.Concordance));
			noneCommands.Add(new CommandShortcutItem(AppCommands.MTConcordance));
			noneCommands.Add(new CommandShortcutItem(AppCommands.ConcordanceSource));
			noneCommands.Add(new CommandShortcutItem(AppCommands.ConcordanceTarget));
			noneCommands.Add(new CommandShortcutItem(AppCommands.LookupTerm));
			noneCommands.Add(new CommandShortcutItem("WebSearch"));
			noneCommands.Add(new CommandShortcutItem(AppCommands.AddTerm));
			noneCommands.Add(new CommandShortcutItem(AppCommands.QuickAddTerm));
			noneCommands.Add(new CommandShortcutItem(AppCommands.AddNonTrans));
			noneCommands.Add(new CommandShortcutItem(AppCommands.InsertAllTag));
			noneCommands.Add(new CommandShortcutItem(AppCommands.ReorderTags));
			noneCommands.Add(new CommandShortcutItem(AppCommands.RemoveAllTags));
			noneCommands.Add(new CommandShortcutItem(AppCommands.InsertNewInlineTag));
			noneCommands.Add(new CommandShortcutItem(AppCommands.EditInlineTag));
			noneCommands.Add(new CommandShortcutItem(AppCommands.QuickInsertTag));
			noneCommands.Add(new CommandShortcutItem("HorizontalEditingUp"));
			noneCommands.Add(new CommandShortcutItem("HorizontalEditingDown"));
			noneCommands.Add(new CommandShortcutItem(AppCommands.MoveSelectedWordsLeft));
			noneCommands.Add(new CommandShortcutItem(AppCommands.MoveSelectedWordsRight));
			noneCommands.Add(new CommandShortcutItem(AppCommands.DeleteToEndOfSegment));
			noneCommands.Add(new CommandShortcutItem(AppCommands.SplitSegments));
			noneCommands.Add(new CommandShortcutItem(AppCommands.JoinSegments));
			noneCommands.Add(new CommandShortcutItem(AppCommands.ToggleInsert));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChanges));

			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesShowChanges));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesFinal));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesAccept));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesAcceptAndMove));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesAcceptAll));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesReject));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesRejectAndMove));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesRejectAll));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesNext));
			noneCommands.Add(new CommandShortcutItem(AppCommands.TrackChangesPrev));

			//concordance window context (list of command in the concordance window)
			var concordanceCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.ConcordanceWindow] = concordanceCommands;
			concordanceCommands.Add(new CommandShortcutItem("AcceptAsTerm"));
			concordanceCommands.Add(new CommandShortcutItem("Drop"));
			concordanceCommands.Add(new CommandShortcutItem("SelectAllRows"));
			concordanceCommands.Add(new CommandShortcutItem("ToggleOccurrenceTBResults"));
			concordanceCommands.Add(new CommandShortcutItem("MergeCandidates"));
			concordanceCommands.Add(new CommandShortcutItem("Unmerge"));
			concordanceCommands.Add(new CommandShortcutItem("PrefixMergeHide"));
			concordanceCommands.Add(new CommandShortcutItem("HideUnhideShorter"));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.AddAsStopword));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.AddSelectionAsStopword));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.AddCandidateAsStopword));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.AddDroppedAsStopword));
			concordanceCommands.Add(new CommandShortcutItem("LookupTermsNow"));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXExportToTB));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXExportToTaas));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXRestartSession));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXMovePrevious));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXMoveNext));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXGoTo));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXFilter));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXResort));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXAddSourceAsExample));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXAddTargetAsExample));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXGoToNextCandidate));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXGoToPreviousCandidate));
			concordanceCommands.Add(new CommandShortcutItem(AppCommands.TEXAddAsTarget));

			//translation editor context (list of commands)
			var teditCommands = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.TranslationEditor] = teditCommands;
			teditCommands.Add(new CommandShortcutItem("ChangeSegmentStatus"));
			teditCommands.Add(new CommandShortcutItem("RunRegexTagger"));
			teditCommands.Add(new CommandShortcutItem("AutocorrectConfig"));
			teditCommands.Add(new CommandShortcutItem("AutoPropagationConfig"));
			teditCommands.Add(new CommandShortcutItem("AutoLookupInsert"));
			teditCommands.Add(new CommandShortcutItem("PredictiveTypingConfig"));
			teditCommands.Add(new CommandShortcutItem("EditSource"));
			teditCommands.Add(new CommandShortcutItem("RevertSource"));
			teditCommands.Add(new CommandShortcutItem("LockUnlock"));
			teditCommands.Add(new CommandShortcutItem("InsertCurrentHit"));
			teditCommands.Add(new CommandShortcutItem("InsertAssembledHit"));
			teditCommands.Add(new CommandShortcutItem(AppCommands.HitEdit));
			teditCommands.Add(new CommandShortcutItem(AppCommands.HitDelete));
			teditCommands.Add(new CommandShortcutItem("ScanSegment"));
			teditCommands.Add(new CommandShortcutItem("Confirm"));
			teditCommands.Add(new CommandShortcutItem("ConfirmWithoutUpdate"));
			teditCommands.Add(new CommandShortcutItem("RoleTranslator"));
			teditCommands.Add(new CommandShortcutItem("RoleReviewer1"));
			teditCommands.Add(new CommandShortcutItem("RoleReviewer2"));
			teditCommands.Add(new CommandShortcutItem("MarkSelectedText"));
			teditCommands.Add(new CommandShortcutItem("AddComment"));
			teditCommands.Add(new CommandShortcutItem("EditWarnings"));
			teditCommands.Add(new CommandShortcutItem("Spelling"));
			teditCommands.Add(new CommandShortcutItem("Reject"));
			teditCommands.Add(new CommandShortcutItem("ToggleAutoPropagateEnable"));
			teditCommands.Add(new CommandShortcutItem("RowHistory"));
			teditCommands.Add(new CommandShortcutItem("RevertOldVersion"));
			teditCommands.Add(new CommandShortcutItem(AppCommands.MinVersionTrackingOff));
			teditCommands.Add(new CommandShortcutItem(AppCommands.MinVersionTrackingLastReceived));
			teditCommands.Add(new CommandShortcutItem(AppCommands.MinVersionTrackingLastDelivered));
			teditCommands.Add(new CommandShortcutItem(AppCommands.MinVersionTrackingLastInsertedMatch));
			teditCommands.Add(new CommandShortcutItem(AppCommands.MinVersionTrackingCustomMinor));
			teditCommands.Add(new CommandShortcutItem(AppCommands.TagInsertionMode));
			teditCommands.Add(new CommandShortcutItem(AppCommands.AddAbbreviation));
			teditCommands.Add(new CommandShortcutItem(AppCommands.GoToSegment));
			teditCommands.Add(new CommandShortcutItem("GoToSegmentSettings"));
			teditCommands.Add(new CommandShortcutItem("SelectAllSegments"));

			teditCommands.Add(new CommandShortcutItem(AppCommands.ResetCurrentLayout));
			teditCommands.Add(new CommandShortcutItem(AppCommands.SwitchToNextLayout));
			teditCommands.Add(new CommandShortcutItem(AppCommands.LayoutDefault));
			teditCommands.Add(new CommandShortcutItem(AppCommands.LayoutResultsOnTop));
			teditCommands.Add(new CommandShortcutItem("ActiveRowAnywhere"));
			teditCommands.Add(new CommandShortcutItem("ActiveRowMiddleLeftRight"));
			teditCommands.Add(new CommandShortcutItem("ActiveRowHorizontal"));
			teditCommands.Add(new CommandShortcutItem("Highlights"));
			teditCommands.Add(new CommandShortcutItem("TooltipsForMarkedText"));
			teditCommands.Add(new CommandShortcutItem("OnTheFlySpelling"));
			teditCommands.Add(new CommandShortcutItem(AppCommands.ShowViewPane));
			teditCommands.Add(new CommandShortcutItem("SwitchPaneContent"));
			teditCommands.Add(new CommandShortcutItem(AppCommands.ShowPreviewOnViewPane));
			teditCommands.Add(new CommandShortcutItem("ShowErrorWarningOnViewPane"));
			teditCommands.Add(new CommandShortcutItem("ShowActiveCommentsOnViewPane"));
			teditCommands.Add(new CommandShortcutItem(AppCommands.RunAntidoteCorrector));
			teditCommands.Add(new CommandShortcutItem("DynamicFilter"));
			teditCommands.Add(new CommandShortcutItem("MoveUpInHits"));
			teditCommands.Add(new CommandShortcutItem("MoveDownInHits"));
			teditCommands.Add(new CommandShortcutItem("DisplayAllHits"));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit1));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit2));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit3));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit4));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit5));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit6));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit7));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit8));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit9));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit10));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit11));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit12));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit13));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit14));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit15));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit16));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit17));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit18));
			teditCommands.Add(new CommandShortcutItem(AppCommands.InsertHit19));
			teditCommands.Add(new CommandShortcutItem("SaveAll"));

			var symbols = new List<ShortcutItem>();
			commandShortcutContexts[ShortcutContext.Symbol] = symbols;
			// User-assigned symbols are not listed here; GetShortcutEditorContent merges them with
			// these built-in ones.
			foreach (int builtInSymbol in KeyboardShortcutDataEx.BuiltInSymbols)
			{
				symbols.Add(new SymbolShortcutItem(builtInSymbol));
			}

			var tags = new List<ShortcutItem>();
			// Left empty; tag shortcuts come only from the loaded resource.
			commandShortcutContexts[ShortcutContext.Tag] = tags;
		}

		/// <summary>
		/// Does nothing on the first load, when the live list is still null. Later it blanks the
		/// shortcut text of each command in the previous list, so a removed shortcut no longer
		/// shows in tooltips; commands without a Command object are skipped.
		/// </summary>
		private void clearShortcutTooltips()
		{
			if (shortcutList != null)
			{
				foreach (CommandShortcutItem cs in shortcutList.CommandItems)
				{
					Command c = CommandManager.Instance.GetCommand(cs.CommandId);
					if (c != null)
					{
						c.UpdateShortcutKeyText(string.Empty);
					}
				}
			}
		}

		/// <summary>
		///  This method tells which context does a command belong to.
		/// </summary>
		/// <param name="commandId">command id</param>
		/// <returns>ShortcutContext type</returns>
		internal ShortcutContext GetShortcutContextById(string commandId)
		{
			// Returns the key of the first context whose command items contain the ID, in the
			// dictionary's enumeration order.
			foreach (var context in commandShortcutContexts)
			{
				if (context.Value.OfType<CommandShortcutItem>().Any(s => s.CommandId == commandId))
				{
					return context.Key;
				}
			}
			// HandleKeyDown treats Unknown like Global and dispatches the command in any window.
			return ShortcutContext.Unknown;
		}

		/// <summary>
		/// Asks the client resource manager whether the stored data is newer than the live list's
		/// timestamp, and reloads only then; needs a prior load, since it reads the live list's
		/// timestamp.
		/// </summary>
		public void RefreshResource()
		{
			var updateRequested = GlobalServiceManager.Instance.BaseServices.ClientResourceManager
				.IsNewVersionOfDataAvailable(currentShortcutResource.Url, currentShortcutResource.Guid, shortcutList.Timestamp);

			if (updateRequested)
			{
				initAfterCommandsCreated();
			}
		}

		/// <summary>
		/// Only a Reset event selects a resource again and reloads; a null selection throws
		/// ApplicationException. Every event, Reset or not, ends by saving the registry's
		/// application settings.
		/// </summary>
		private void shortcutResourceRegistry_ListChanged(ProjectResourceRegistry sender, string objectId, ResourceRef changedResource, ProjectResourceRegistry.ResourceChangeEvent changeEvent)
		{
			if (changeEvent == ProjectResourceRegistry.ResourceChangeEvent.Reset)
			{
				currentShortcutResource = shortcutResourceRegistry.GetSingleResource();
				if (currentShortcutResource == null)
				{
					throw new ApplicationException("The application default keyboard shourtcuts could not be loaded. This should not happen.");
				}
				initAfterCommandsCreated();
			}
			shortcutResourceRegistry.SaveApplicationSettings();
		}

		/// <summary>
		/// Opens the resource, reads its data and casts it to KeyboardShortcutDataEx. The finally
		/// block closes the resource only when opening succeeded, and any exception from opening or
		/// reading reaches the caller.
		/// </summary>
		private KeyboardShortcutDataEx loadShortcuts()
		{
			var resourceOpen = false;
			try
			{
				KeyboardShortcutDataEx shortcutRsrc;
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(currentShortcutResource.Url, "KeyboardShortcuts2", currentShortcutResource.Guid);
				resourceOpen = true;
				shortcutRsrc = (KeyboardShortcutDataEx)GlobalServiceManager.Instance.BaseServices.ClientResourceManager.GetData(currentShortcutResource.Url, "KeyboardShortcuts2", currentShortcutResource.Guid);
				return shortcutRsrc;
			}
			finally
			{
				if (resourceOpen)
				{
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(currentShortcutResource.Url, currentShortcutResource.Guid);
				}
			}
		}

		/// <summary>
		/// Writes the live list into the current resource, opening and closing it the same way as
		/// loadShortcuts.
		/// </summary>
		private void saveCurrentKeyboardShortcutSettings()
		{
			var resourceOpen = false;
			try
			{
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(currentShortcutResource.Url, "KeyboardShortcuts2", currentShortcutResource.Guid);
				resourceOpen = true;
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.SaveData(currentShortcutResource.Url, "KeyboardShortcuts2", currentShortcutResource.Guid, shortcutList);
			}
			finally
			{
				if (resourceOpen)
				{
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(currentShortcutResource.Url, currentShortcutResource.Guid);
				}
			}
		}

		/// <summary>
		/// Performs the same open, save and close steps on the live list as
		/// saveCurrentKeyboardShortcutSettings.
		/// </summary>
		private void saveCurrentShortcutSettings()
		{
			var resourceOpen = false;
			try
			{
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.OpenResource(currentShortcutResource.Url, "KeyboardShortcuts2", currentShortcutResource.Guid);
				resourceOpen = true;
				GlobalServiceManager.Instance.BaseServices.ClientResourceManager.SaveData(currentShortcutResource.Url, "KeyboardShortcuts2", currentShortcutResource.Guid, shortcutList);
			}
			finally
			{
				if (resourceOpen)
				{
					GlobalServiceManager.Instance.BaseServices.ClientResourceManager.CloseResource(currentShortcutResource.Url, currentShortcutResource.Guid);
				}
			}
		}

		/// <summary>
		/// A reserved shortcut without keys is ignored and never added to the list.
		/// </summary>
		internal void addReservedShortcut(ReservedShortcut rs)
		{
			if (rs.Keys == System.Windows.Forms.Keys.None)
			{
				return;
			}
			reservedShortcuts.Add(rs);
		}

		/// <summary>
		/// Delegates to CommandManager, which builds the reserved shortcuts that are not tied to a
		/// menu.
		/// </summary>
		private ReservedShortcutList createNonMenuReservedShortcuts()
		{
			return CommandManager.Instance.createNonMenuReservedShortcuts();
		}

		/// <summary>
		/// Always adds the item to the live list and always returns true. A command item whose ID
		/// has no Command object is recorded in currentUnknownCommandShortcuts; otherwise that
		/// command's tooltip text is set to the key text. Symbol and tag items are only added.
		/// </summary>
		private bool addCommandShortcutIfCommandExists(ShortcutItem cs)
		{
			shortcutList.Add(cs);
			var cmdShortcut = cs as CommandShortcutItem;
			if (cmdShortcut != null)
			{
				var c = CommandManager.Instance.GetCommand(cmdShortcut.CommandId);
				if (c == null)
				{
					currentUnknownCommandShortcuts.Add(cmdShortcut);
				}
				else
				{
					c.UpdateShortcutKeyText(cs.ShortcutKey.ToString());
				}
			}
			return true;
		}

		/// <summary>
		/// A bare Escape always yields a single synthetic EscapePressed item. Otherwise it returns
		/// every live item on the key combination, minus commands listed in
		/// unknownCommandShortcuts. For example an unknown command on Ctrl+Q leaves no match for
		/// Ctrl+Q. Before the first GetShortcutEditorContent call that list is empty and nothing is
		/// removed.
		/// </summary>
		private List<ShortcutItem> findAllCommandShortcuts(ShortcutKey sk)
		{
			if (sk.CombinedKeys == Keys.Escape)
			{
				return new List<ShortcutItem> { new CommandShortcutItem(AppCommands.EscapePressed, new ShortcutKey(Keys.Escape)) };
			}

			var shortcuts = this.shortcutList.FindAll(sk.CombinedKeys);
			foreach (var command in unknownCommandShortcuts)
			{
				shortcuts.RemoveAll(s => s is CommandShortcutItem && ((CommandShortcutItem)s).CommandId == command.CommandId);
			}
			return shortcuts;
		}

		/// <summary>
		/// Runs only when the store reports data newer than the loaded timestamp, then pushes the
		/// key texts of a clone of the live list to the matching commands.
		/// </summary>
		private void updateMenuShortcutText()
		{
			if (GlobalServiceManager.Instance.BaseServices.ClientResourceManager
				.IsNewVersionOfDataAvailable(currentShortcutResource.Url, currentShortcutResource.Guid, shortcutList.Timestamp))
			{
				CommandManager cm = CommandManager.Instance;
				foreach (CommandShortcutItem commandShortcut in CommandShortcutList.CommandItems)
				{
					Command cmd = cm.GetCommand(commandShortcut.CommandId);
					if (cmd != null)
					{
						cmd.UpdateShortcutKeyText(commandShortcut.ShortcutKey.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Creates the basic property form for the shortcut resource type with the given info,
		/// commit handler, mode and server URL.
		/// </summary>
		protected RentaZo.Controls.ResFx.ILightResourcePropertyForm CreatePropertyForm(ResourceInfo info,
			RentaZo.Controls.ResFx.CommitPropertyChangesDelegate<ResourceInfo> handleCommit,
			RentaZo.Controls.ResFx.ShowModeEnum showMode,
			string urlOfServer,
			RentaZo.Controls.ShareRemoveModes shareRemoveMode)
		{
			var form = new RentaZo.Controls.ResFx.BasicResourcePropertyForm(
				"KeyboardShortcuts2",
				info,
				handleCommit,
				showMode,
				urlOfServer,
				null,
				false);
			return form;
		}

		#region Special chars customization

		/// <summary>
		/// With save on, the current resource is checked first: a missing info stops silently, a
		/// default resource asks to be cloned and stops on No or a cancelled clone, and a read-only
		/// resource shows a message and stops. The symbol dialog then edits a clone. With OK and
		/// changes it saves to the resource and reloads; with save off the edits are copied back
		/// into editorContent.
		/// </summary>
		public void CustomizeSymbolShortcuts(ShortcutEditorViewModel editorContent, bool save)
		{
			if (save)
			{
				var resourceInfo = ClientResourceManager.Instance.GetResourceInfo(currentShortcutResource.Url,
							"KeyboardShortcuts2", currentShortcutResource.Guid);
				if (resourceInfo == null)
				{
					return;
				}

				if (resourceInfo.IsDefault)
				{
					if (MessageBox.Show(RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CloneInsteadOfEdit"),
							RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CannotEdit.Caption"),
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Question) != DialogResult.Yes)
					{
						return;
					}

					// A default resource cannot be edited in place; a successful clone becomes the
					// registry's resource before the dialog opens.
					if (!cloneAndSetShortcutResource(resourceInfo))
					{
						return;
					}
				}
				else if (resourceInfo.IsReadonly)
				{
					MessageBox.Show(RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CanNotEditReadonly"),
							RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.CannotEdit.Caption"),
							MessageBoxButtons.OK,
							MessageBoxIcon.Information);
					return;
				}
			}

			// The dialog gets a clone, so cancelling or closing without changes leaves
			// editorContent untouched.
			using (var isf = new InsertSymbolForm(editorContent.Clone()))
			{
				if (isf.ShowDialog() == DialogResult.OK && isf.HasChanges)
				{
					if (save)
					{
						try
						{
							// GetResourceData with no resource merges the dialog content into a
							// copy of the live list, carrying along the unknown command shortcuts.
							var result = ClientResourceManager.Instance.SaveData(currentShortcutResource.Url,
								"KeyboardShortcuts2", currentShortcutResource.Guid, GetResourceData(isf.ShortcutEditorContent));
							// ChangedBeforeCommit is shown to the user as information, and the
							// method goes on to refresh.
							if (result == SaveResult.ChangedBeforeCommit)
							{
								string commitInterference = ResourceUI.GetMessageRT(ResourceUI.Msgs.ChangedBeforeCommit, "AllResources");
								MessageBox.Show(commitInterference, AppDefines.AppName,
									MessageBoxButtons.OK, MessageBoxIcon.Information);
							}
							// Reloads only if the store now reports data newer than the live
							// list's timestamp.
							RefreshResource();
						}
						catch (Exception ex)
						{
							// Any failure while saving or refreshing is passed to the exception
							// handler with the edit-save message resource ID.
							ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "BasicResourceControl.Messages.EditSaveFailed", true);
						}
					}
					else
					{
						// Without saving, the edited content is merged into the caller's view
						// model in place.
						saveShortcutEditorContent(isf, editorContent);
					}
				}
			}
		}

		/// <summary>
		/// Returns false for a null info or a cancelled form and throws NotSupportedException for a
		/// resource that is not local. The copy gets a copy name, is made writable and has its
		/// description cleared. The form's commit handler performs the clone; after OK, a remote
		/// target gets remote info and fresh properties, and the registry entry is swapped for the
		/// new resource.
		/// </summary>
		private bool cloneAndSetShortcutResource(ResourceInfo resourceInfo)
		{
			if (resourceInfo == null)
			{
				return false;
			}
			if (!resourceInfo.IsLocal())
			{
				throw new NotSupportedException("Cloning a resource on remote server that is not the selected server is not supported.");
			}

			var copy = resourceInfo.Clone();

			copy.Name = ResourceUI.GetCopyName(copy.Name);
			copy.IsReadonly = false;
			copy.Description = String.Empty;

			using (var f = CreatePropertyForm(copy,
				commitResourceClone,
				RentaZo.Controls.ResFx.ShowModeEnum.Clone,
				copy.Url,
				RentaZo.Controls.ShareRemoveModes.None))
			{
				// ShowDialog on this form returns a bool, and false means the clone was cancelled.
				if (!f.ShowDialog())
				{
					return false;
				}

				ResourceInfoGui infoGui = GuiFactory.ConvertToGui<ResourceInfoGui>(f.ResourceInfo);

				// The clone is tied to its server only when the form's server URL is not the local
				// computer.
				if (!Defines.IsMyComputerUrl(f.ServerUrl))
				{
					f.ResourceInfo.RemoteInfo = new RemoteResourceInfo(f.ServerUrl);
				}
				if (!Defines.IsMyComputerUrl(f.ServerUrl))
				{
					ClientResourceManager.Instance.GetLatestProps(f.ServerUrl, "KeyboardShortcuts2", new List<Guid> { f.ResourceInfo.Guid });
				}

				// Removes the entry with the copy's Url and Guid, then adds the resource the form
				// produced.
				shortcutResourceRegistry.RemoveFromProject(copy.Url, copy.Guid);
				shortcutResourceRegistry.AddToProject(infoGui.ResourceInfo);

				infoGui.SelectionState = SelectionState.Selected;
			}

			return true;
		}

		/// <summary>
		/// Runs the actual clone of the resource info when the property form commits, and always
		/// reports success.
		/// </summary>
		private bool commitResourceClone(RentaZo.Controls.ResFx.IResourcePropertyForm<ResourceInfo> propDlg)
		{
			RentaZo.Controls.ResFx.ClientResourceManager.Instance.CloneResource("KeyboardShortcuts2", propDlg.ResourceInfo);
			return true;
		}

		/// <summary>
		/// Gives an empty string when there is no inventory, when the code point is missing, or
		/// when the entry's Name is null.
		/// </summary>
		private string getSymbolDescription(int codePoint, UnicodeInventory unicodeInventory)
		{
			String description = string.Empty;
			if (unicodeInventory != null && unicodeInventory.UnicodeCharsByCodePoint.ContainsKey(codePoint))
			{
				description = unicodeInventory.UnicodeCharsByCodePoint[codePoint].Name;
			}
			return description ?? string.Empty;
		}

		/// <summary>
		/// Loads three data files from the client app folder under the common application data
		/// directory on each call. A missing file is rethrown as a new FileNotFoundException that
		/// wraps the first one; other exceptions pass through unchanged.
		/// </summary>
		private UnicodeInventory getUnicodeInventory()
		{
			var unicodeInventory = new UnicodeInventory();
			string commonDir = Environment.GetFolderPath(
				Environment.SpecialFolder.CommonApplicationData);
			string directoryPath = Path.Combine(commonDir, AppDefines.ClientAppDirName);
			try
			{
				unicodeInventory.LoadJamoShortNamesFromUCBFile(Path.Combine(directoryPath, "UnicodeJamo.dat"));
				unicodeInventory.LoadInventoryFromUCBFiles(
					Path.Combine(directoryPath, "UnicodeBlocks.dat"),
					Path.Combine(directoryPath, "UnicodeData.dat"));

				return unicodeInventory;
			}
			catch (FileNotFoundException fnfe)
			{
				throw new FileNotFoundException("UCB files not found.", fnfe);
			}
		}

		/// <summary>
		/// Merges the dialog's edits into target: symbols are matched by SymbolId, other contexts
		/// by position. Matched symbols take the edited key, and a non-built-in symbol whose key is
		/// now None is removed. A symbol with no match is added with its description. Finally the
		/// target's unknown shortcuts are replaced by the dialog's.
		/// </summary>
		private void saveShortcutEditorContent(InsertSymbolForm isf, ShortcutEditorViewModel target)
		{
			for (var k = 0; k < isf.ShortcutEditorContent.ShortcutContexts.Count; k++)
			{
				var source = isf.ShortcutEditorContent.ShortcutContexts[k];
				if (source.Context == ShortcutContext.Symbol)
				{
					foreach (SymbolShortcutViewModel symbol in source.Resources)
					{
						var targetItem = target.SymbolShortcuts.Resources.FirstOrDefault(
							r => (r as SymbolShortcutViewModel).SymbolId == symbol.SymbolId);
						if (targetItem != null)
						{
							targetItem.AssignedShortcutKey = symbol.AssignedShortcutKey;
							if (!symbol.IsBuiltIn)
							{
								// Built-in symbols stay listed even when left without a key; only
								// user-added ones are dropped.
								if (symbol.AssignedShortcutKey.CombinedKeys == Keys.None)
								{
									target.SymbolShortcuts.Resources.Remove(targetItem);
								}
							}
						}
						else
						{
							// A symbol with no counterpart in target is new in the dialog and is
							// added with the dialog's description and key.
							var desc = isf.GetSymbolDescription(symbol.SymbolId);
							target.SymbolShortcuts.AddSymbolItem(symbol.SymbolId, desc, symbol.AssignedShortcutKey);
						}
					}
				}
				else
				{
					for (var i = 0; i < source.ResourceCount; i++)
					{
						// Pairs contexts and entries by index, which holds because the dialog
						// content was cloned from target.
						target.ShortcutContexts[k].Resources[i].AssignedShortcutKey = source.Resources[i].AssignedShortcutKey;
					}
				}
			}

			// The target's unknown shortcuts are cleared and refilled from the dialog, never
			// merged.
			target.UnknownShortcuts.Clear();
			target.UnknownShortcuts.AddRange(isf.ShortcutEditorContent.UnknownShortcuts);
		}

		#endregion //Special chars customization

	}
}
