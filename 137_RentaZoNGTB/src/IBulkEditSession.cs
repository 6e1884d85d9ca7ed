using System;
using RentaZo.NGTB.Model;

namespace RentaZo.NGTB
{
    /// <summary>
    /// Wraps a store transaction with bulk insert/update helpers.
    /// </summary>
    public interface IBulkEditSession : IDisposable
    {
        /// <summary>
        /// Adds a new entry during bulk import. Returns the assigned EntryId.
        /// </summary>
        EntryId AddEntry(Entry entry);

        /// <summary>
        /// Inserts an entry at a specific ID (for import replacing existing entries).
        /// </summary>
        EntryId AddEntryAt(EntryId id, Entry entry);

        /// <summary>
        /// Advances the next entry ID if needed to avoid conflicts.
        /// </summary>
        void EnsureNextEntryIdAtLeast(long nextEntryId);

        /// <summary>
        /// Retrieves an entry by ID.
        /// </summary>
        Entry? GetEntry(EntryId id);

        /// <summary>
        /// Updates an entry during bulk modification.
        /// </summary>
        void UpdateEntry(Entry entry);

        /// <summary>
        /// Deletes an entry during bulk cleanup.
        /// </summary>
        void DeleteEntry(EntryId id);

        /// <summary>
        /// Updates termbase metadata.
        /// </summary>
        void UpdateInfo(TermBaseInfo newInfo);

        /// <summary>
        /// Adds a relationship between entries.
        /// </summary>
        void AddRelationship(Relationship relationship);

        /// <summary>
        /// Deletes a relationship.
        /// </summary>
        void DeleteRelationship(Relationship relationship);

        /// <summary>
        /// Stores binary data and returns a reference for entry attachments.
        /// </summary>
        SatelliteRef StoreSatellite(byte[] bytes, string mimeType, string fileName);

        /// <summary>
        /// Gets satellite data by reference.
        /// </summary>
        SatelliteResource? GetSatellite(SatelliteRef reference);

        /// <summary>
        /// Commits all operations in this session.
        /// </summary>
        void Commit();

        /// <summary>
        /// Rolls back all operations if an error occurs.
        /// </summary>
        void Rollback();
    }
}
