/*
 * A shortcut bound to a symbol identified by an integer code; whether it is built in is decided by
 * KeyboardShortcutDataEx rather than stored.
 */
using System;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    [Serializable]
    public class SymbolShortcutItem : ShortcutItem
    {
        public SymbolShortcutItem() {}
        public SymbolShortcutItem(int decimalCode)
        {
            this.SymbolId = decimalCode;
        }
        public SymbolShortcutItem(int decimalCode, ShortcutKey shortcut)
            : base(shortcut)
        {
            this.SymbolId = decimalCode;
        }

        public int SymbolId { get; set; }

        /// <summary>
        /// Evaluated on every read, so the answer follows whatever
        /// KeyboardShortcutDataEx.IsBuiltInSymbol reports at that moment.
        /// </summary>
        public Boolean IsBuiltIn { get { return KeyboardShortcutDataEx.IsBuiltInSymbol(this.SymbolId); } }

        /// <summary>
        /// The key is a struct, so the clone gets its own copy of it.
        /// </summary>
        public override ShortcutItem Clone()
        {
            return new SymbolShortcutItem(this.SymbolId, this.ShortcutKey);
        }
    }

}
