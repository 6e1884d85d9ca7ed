/*
 * A shortcut that inserts an inline tag, pairing a ShortcutTag with its key; only older server
 * versions drop these items when converting data.
 */
using System;
using RentaZo.Common;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    public class TagShortcutItem : ShortcutItem
    {
        /// <summary>
        /// Starts with an unbound key and no tag; InlineTag must be set before Clone is called.
        /// </summary>
        public TagShortcutItem()
        {
            this.ShortcutKey = new ShortcutKey(Keys.None);
        }

        public TagShortcutItem(ShortcutTag tag, ShortcutKey key) : base(key)
        {
            InlineTag = tag;
        }

        public TagShortcutItem(string name, string expandedTag, bool isSelfClosing, ShortcutKey key)
            : this(new ShortcutTag(name, expandedTag, isSelfClosing), key)
        {
        }

        public ShortcutTag InlineTag
        {
            get;
            set;
        }

        public override ShortcutItem Clone()
        {
            // Copies the tag as well, so editing the clone's tag leaves the original unchanged.
            return new TagShortcutItem(this.InlineTag.Clone(), this.ShortcutKey);
        }
    }
}
