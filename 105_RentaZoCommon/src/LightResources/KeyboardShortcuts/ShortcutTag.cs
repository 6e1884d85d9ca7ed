/*
 * Plain data describing a tag to insert: its name, the expanded text and whether it is
 * self-closing, with a copy method that duplicates all three values.
 */
using System;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    public class ShortcutTag
    {
        /// <summary>
        /// Leaves Name and ExpandedTag null and IsSelfClosing false.
        /// </summary>
        public ShortcutTag()
        { }
        public ShortcutTag(string name, string expandedTag, bool isSelfClosing)
        {
            Name = name;
            ExpandedTag = expandedTag;
            IsSelfClosing = isSelfClosing;
        }

        public string Name
        {
            get;
            set;
        }

        public string ExpandedTag
        {
            get;
            set;
        }

        public bool IsSelfClosing
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a separate instance so a cloned TagShortcutItem does not share its tag object
        /// with the source.
        /// </summary>
        public ShortcutTag Clone()
        {
            return new ShortcutTag(this.Name, this.ExpandedTag, this.IsSelfClosing);
        }
    }
}
