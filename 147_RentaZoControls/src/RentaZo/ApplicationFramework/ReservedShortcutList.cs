/*
 * Holds read-only records that pair a command id and display texts with a Windows Forms key
 * combination, in a list searchable by key; CommandManager's default
 * createNonMenuReservedShortcuts returns null rather than an empty list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace RentaZo.ApplicationFramework
{
    public class ReservedShortcut
    {
        public readonly string CommandId;
        public readonly Keys Keys;
        public readonly string DisplayCategory;
        public readonly string DisplayName;

        public ReservedShortcut(string commandId, Keys keys, string displayCategory, string displayName)
        {
            CommandId = commandId;
            Keys = keys;
            DisplayCategory = displayCategory;
            DisplayName = displayName;
        }
    }

    public class ReservedShortcutList : List<ReservedShortcut>
    {
        /// <summary>
        /// Compares the whole Keys value, modifier bits included, and returns the first match in
        /// list order, or null.
        /// </summary>
        public ReservedShortcut FindByKey(Keys keys)
        {
            foreach (var item in this)
            {
                if (item.Keys == keys)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
