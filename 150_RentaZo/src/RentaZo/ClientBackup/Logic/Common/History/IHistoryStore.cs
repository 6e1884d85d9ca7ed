/*
 * Stores history items: adding one, reading the collection, and reloading it.
 */
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.History
{
    public interface IHistoryStore
    {
        void Add(HistoryItem item);
        IReadOnlyCollection<HistoryItem> History { get; }
        void Reload();
    }
}
