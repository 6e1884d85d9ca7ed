/*
 * Holds one saved shortcut as its raw XML fragment plus the key parsed from it, so unparsed or
 * unknown shortcut kinds can be stored and written back unchanged.
 */
using RentaZo.Common.ResFx;
using System;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    public class PersistedShortcutItem
    {
        public PersistedShortcutItem(String xmlFormat)
        {
            this.XmlFormat = xmlFormat;
        }

        public PersistedShortcutItem(String xmlFormat, ShortcutKey shortcut) 
            : this(xmlFormat)
        {
            this.ShortcutKey = shortcut;
        }

        /// <summary>
        /// Set only by the constructors, so the fragment cannot change after creation.
        /// </summary>
        public string XmlFormat
        {
            get;
            private set;
        }

        /// <summary>
        /// Filled in by ShortcutSerializationHelper.ConvertToShortcutItem once the fragment has
        /// been parsed; until then it is the default key.
        /// </summary>
        public ShortcutKey ShortcutKey
        {
            get;
            set;
        }

        /// <summary>
        /// ShortcutKey is a struct and the string is immutable, so the copy shares no mutable state
        /// with the original.
        /// </summary>
        public PersistedShortcutItem Clone()
        {
            return new PersistedShortcutItem(this.XmlFormat, this.ShortcutKey);
        }
    }

}
