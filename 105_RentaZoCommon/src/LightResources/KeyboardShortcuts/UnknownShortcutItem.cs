/*
 * Holds a shortcut element of a kind the reader does not recognize, keeping its full XML and any
 * key found in it so the element is written back unchanged on save.
 */
using RentaZo.Common;
using System;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    public class UnknownShortcutItem : ShortcutItem
    {
        public UnknownShortcutItem()
        {
        }

        public UnknownShortcutItem(string xmlFormat, ShortcutKey shortcut)
            : base(shortcut)
        {
            this.XmlFormat = xmlFormat;
        }

        public string XmlFormat
        {
            get;
            set;
        }

        public override ShortcutItem Clone()
        {
            // Rebuilds the key from CombinedKeys, so Key and Modifiers are re-split by the KeyCode
            // and Modifiers masks instead of being copied as stored.
            return new UnknownShortcutItem(XmlFormat, new ShortcutKey(this.ShortcutKey.CombinedKeys));
        }
    }
}
