/*
 * Holds keyboard shortcuts in a serializable list of CommandShortcut items, converts it into the
 * common-library list type, and copies it item by item. Lookup is a binary search on
 * ShortcutKey.CombinedKeys, so SortByKeys must run after the last change and before Find. Every
 * Find call reuses the one stored findItem as its probe.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.LightResources.KeyboardShortcuts;

namespace RentaZo.Project.Migration
{
    [Serializable]
    public class CommandShortcutList : List<CommandShortcut>
    {
        CommandShortcut findItem = new CommandShortcut();

        public CommandShortcutList() { }

        /// <summary>
        /// Builds a new common-library list and adds this list's items to it in their current
        /// order.
        /// </summary>
        public RentaZo.Common.LightResources.KeyboardShortcuts.CommandShortcutList Convert() {
            RentaZo.Common.LightResources.KeyboardShortcuts.CommandShortcutList csl = new RentaZo.Common.LightResources.KeyboardShortcuts.CommandShortcutList();
            csl.AddRange(this);
            return csl;
        }

        public void Add(string commandId, ShortcutKey shortcutKey)
        {
            Add( new
                CommandShortcut(commandId, shortcutKey)
                );
        }
        /// <summary>
        /// Creates a deep copy of the current object.
        /// </summary>
        /// <returns></returns>
        public CommandShortcutList Clone()
        {
            CommandShortcutList res = new CommandShortcutList();
            foreach (CommandShortcut cs in this)
            {
                CommandShortcut newCs = cs.Clone();
                res.Add(newCs);
            }
            return res;
        }

        private static ComparerByKeys comparerByKeys = new ComparerByKeys();
        private class ComparerByKeys: IComparer<CommandShortcut>
        {
            public int Compare(CommandShortcut x, CommandShortcut y) {
                return x.ShortcutKey.CombinedKeys.CompareTo(y.ShortcutKey.CombinedKeys);
            }
        }
        public void SortByKeys() {
            this.Sort(comparerByKeys);
        }
        /// <summary>
        /// Returns the matching entry, or null when no entry has these keys. If several entries
        /// share the same keys, any one of them may come back.
        /// </summary>
        public CommandShortcut Find(Keys keys)
        {
            findItem.SetShortcutKeys(keys);
            int n = this.BinarySearch(findItem, comparerByKeys);
            if (n >= 0)
            {
                return this[n];
            }
            return null;
        }

    }

}
