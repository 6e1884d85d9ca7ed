/*
 * A disposable handle to a single TB: entries are added and fetched by int id, and updates and
 * deletes take the caller's moderator flag.
 */
using System;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
    /// <summary>
    /// Simple read-write access to a single TB.
    /// </summary>
    public interface ISimpleTermbase : IDisposable
    {
        TBGlobalInfo Info { get; }
        int AddEntry(TBEntry newEntry, bool p);
        TBEntry GetEntry(int entryId, SatelliteResourceTypes satelliteResourceTypes, string username);
        void UpdateEntry(TBEntry tbEntry, bool ismoderator);
        void UpdateInfoEx(TBUpdateInfo tbUpdateInfo);
        void DeleteEntry(int tbEntryID, string user, bool ismoderator, DateTime? timeStamp);
        bool IsCustomPrefixAvailable(string langCode);
        /// <summary>
        /// cleanText and prefixBoundaries are ref, so the caller's values go in and the results
        /// come back through them.
        /// </summary>
        bool TryParseCPMWildCards(string wildText, string langCode, ref string cleanText, ref int[] prefixBoundaries);
    }
}
