/*
 * Holds command-to-key bindings that can be copied, sorted by combined key value, searched by key
 * and pruned of a fixed set of command ids. CommandShortcut pairs one command id with a
 * ShortcutKey, and CommandShortcutList owns a private list of them that it exposes as an
 * IEnumerable. Find binary-searches with the same comparer that SortByKeys uses, so SortByKeys
 * must run after the last change; FindAll scans linearly and needs no order.
 */
using RentaZo.Common.Models;
using System;
using System.Collections.Generic;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
	[Serializable]
	public class CommandShortcut
	{
		private string commandId;
		private ShortcutKey shortcutKey;

		/// <summary>
		/// Leaves both fields unset; Find builds its search probe from this constructor.
		/// </summary>
		public CommandShortcut()
		{
		}

		public CommandShortcut(string commandId, ShortcutKey shortcutKey)
		{
			this.commandId = commandId;
			this.shortcutKey = shortcutKey;
		}

		public string CommandId
		{
			get
			{
				return commandId;
			}

			set
			{
				commandId = value;
			}
		}

		public ShortcutKey ShortcutKey
		{
			get
			{
				return shortcutKey;
			}

			set
			{
				shortcutKey = value;
			}
		}

		public void SetShortcutKeys(Keys keys)
		{
			shortcutKey.CombinedKeys = keys;
		}

		/// <summary>
		/// The new instance receives the commandId and shortcutKey values this one holds.
		/// </summary>
		public CommandShortcut Clone()
		{
			return new CommandShortcut(commandId, shortcutKey);
		}
    }

	[Serializable]
	public class CommandShortcutList : IDataWithTimestamp
	{
        private List<CommandShortcut> items = new List<CommandShortcut>();
        public CommandShortcutList()
		{
        }

		public IEnumerable<CommandShortcut> Items { get { return this.items; } }

		
        public void Add(string commandId, ShortcutKey shortcutKey)
        {
            this.items.Add(new CommandShortcut(commandId, shortcutKey));
        }

        public void Add(CommandShortcut cs)
        {
            this.items.Add(cs);
        }

        public void AddRange(IEnumerable<CommandShortcut> css)
        {
            this.items.AddRange(css);
        }

        public void ClearItems()
        {
            this.items.Clear();
        }

        /// <summary>
        /// Clones each entry through CommandShortcut.Clone and keeps list order; Timestamp is not
        /// copied.
        /// </summary>
        public CommandShortcutList Clone()
        {
            var result = new CommandShortcutList();
            foreach (var item in this.items)
            {
                var csClone = item.Clone();
                result.items.Add(csClone);
            }
            return result;
        }

        public void SortByKeys()
        {
            this.items.Sort(comparerByKeys);
        }
        /// <summary>
        /// One shared comparer, so SortByKeys and Find agree on the ordering by CombinedKeys.
        /// </summary>
        private static readonly ComparerByKeys comparerByKeys = new ComparerByKeys();

        class ComparerByKeys : IComparer<CommandShortcut>
        {
            public int Compare(CommandShortcut x, CommandShortcut y)
            {
                var compkey = x.ShortcutKey;
                return compkey.CombinedKeys.CompareTo(y.ShortcutKey.CombinedKeys);
            }
        }

        /// <summary>
        /// Valid only after SortByKeys, since BinarySearch on an unsorted list can miss an existing
        /// entry. With several entries on the same keys it returns any one of them, and it returns
        /// null when none matches.
        /// </summary>
        public CommandShortcut Find(Keys keys)
        {
            var looking4 = new CommandShortcut();
            looking4.SetShortcutKeys(keys);
            var index = this.items.BinarySearch(looking4, comparerByKeys);
            if (index >= 0)
                return this.items[index];
            return null;
        }

        /// <summary>
        /// Returns every entry whose CombinedKeys equals keys, in list order, or an empty list.
        /// </summary>
        public List<CommandShortcut> FindAll(Keys keys)
        {
            return this.items.FindAll(cs => cs.ShortcutKey.CombinedKeys.Equals(keys));
        }

        /// <summary>
        /// Removes each entry whose id is one of five fixed command ids. Matches are gathered first
        /// and removed afterwards, because removing from items inside its own foreach would throw.
        /// </summary>
        public void DropNonExistentShortcuts()
        {
            List<CommandShortcut> toDelete = new List<CommandShortcut>();
            foreach (CommandShortcut item in items)
            {
                if (item.CommandId == "HorizontalEditingPageUp"
                    || item.CommandId == "HorizontalEditingPageDown")
                {
                    toDelete.Add(item);
                }
                
                if (item.CommandId == "ShowAllHits")
                {
                    toDelete.Add(item);
                }
                
                if (item.CommandId == "LockSpec" || item.CommandId == "UnlockSpec")
                {
                    toDelete.Add(item);
                }
            }

            foreach (var item in toDelete)
            {
                items.Remove(item);
            }
        }

        #region IDataWithTimestamp Members

        public DateTime Timestamp { get; set; }
        public object Data { get { return this; } }

        #endregion
    }

}
