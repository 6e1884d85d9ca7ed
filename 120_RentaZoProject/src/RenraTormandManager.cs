/*
 * Builds the command manager for the main ribbon window and supplies the three shortcut sets that
 * the base CommandManager asks for through its overridable factory methods. The two default
 * shortcut lists come from the shared ResourceManager, each from its own resource handler. The
 * reserved list is built in code: each call builds a new list that blocks forty Ctrl-based digit
 * combinations, all under one translation category and one command name. The base class decides
 * when these factories are called.
 */
using RentaZo.Common;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common.ResFx;
using RentaZo.Common.LightResources;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using Keys = System.Windows.Forms.Keys;

namespace RentaZo.Project
{
	public class RenraTormandManager : CommandManager
	{
		/// <summary>
		/// Only forwards the main window to the base class and adds no state of its own.
		/// </summary>
		public RenraTormandManager(RibbonCommandForm mainWindow)
			: base(mainWindow)
		{
		}

		/// <summary>
		/// The handler registered as "KeyboardShortcuts" creates the default object, and the direct
		/// cast throws InvalidCastException if that handler returns anything other than a
		/// CommandShortcutList.
		/// </summary>
		protected override CommandShortcutList createDefaultShortcutList()
		{
			return (CommandShortcutList)ResourceManager.Instance.GetHandler("KeyboardShortcuts").CreateDefaultResourceObject(null);
		}

		/// <summary>
		/// Same pattern as the default list, but it reads the separate "KeyboardShortcuts2" handler
		/// and casts the result to KeyboardShortcutDataEx.
		/// </summary>
		protected override KeyboardShortcutDataEx createDefaultContextShortcutList()
		{
			return (KeyboardShortcutDataEx)ResourceManager.Instance.GetHandler("KeyboardShortcuts2").CreateDefaultResourceObject(null);
		}

		/// <summary>
		/// Each call returns a new list, so changing a returned list does not affect the next call.
		/// </summary>
		protected override ReservedShortcutList createNonMenuReservedShortcuts()
		{
			ReservedShortcutList list = new ReservedShortcutList();

			// Both localized strings are fetched once and shared by every entry, so all forty
			// reserved keys appear under the same category and command name.
			string category = RentaZoResourceManager.Instance.GetString("CommandCategory.Translation");
			string translationEditor = RentaZoResourceManager.Instance.GetString("CommandName.InsertHit");

			// The top-row digits are written as OR-ed Keys flags: ShiftKey (0x10) | Space (0x20)
			// gives 0x30, which is Keys.D0, so this entry is Ctrl+0. The next line is the
			// number-pad equivalent.
			list.Add(new ReservedShortcut("", Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad0 | Keys.Control, category, translationEditor));
			// Each digit takes four entries in this order: Ctrl+digit, Ctrl+NumPad digit,
			// Ctrl+Shift+digit and Ctrl+Shift+NumPad digit.
			list.Add(new ReservedShortcut("", Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad0 | Keys.Shift | Keys.Control, category, translationEditor));
			// Adding LButton (0x01) to 0x30 gives 0x31, which is Keys.D1. RButton (0x02), MButton
			// (0x04) and their combinations raise the value in the same way through D2 to D7.
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad1 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad1 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad2 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad2 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad3 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad3 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad4 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad4 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad5 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad5 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad6 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad6 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad7 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.RButton | Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad7 | Keys.Shift | Keys.Control, category, translationEditor));
			// Back (0x08) plus 0x30 gives 0x38, which is Keys.D8, and adding LButton on the
			// entries below gives 0x39, which is Keys.D9.
			list.Add(new ReservedShortcut("", Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad8 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad8 | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad9 | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.LButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.Shift | Keys.Control, category, translationEditor));
			list.Add(new ReservedShortcut("", Keys.NumPad9 | Keys.Shift | Keys.Control, category, translationEditor));

			// The list holds forty entries: ten digits, each with four combinations.
			return list;
		}
	}
}
