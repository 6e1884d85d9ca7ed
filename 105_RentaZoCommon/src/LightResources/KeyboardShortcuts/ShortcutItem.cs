/*
 * Base type for bound shortcuts (commands, symbols, tags and unknown elements), holding the key
 * combination that subclasses share and requiring each to provide its own Clone.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    [KnownType(typeof(CommandShortcutItem))]
    [KnownType(typeof(SymbolShortcutItem))]
    public abstract class ShortcutItem
    {
        private ShortcutKey shortcutKey;

        public abstract ShortcutItem Clone();

        public RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey ShortcutKey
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

        public ShortcutItem()
        { 
        }

        public ShortcutItem(ShortcutKey shortcut)
        {
            this.shortcutKey = shortcut;
        }

        /// <summary>
        /// Assigns through the field because ShortcutKey is a struct: setting CombinedKeys through
        /// the ShortcutKey property would act on a returned copy and does not compile.
        /// </summary>
        public void SetShortcutKeys(Keys keys)
        {
            this.shortcutKey.CombinedKeys = keys;
        }
    }
}
