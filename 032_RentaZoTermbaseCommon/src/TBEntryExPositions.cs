/*
 * Maps termbase entry IDs to row positions held by an ITBDirectEditHandler and fetches entries
 * through that handler. A deleted entry keeps its position under a synthetic negative key counting
 * down from -2, so that position still has a key distinct from -1, the not-found result.
 */
using System.Collections.Generic;
using RentaZo.Common;
// (RentaZo.Activator.Common.UICommon is in no part; nothing of it is used here)
// TBEntryEx (TBEntryEx.cs, out: a repeat) is the entry model that is TBEntry now.
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;

namespace RentaZo.Termbase.Common {
    public class TBEntryExPositions {
        private Dictionary<int, int> tbEntryPositions;
        private ITBDirectEditHandler tbDirectEditHandler;
        /// <summary>
        /// Next synthetic key. It is decremented after each use, so the keys run -2, -3, -4 and
        /// onward.
        /// </summary>
        private int nextDeletedEntryId = -2;

        public TBEntryExPositions(ITBDirectEditHandler handler) {
            this.tbDirectEditHandler = handler;
            this.tbEntryPositions = new Dictionary<int, int>();
        }

        public TBEntryEx GetEntryById(int entryId) {
            if (!tbEntryPositions.ContainsKey(entryId)) {
                return null;
            }

            return tbDirectEditHandler.GetItemEntry(tbEntryPositions[entryId]);
        }

        /// <summary>
        /// Example: entry 7 sits at row 3 and is deleted. Key 7 disappears and -2 now maps to row
        /// 3, so GetEntryIdByIndex(3) returns -2. Unknown IDs are ignored.
        /// </summary>
        public void DeleteEntryById(int id) {
            if (tbEntryPositions.ContainsKey(id)) {
                int index = this.tbEntryPositions[id];

                tbEntryPositions.Remove(id);

                this.tbEntryPositions.Add(this.nextDeletedEntryId, index);
                this.nextDeletedEntryId--;
            }
        }

        /// <summary>
        /// An ID that is already present keeps its first position, and later adds for it are
        /// silently ignored.
        /// </summary>
        public void Add(int entryId, int pos) {
            if (!tbEntryPositions.ContainsKey(entryId)) {
                tbEntryPositions.Add(entryId, pos);
            }
        }

        public int GetEntryIndexById(int entryId) {
            if (tbEntryPositions.ContainsKey(entryId)) {
                return tbEntryPositions[entryId];
            } else {
                return -1;
            }
        }

        /// <summary>
        /// Linear scan by value. A row with no key is given a fresh synthetic key, which is
        /// recorded and returned, so this lookup changes the map.
        /// </summary>
        public int GetEntryIdByIndex(int index) {
            foreach (KeyValuePair<int, int> entryByPos in tbEntryPositions) {
                if (entryByPos.Value == index) {
                    return entryByPos.Key;
                }
            }

            this.tbEntryPositions.Add(this.nextDeletedEntryId, index);
            this.nextDeletedEntryId--;
            return this.nextDeletedEntryId + 1;
        }
    }
}
