/*
 * Stores keyboard shortcuts of several kinds (command, symbol, tag and unknown) as ShortcutItem
 * objects and answers lookups by key combination. KeyboardShortcutData keeps a single list and
 * ignores tag items. KeyboardShortcutDataEx keeps known and unknown items in two runtime lists
 * that are not serialized, plus a serialized list of PersistedShortcutItem entries converted
 * through ShortcutSerializationHelper. The persisted-data constructor rebuilds the runtime lists
 * from that list, RefreshPersistedList rebuilds it from the runtime lists, and ValidateSave merges
 * unknown and tag shortcuts from earlier data when editedVersion is below targetVersion.
 */
using RentaZo.Common.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    public class KeyboardShortcutData : IDataWithTimestamp
    {
        List<ShortcutItem> items = [];

        public KeyboardShortcutData()
        {
        }

        /// <summary>
        /// Yields through an iterator, so callers cannot cast the sequence back to the list, and it
        /// reflects the list at enumeration time.
        /// </summary>
        public IEnumerable<ShortcutItem> Items
        {
            get
            {
                foreach (var item in items) yield return item;
            }
        }

        /// <summary>
        /// These filters are lazy and run over items again on every enumeration.
        /// </summary>
        public IEnumerable<CommandShortcutItem> CommandItems => items.OfType<CommandShortcutItem>();

        public IEnumerable<SymbolShortcutItem> SymbolItems => items.OfType<SymbolShortcutItem>();

        /// <summary>
        /// This is a comparer which compares shortcut keys. It should be only used after
        /// shortcutdata has been fully populated
        /// </summary>
        static readonly ShortcutItemComparer comparerByKeys = new();

        #region methods to create data
        public void Add(string commandId, ShortcutKey shortcutKey)
        {
            this.items.Add(new CommandShortcutItem(commandId, shortcutKey));
        }

        public void Add(int symbolId, ShortcutKey shortcutKey)
        {
            this.items.Add(new SymbolShortcutItem(symbolId, shortcutKey));
        }

        /// <summary>
        /// Tag items are dropped without notice, and AddRange calls this method, so it drops them
        /// too.
        /// </summary>
        public void Add(ShortcutItem cs)
        {
            if ((cs is TagShortcutItem shortcut))
            {
                return;
            }
            this.items.Add(cs);
        }

        public void AddRange(IEnumerable<ShortcutItem> shortcuts)
        {
            foreach (var item in shortcuts)
            {
                this.Add(item);
            }
        }

        public void ClearItems()
        {
            this.items.Clear();
        }

        /// <summary>
        /// Copies items directly instead of going through Add; tags never enter items, so nothing
        /// is filtered here. Timestamp is not copied.
        /// </summary>
        public KeyboardShortcutData Clone()
        {
            var result = new KeyboardShortcutData();
            foreach (var item in this.items)
            {
                result.items.Add(item.Clone());
            }

            return result;
        }
        #endregion

        #region methods to retrieve information

        public void SortByKeys()
        {
            this.items.Sort(comparerByKeys);
        }

        /// <summary>
        /// Returns every item whose CombinedKeys equals the normalized key as a new list, or an
        /// empty list. Example: NumPad7 lies seven members past NumPad0, so subtracting the
        /// NumPad0-to-D0 distance leaves a value seven members past D0, and the comparison then
        /// uses sk.CombinedKeys.
        /// </summary>
        public List<ShortcutItem> FindAll(Keys keys)
        {
            var sk = new ShortcutKey(keys);
            // a numpad digit is looked up as the corresponding digit key
            if (sk.Key >= Keys.NumPad0 && sk.Key <= Keys.NumPad9) sk.Key -= (Keys.NumPad0 - Keys.D0);


            return Items.Where(s => s.ShortcutKey.CombinedKeys.Equals(sk.CombinedKeys)).ToList();
        }

        /// <summary>
        /// Orders two items only by the CompareTo result of their CombinedKeys and reads no ids, so
        /// items on equal keys compare as 0.
        /// </summary>
        class ShortcutItemComparer : IComparer<ShortcutItem>
        {
            public int Compare(ShortcutItem x, ShortcutItem y)
            {
                var compkey = x.ShortcutKey;
                return compkey.CombinedKeys.CompareTo(y.ShortcutKey.CombinedKeys);
            }
        }
        #endregion

        #region IDataWithTimestamp Members

        public DateTime Timestamp { get; set; }
        public object Data { get { return this; } }

        #endregion

        /// <summary>
        /// Deletes only from items. Matches are gathered first because CommandItems enumerates
        /// items, and removing during that foreach would throw.
        /// </summary>
        public void DropNonExistentShortcuts()
        {
            List<CommandShortcutItem> toDelete = new List<CommandShortcutItem>();
            foreach (var item in CommandItems)
            {
                if (item.CommandId == "HorizontalEditingPageUp" ||
                    item.CommandId == "HorizontalEditingPageDown")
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
    }

    [Serializable]
    public class KeyboardShortcutDataEx: IDataWithTimestamp, Interfaces.ILightResourceCompatibilityHandler
    {
        // these are not serialized; only the persisted shortcuts are
        [NonSerialized] private List<UnknownShortcutItem> unknownItems;
        /// <summary>
        /// Both runtime lists are NonSerialized and can be null after deserialization, so Items,
        /// UnknownItems, Add and SortByKeys create them on demand.
        /// </summary>
        [NonSerialized] private List<ShortcutItem> items;
        /// <summary>
        /// Add and RefreshPersistedList put entries here only for shortcuts whose key is not
        /// Keys.None.
        /// </summary>
        protected List<PersistedShortcutItem> persistedShortcuts = [];

        ///<summary> A comparer used to compare shortcuts by their key. It can only be used after importing all shortcuts</summary>
        [NonSerialized]
        private readonly ShortcutItemComparer comparerByKeys = new();

        public KeyboardShortcutDataEx()
        {
            items = [];
            unknownItems = [];
        }

        /// <summary>
        /// Stores a reference to persistedData, not a copy, so later Add, ClearItems and
        /// RefreshPersistedList calls change the caller's list.
        /// </summary>
        public KeyboardShortcutDataEx(List<PersistedShortcutItem> persistedData)
            : this()
        {
            persistedShortcuts = persistedData;

            loadFromPersistedData();
        }

        /// <summary>
        /// Entries that the helper converts to null are skipped but stay in persistedShortcuts. For
        /// every other entry, the converted key is written back onto the persisted entry before the
        /// item goes to unknownItems or items.
        /// </summary>
        private void loadFromPersistedData()
        {
            foreach (var item in persistedShortcuts)
            {
                var sItem = ShortcutSerializationHelper.ConvertToShortcutItem(item);

                if (sItem == null)
                {
                    continue;
                }

                item.ShortcutKey = sItem.ShortcutKey;

                if (sItem is UnknownShortcutItem foo)
                {
                    unknownItems.Add(sItem as UnknownShortcutItem);
                }
                else
                {
                    items.Add(sItem);
                }

            }
        }

        #region IDataWithTimestamp Members

        public DateTime Timestamp { get; set; }
        public object Data { get { return this; } }
        #endregion

        #region ILightResourceCompatibilityHandler

        public IDataWithTimestamp GetCompatibleFormat(Activator.Common.RentaZoVersion targetVersion)
        {
            return ShortcutSerializationHelper.GetCompatibleKeyboardData(this, targetVersion);
        }

        /// <summary>
        /// Returns true at once when editedVersion is at least targetVersion. Otherwise each
        /// unknown item of originalData is added back unless items already holds its CombinedKeys;
        /// on such a clash it returns false, and unknown items added before the clash stay added.
        /// Tags from originalData are merged the same way only when targetVersion supports
        /// QuickTagInsertion and editedVersion does not, for example an edited version below that
        /// minimum saving to a target at or above it.
        /// </summary>
        public bool ValidateSave(Activator.Common.RentaZoVersion targetVersion, Activator.Common.RentaZoVersion editedVersion, IDataWithTimestamp originalData)
        {
            KeyboardShortcutDataEx origeditedKeyboardData = (originalData as KeyboardShortcutDataEx);

            //If the current client has a newer version, any duplications will be overridden.
            if (editedVersion.IsVersionMinimum(targetVersion))
            {
                return true;
            }

            //Adding any unknown shortcuts that were overwritten by this version by accident
            foreach (var unknown in origeditedKeyboardData.UnknownItems)
            {
                if (items.Any(i => i.ShortcutKey.CombinedKeys == unknown.ShortcutKey.CombinedKeys))
                {
                    return false;
                }
                // Builds a new UnknownShortcutItem from the original's XmlFormat and key, and Add
                // also persists it when that key is not Keys.None.
                Add(new UnknownShortcutItem(unknown.XmlFormat, unknown.ShortcutKey));
            }

            //Tag shortcuts are only checked when the target supports quick tag insertion and the edited version does not
            if (!(targetVersion.IsVersionMinimum(ServerMinVersions.QuickTagInsertion)) || editedVersion.IsVersionMinimum(ServerMinVersions.QuickTagInsertion))
            {
                return true;
            }

            if (!origeditedKeyboardData.TagItems.Any())
            {
                return true;
            }

            foreach (var tag in origeditedKeyboardData.TagItems)
            {
                if (items.Any(i => i.ShortcutKey.CombinedKeys == tag.ShortcutKey.CombinedKeys))
                {
                    return false;
                }
                Add(tag);
            }
            return true;
        }

        #endregion

        public List<PersistedShortcutItem> PersistedShortcuts
        {
            get
            {
                return persistedShortcuts;
            }
        }

        public IEnumerable<ShortcutItem> Items
        {
            get
            {
                if (items == null)
                    items = new List<ShortcutItem>();
                return items;
            }
        }

        public IEnumerable<CommandShortcutItem> CommandItems => Items.OfType<CommandShortcutItem>();
        public IEnumerable<SymbolShortcutItem> SymbolItems => Items.OfType<SymbolShortcutItem>();

        public IEnumerable<TagShortcutItem> TagItems => Items.OfType<TagShortcutItem>();

        public List<UnknownShortcutItem> UnknownItems
        {
            get
            {
                if (unknownItems == null)
                    unknownItems = new List<UnknownShortcutItem>();
                return unknownItems;
            }
        }

        /// <summary>
        /// Add one full shortcut. Only a shortcut with a defined key is persisted.
        /// </summary>
        /// <param name="cs">The item to be included</param>
        public void Add(ShortcutItem cs)
        {

            // An item on Keys.None stays in memory but gets no persisted entry.
            if(cs.ShortcutKey.CombinedKeys != Keys.None)
            {
                persistedShortcuts.Add(ShortcutSerializationHelper.ConvertToPersistedItem(cs));
            }

            // Unknown items go to UnknownItems; every other kind, tags included, goes to items.
            if (cs is UnknownShortcutItem foo)
            {
                this.UnknownItems.Add(cs as UnknownShortcutItem);
            }
            else
            {
                (this.items ??= new List<ShortcutItem>()).Add(cs);
            }
        }

        public void AddRange(IEnumerable<ShortcutItem> shortcuts)
        {
            foreach (var item in shortcuts)
            {
                this.Add(item);
            }
        }

        public KeyboardShortcutDataEx Clone()
        {
            var result = new KeyboardShortcutDataEx();
            foreach (var item in this.Items)
            {
                result.items.Add(item.Clone());
            }

            foreach (var item in this.persistedShortcuts)
            {
                result.persistedShortcuts.Add(item.Clone());
            }
            return result;
        }

        /// <summary>
        /// Refreshes and updates the persisted list of unknown shortcuts. Recommended before saving.
        /// </summary>
        public void RefreshPersistedList()
        {
            // Rebuilds from scratch from known and unknown items whose key is not Keys.None, so
            // removals from items reach the persisted list only through this call. Union yields an
            // element only once under default equality.
            PersistedShortcuts.Clear();

            foreach (var item in Items.Union(UnknownItems).Where(i => i.ShortcutKey.CombinedKeys != Keys.None))
            {
                var newpersisted = ShortcutSerializationHelper.ConvertToPersistedItem(item);
                PersistedShortcuts.Add(newpersisted);
            }
        }

        /// <summary>
        /// persistedShortcuts keeps the removed entries until RefreshPersistedList runs.
        /// CommandItems goes through Items, so items is non-null when the removal loop runs.
        /// </summary>
        public void DropNonExistentShortcuts()
        {
            List<CommandShortcutItem> toDelete = new List<CommandShortcutItem>();
            foreach (var item in CommandItems)
            {
                if (item.CommandId == "HorizontalEditingPageUp" ||
                    item.CommandId == "HorizontalEditingPageDown")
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

        public void SortByKeys()
        {
            items ??= new List<ShortcutItem>();
            // comparerByKeys is NonSerialized and can be null after deserialization, so a new
            // comparer stands in.
            items.Sort(comparerByKeys ?? new ShortcutItemComparer());
        }

        /// <summary>
        /// Uses the same numpad-to-digit normalization as KeyboardShortcutData.FindAll and searches
        /// known items only, never UnknownItems.
        /// </summary>
        public List<ShortcutItem> FindAll(Keys keys)
        {
            var sk = new ShortcutKey(keys);
            // a numpad digit is looked up as the corresponding digit key
            if (sk.Key >= Keys.NumPad0 && sk.Key <= Keys.NumPad9) sk.Key -= (Keys.NumPad0 - Keys.D0);

            return Items.Where(s => s.ShortcutKey.CombinedKeys.Equals(sk.CombinedKeys)).ToList();
        }

        /// <summary>
        /// Clears known items and persisted entries, and leaves UnknownItems as it is.
        /// </summary>
        public void ClearItems()
        {
            this.items?.Clear();
            this.persistedShortcuts.Clear();
        }

        /// <summary>
        /// Fixed set of six symbol codes. BuiltInSymbols returns a new list on each call, so
        /// callers cannot change the set, and IsBuiltInSymbol is a hash lookup.
        /// </summary>
        private readonly static HashSet<int> builtInSymbols = new() { 0x200e, 0x200f, 0x2014, 0x2013, 0x2011, 0xA0 };
        public static List<int> BuiltInSymbols => builtInSymbols.ToList();

        public static bool IsBuiltInSymbol(int symbol) => builtInSymbols.Contains(symbol);
    }

    /// <summary>
    /// Namespace-level comparer that KeyboardShortcutDataEx uses; it orders by
    /// CombinedKeys.CompareTo and reads no other field.
    /// </summary>
    public class ShortcutItemComparer : IComparer<ShortcutItem>
    {
        public int Compare(ShortcutItem x, ShortcutItem y)
        {
            var compkey = x.ShortcutKey;
            return compkey.CombinedKeys.CompareTo(y.ShortcutKey.CombinedKeys);
        }
    }

}
