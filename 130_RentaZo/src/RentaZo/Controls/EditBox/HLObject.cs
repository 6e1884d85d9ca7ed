using System.Collections.Generic;
using Bridarix.Utils;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The highlights of one character: a highlight list holds one HLObject per character (null
    /// where nothing is highlighted), each carrying the highlight types and their tooltips.
    /// </summary>
    public class HLObject
    {
        private readonly List<Pair<int, string>> items = new List<Pair<int, string>>();

        /// <summary>
        /// The highlight types and tooltips of the character (the edit box merges and removes them).
        /// </summary>
        internal List<Pair<int, string>> Items => items;

        public void AddItem(int type)
        {
            AddItem(type, null);
        }

        public void AddItem(int type, string text)
        {
            items.Add(new Pair<int, string>(type, text));
        }
    }
}
