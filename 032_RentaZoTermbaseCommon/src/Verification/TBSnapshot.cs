/*
 * Plain data holders: a termbase snapshot whose list fields start empty while GlobalInfo and
 * GlobalCustomMetas start null, plus option and progress records.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Verification
{
    /// <summary>
    /// Snapshot of a termbase's property surface, used as input to the structural compare.
    /// </summary>
    public class TBSnapshot
    {
        /// <summary>
        /// When null on both snapshots, SnapshotCompare treats this as equal. When null on only
        /// one, it writes a single Extra or Missing marker.
        /// </summary>
        public GlobalInfoSnapshot GlobalInfo;
        public List<MetaDefinitionSnapshot> MetaDefinitions = new List<MetaDefinitionSnapshot>();
        public List<EntrySnapshot> Entries = new List<EntrySnapshot>();
        public List<RelationshipSnapshot> Relationships = new List<RelationshipSnapshot>();
        public MetaDataSnapshot GlobalCustomMetas;
        public List<SatelliteIndexEntry> Satellites = new List<SatelliteIndexEntry>();
    }

    public class SnapshotOptions
    {
        public SnapshotLevel Level;
        /// <summary>
        /// Change-log and satellite-byte capture are both on by default.
        /// </summary>
        public bool IncludeChangeLog = true;
        public bool IncludeSatelliteBytes = true;
        public TimeSpan TimestampGranularity = TimeSpan.FromSeconds(1);
    }

    public class SnapshotProgress
    {
        public int EntriesCaptured;
        public int EntriesTotal;
        public string CurrentStage;
    }
}
