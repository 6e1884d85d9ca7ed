using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Common.Model;

namespace RentaZo.TranslationMemory.Common
{
    #region Server WS parameter classes
    [Serializable]
    public class QueryFilter
    {
        /// <summary>
        /// The default range spans every possible date, so a new filter does not restrict by
        /// modification time until these are set.
        /// </summary>
        public DateTime ModifiedAfter = DateTime.MinValue;
        public DateTime ModifiedBefore = DateTime.MaxValue;
        public string[] SourceWords;
        public string[] TargetWords;
        public string[] Authors;
        /// <summary>
        /// Fields marked OptionalField may be absent from data serialized by builds that lacked
        /// them; they then keep their type default.
        /// </summary>
        [OptionalField]
        public string[] Modifiers;
        public string[] Domain;
        public string[] Subject;
        public string[] ClientID;
        public string[] ProjectID;
        public TMFilter CustomFilter;
        [OptionalField]
        public int Tags;
        [OptionalField]
        public bool OnlyFlagged;

        [OptionalField]
        public bool CaseSensitive;

        /// <summary>
        /// Filters by role unless narrowed; the constructor below overwrites this with the value
        /// from the TM settings.
        /// </summary>
        [OptionalField]
        public ulong RoleFilterMask = 0x7f00000000000000;

        public QueryFilter()
        {
        }

        /// <summary>
        /// Constructor: uses settings coming from the (remote) TM settings.
        /// </summary>
        /// <param name="filterSettings">Filter settings for this TM.</param>
        /// <param name="sourceWords">Words searched for in the source.</param>
        /// <param name="targetWords">Words searched for in the target.</param>
        public QueryFilter(TMQueryFilterSettings filterSettings, string[] sourceWords, string[] targetWords)
        {
            this.Authors = filterSettings.Authors;
            this.ClientID = filterSettings.ClientID;
            // A new TMFilter is built from the original conditions, so this query does not share
            // the filter object held by the settings.
            this.CustomFilter = filterSettings.CustomFilter == null ? null : new TMFilter(filterSettings.CustomFilter.OriginalConditions);
            this.Domain = filterSettings.Domain;
            this.ModifiedAfter = filterSettings.ModifedAfter;
            this.ModifiedBefore = filterSettings.ModifedBefore;
            this.Modifiers = filterSettings.Modifiers;
            this.ProjectID = filterSettings.ProjectID;
            this.Subject = filterSettings.Subject;
            this.Tags = filterSettings.Tags;
            this.RoleFilterMask = filterSettings.RoleFilterMask;

            // The search words come from the caller, not from the stored settings.
            this.SourceWords = sourceWords;
            this.TargetWords = targetWords;
        }
    }

    public class AddEntryParams : ICompactSerializable
    {
        public TMEntry Entry;
        public AddEntryParams()
        {
        }
        public void CompactSave(ByteBuffer buf)
        {
            // The reader side must consume the flags, then the entry, in the same order.
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);
            sh.SaveFlags();
            // Entry must be set before saving; a null entry fails here.
            this.Entry.CompactSave(buf);
        }

        public AddEntryParams(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            this.Entry = new TMEntry(buf);
            if (sh.GetSkipBytes())
            {
                sh.SkipToEndOfSkipRegion();
            }
        }
    }

    public class BatchAddParams : ICompactSerializable
    {
        /// <summary>
        /// Entries to add, maximum 100.
        /// Their metaData may only include one value for each property. If not, the call fails.
        /// The changeDate of the entries is ignored, and set to the current time.
        /// </summary>
        public TMEntry[] Entries;
        public BatchAddParams()
        {
        }
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);
            sh.SaveFlags();
            // A null or empty Entries array is written as is; the reader gets back whatever
            // CreateAndCompactLoadArray yields for it.
            buf.CompactSaveArray(Entries, false);
        }

        public BatchAddParams(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            this.Entries = buf.CreateAndCompactLoadArray(false, (b) => new TMEntry(b));
            if (sh.GetSkipBytes())
            {
                sh.SkipToEndOfSkipRegion();
            }
        }
    }

    public class BatchAddResults : ICompactSerializable
    {
        /// <summary>
        /// BatchAdd results: for any input entry, corresponding index will be the index of the entry in the TM,
        /// or -1 if there was a validation error (see connection error log).
        /// </summary>
        public Int32[] IndicesAdded;

        public BatchAddResults()
        {
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);
            sh.SaveFlags();
            // Each value is the TM index of the matching input entry, or -1 for an entry that
            // failed validation.
            buf.CompactSaveArray(IndicesAdded);
        }

        public BatchAddResults(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            this.IndicesAdded = buf.CreateAndCompactLoadArrayInt();
            if (sh.GetSkipBytes())
            {
                sh.SkipToEndOfSkipRegion();
            }
        }
    }

    public class BatchLookupParams : ICompactSerializable
    {
        private const int FLAG_HAS_SEGMENTS = 1;
        private const int FLAG_BESTONLY = 2;
        private const int FLAG_CHECKUNAMBIGUITY = 3;
        private const int FLAG_HAS_LSCOPTIONS = 4;

        public Segment[] Segments;
        public Segment[] FollowingSegments;
        public Segment[] PrecedingSegments;
        public String[] ContextIds;
        public bool BestOnly = true;
        public bool UnambiguityCheck;
        public Int32 MatchRateThresholdPretranslate;
        public LSCOptions LSCOptions;

        public BatchLookupParams()
        {
        }

        public void CompactSave(ByteBuffer buf)
        {
            // This helper is created with its first flag set to true, unlike the other classes
            // here, so the trailing skip region below can be written.
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, true, false);
            // Segments must not be null; its length decides whether any segment data is written at
            // all.
            if (Segments.Length != 0)
                sh.SetFlag(FLAG_HAS_SEGMENTS);
            if (BestOnly)
                sh.SetFlag(FLAG_BESTONLY);
            if (UnambiguityCheck)
                sh.SetFlag(FLAG_CHECKUNAMBIGUITY);
            if (LSCOptions != null)
                sh.SetFlag(FLAG_HAS_LSCOPTIONS);
            sh.SaveFlags();

            // The context arrays are written only together with Segments, so with no segments they
            // are dropped even if they hold data.
            if (Segments.Length != 0)
            {
                buf.CompactSaveArray(Segments, false, (item, b) => item.CompactSave(b));
                buf.CompactSaveArray(PrecedingSegments, true, (item, b) => item.CompactSave(b));
                buf.CompactSaveArray(FollowingSegments, true, (item, b) => item.CompactSave(b));
                buf.CompactSaveArray(ContextIds, true);
            }

            // Fields after this point sit in a skippable region, so a reader that does not know
            // them can jump to its end.
            sh.StartSkipBytesRegion();
            // Stored as one byte: only 0 to 255 round-trips, and larger values wrap, e.g. 300 is
            // read back as 44.
            buf.WriteByte((byte)MatchRateThresholdPretranslate);
            if(LSCOptions != null)
            {
                LSCOptions.CompactSave(buf);
            }
            sh.EndSkipBytesRegion();
        }


        public BatchLookupParams(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);

            // The constructor default of true for BestOnly is overridden by the saved flag.
            this.BestOnly = sh.IsFlagSet(FLAG_BESTONLY);
            this.UnambiguityCheck = sh.IsFlagSet(FLAG_CHECKUNAMBIGUITY);
            if (sh.IsFlagSet(FLAG_HAS_SEGMENTS))
            {
                this.Segments = buf.CreateAndCompactLoadArray(false, (b) => new Segment(b));
                this.PrecedingSegments = buf.CreateAndCompactLoadArray(true, (b) => new Segment(b));
                this.FollowingSegments = buf.CreateAndCompactLoadArray(true, (b) => new Segment(b));
                this.ContextIds = buf.CreateAndCompactLoadArrayString(true);
            }
            else
            {
                // With no segments saved, every array is restored as empty rather than null, so
                // callers can read Length without a null check.
                this.Segments = new Segment[0];
                this.PrecedingSegments = new Segment[0];
                this.FollowingSegments = new Segment[0];
                this.ContextIds = new String[0];
            }

            // The threshold and LSC options are read only when the stream carries the skip region;
            // otherwise they keep their defaults.
            if (sh.GetSkipBytes())
            {
                this.MatchRateThresholdPretranslate = buf.ReadByte();
                if (sh.IsFlagSet(FLAG_HAS_LSCOPTIONS))
                {
                    // LSCOptions stays null unless the writer had a non-null value.
                    this.LSCOptions = buf.CreateAndCompactLoad(b => new LSCOptions(b));
                }
                sh.SkipToEndOfSkipRegion();
            }
        }
    }

    public class BatchLookupResults : ICompactSerializable
    {
        /// <summary>
        /// Result format:
        /// - [,]: member index corresponds to input index (e.g. results[3, 3] will be the result for paras[3]).
        /// - [][]: for any paragraph, the hitlist for the first TM in the corresponding index of TMs[].
        /// 	The null value means the paragraph has no hits, but it's the same as an empty TMHit array.
        /// </summary>
        public TMHit[,][] Hits;

        public BatchLookupResults()
        {
        }

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf, false, false);
            sh.SaveFlags();
            // The two dimensions go first, so the reader can size the array and the null bitmap
            // before reading any hits.
            buf.WriteCompactNumber(Hits.GetLength(0));
            buf.WriteCompactNumber(Hits.GetLength(1));
            // One bit per cell in row-major order marks null cells; for a 2 by 3 array, cell [1,2]
            // uses bit 1*3+2 = 5.
            BitArray ba = new BitArray(Hits.GetLength(0) * Hits.GetLength(1));
            for (int i = 0; i < Hits.GetLength(0); i++)
                for (int j = 0; j < Hits.GetLength(1); j++)
                    if (Hits[i, j] == null)
                        ba.SetFlag(i * Hits.GetLength(1) + j);
            ba.Save(buf);
            // Only non-null cells are written, in the same row-major order the reader walks, so
            // null stays distinct from an empty array.
            for (int i = 0; i < Hits.GetLength(0); i++)
                for (int j = 0; j < Hits.GetLength(1); j++)
                {
                    if (Hits[i, j] != null)
                        buf.CompactSaveArray(Hits[i, j], false);
                }
        }
        public BatchLookupResults(ByteBuffer buf)
        {
            CompactSerializationHelper sh = new CompactSerializationHelper(buf);
            int d1 = buf.ReadCompactNumber(), d2 = buf.ReadCompactNumber();
            BitArray ba = new BitArray(buf, d1 * d2);
            Hits = new TMHit[d1, d2][];
            for (int i = 0; i < Hits.GetLength(0); i++)
                for (int j = 0; j < Hits.GetLength(1); j++)
                {
                    // The index must match the writer's i * columns + j layout.
                    if (!ba.IsFlagSet(i * d2 + j))
                        Hits[i, j] = buf.CreateAndCompactLoadArray(false, (b) => new TMHit(b));
                }
            if (sh.GetSkipBytes())
            {
                sh.SkipToEndOfSkipRegion();
            }
        }
    }
    #endregion

    #region OFFLINE TM RELATED METHODS
    /// <summary>
    /// Info for an offline server about the files to download on the next call to
    /// ServerSideXXXInterface.BeginSynchronizeOffline().
    /// </summary>
    [Serializable]
    public class BeginSynchronizeOfflineParams
    {
        /// <summary>
        /// First time sync, this should be DateTime.MinValue, which will cause a complete download.
        /// Next time, it is either the [LastSyncDate] of the version that is downloaded (of which
        /// the server has a copy that was exported at this time).
        /// </summary>
        public DateTime LastDownloadDate;

        /// <summary>
        /// The GUID of an archive file previously uploaded to FTP that is to be re-synchronized into the online TM.
        /// </summary>
        public Guid UploadedFileId;

        /// <summary>
        /// If true, set up this TM for downloading new or updated entries to the offline client.
        /// </summary>
        public bool DownloadChanges = true;
    }

    #endregion
}
