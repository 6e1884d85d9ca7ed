/*
 * Holds a term extraction session's state and persists it in the session directory across four
 * stores. These are an SQLite database of candidates plus a header row for the active row ID, a
 * file of extraction options and word counts, and two length-prefixed occurrence files, one for
 * candidate occurrences and one for termbase hits. CreateNew copies the embedded database template
 * before constructing the object, because the connection string refuses to open a missing file.
 * CreateAndLoad checks both occurrence files, then loads the settings and the candidates.
 * InitialSave rewrites everything, while SaveChangedCandidates writes only dirty candidates and
 * then hands each one to UpdateTBEntry before clearing its flag.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;
using RentaZo.Common.ResFx;


namespace RentaZo.TEX.Data
{
    /// <summary>
    /// Holds the data of the TEX session.
    /// </summary>
    [Serializable]
    public class TEXData : ICompactSerializable
    {
        /// <summary>
        /// Derived in the constructor from the project directory and session info, and used as the
        /// root for every file this class reads or writes.
        /// </summary>
        [NonSerialized]
        string sessionDirectory;

        CandidatesStorageManager candidatesStorageManager;
        public OccurrencesStorageManager<CandidateOccurrence, CandidateOccurrenceItem, CandidateOccurrence.KeyType> OccurrencesStorage { get; private set; }
        public OccurrencesStorageManager<TBOccurrence, TBOccurrenceHit, TBOccurrence.KeyType> TBHitsStorage { get; private set; }

        #region External interface

        /// <summary>
        /// After loading, the list index equals the candidate ID, because Load stores each database
        /// row at the index given by its id column.
        /// </summary>
        internal List<Candidate> Candidates { get; private set; }
        /// <summary>
        /// Persisted as a 4-byte blob under header key 0 of the candidates database, separately
        /// from the candidate rows.
        /// </summary>
        internal int ActiveRowID;
        public WordFrequencyTable WordCounts = new WordFrequencyTable();
        internal Extraction.TermExtractionOptions ExtractionOptions;

        #endregion

        public delegate void UpdateTBEntryDelegate(Candidate cand);

        /// <summary>
        /// Invoked by SaveChangedCandidates for each dirty candidate once its row has been written;
        /// it may be left null.
        /// </summary>
        public UpdateTBEntryDelegate UpdateTBEntry;

        /// <summary>
        /// Only builds paths and storage managers and reads no data. CandidatesStorageManager
        /// requires the session directory to exist already, so this throws for a directory that was
        /// never created.
        /// </summary>
        private TEXData(string projectDirectory, TEXSessionInfo sessionInfo)
        {
            this.sessionDirectory = TermExtractionSessionsManager.GetTEXSessionDir(projectDirectory, sessionInfo);
            Candidates = new List<Candidate>();
            candidatesStorageManager = new CandidatesStorageManager(sessionDirectory);
            OccurrencesStorage = new OccurrencesStorageManager<CandidateOccurrence, CandidateOccurrenceItem, CandidateOccurrence.KeyType>(Path.Combine(sessionDirectory, OccurrencesStorageManager<CandidateOccurrence, CandidateOccurrenceItem, CandidateOccurrence.KeyType>.OccurrencesDataFileName));
            TBHitsStorage = new OccurrencesStorageManager<TBOccurrence, TBOccurrenceHit, TBOccurrence.KeyType>(Path.Combine(sessionDirectory, OccurrencesStorageManager<TBOccurrence, TBOccurrenceHit, TBOccurrence.KeyType>.TBHitsDataFileName));
        }

        /// <summary>
        /// Creates a fresh, empty TEXData instance representing a newly created, inital TEX session.
        /// </summary>
        /// <param name="projectDirectory">The directory containing the current TEX project.</param>
        /// <param name="sessionInfo">Information about the initial sesson.</param>
        internal static TEXData CreateNew(string projectDirectory, TEXSessionInfo sessionInfo)
        {
            // The template database must be in place before the constructor runs; an existing
            // Candidates.db3 in that directory is overwritten.
            CandidatesStorageManager.CreateDB(TermExtractionSessionsManager.GetTEXSessionDir(projectDirectory, sessionInfo));
            return new TEXData(projectDirectory, sessionInfo);
        }

        /// <summary>
        /// Creates a TEXData instance representing a newly created TEX session, then reads
        /// the extracted candidates in from a 'candidates.db3' file found in the appropriate
        /// directory.
        /// </summary>
        /// <param name="projectDirectory">The directory containing the current TEX project.</param>
        /// <param name="sessionInfo">The session info of session to be loaded.</param>
        /// <param name="report">A delegate to invoke for progress reporting. Can be null.</param>
        internal static TEXData CreateAndLoad(string projectDirectory, TEXSessionInfo sessionInfo, ProgressReportDelegate report)
        {
            TEXData data = new TEXData(projectDirectory, sessionInfo);
            // Both occurrence files must already exist; a missing one throws FileNotFoundException
            // before any data is read.
            data.OccurrencesStorage.AssertFileExists();
            data.TBHitsStorage.AssertFileExists();
            // The settings file is read first and the candidates afterwards.
            ExtractionDataStorageManager.Load(data.sessionDirectory, data);
            data.candidatesStorageManager.Load(data, report);
            return data;
        }

        /// <summary>
        /// Saves this TEXData instance to the currently set datafile.
        /// </summary>
        /// <param name="progress">A delegate to notify about the save's progress. Can be null.</param>
        internal void InitialSave(ProgressReportDelegate progress)
        {
            // Writes the settings, then the active row, then deletes and rewrites every candidate
            // row. Dirty flags are not touched here.
            SaveExtractionSettings();

            candidatesStorageManager.SaveActiveRowIdx(this);
            candidatesStorageManager.SaveCandidates(this, progress);
        }

        internal void SaveExtractionSettings()
        {
            ExtractionDataStorageManager.Save(sessionDirectory, this);
        }

        internal void SaveChangedCandidates()
        {
            candidatesStorageManager.SaveActiveRowIdx(this);
            // Flags are cleared only when rows were actually written, and only after the database
            // save, so if the save throws every candidate stays dirty.
            if (candidatesStorageManager.SaveChangedCandidates(this))
            {
                for (int i = 0; i < Candidates.Count; i++)
                {
                    if (Candidates[i].Dirty)
                    {
                        if (UpdateTBEntry != null)
                            UpdateTBEntry(Candidates[i]);
                        Candidates[i].Dirty = false;
                    }
                }
            }
        }

        /// <summary>
        /// ExtractionOptions must be set before saving because its own CompactSave is called.
        /// CompactLoad reads the two parts back in the same order.
        /// </summary>
        public void CompactSave(ByteBuffer buff)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buff, false, false);
            helper.SaveFlags();

            ExtractionOptions.CompactSave(buff);
            WordCounts.CompactSave(buff);
        }

        public void CompactLoad(ByteBuffer buff)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buff);

            ExtractionOptions = new Extraction.TermExtractionOptions(buff);
            WordCounts = new WordFrequencyTable(buff);

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }


        /// <summary>
        /// Scores as wordCount raised to LengthFactor, times freq, divided by AvgWordFreq; for one
        /// word the power is 1, so the score is just freq over the average. Example: with wordCount
        /// 2, LengthFactor 1, freq 6 and average 3, the score is 2 * 6 / 3 = 4.
        /// </summary>
        double scoreCore(int wordCount, int freq)
        {
            if (wordCount == 1)
                return freq / WordCounts.AvgWordFreq;
            else
            {
                double factor = this.ExtractionOptions.LengthFactor;
                return (Math.Pow(wordCount, factor) * freq) / WordCounts.AvgWordFreq;
            }
        }

        /// <summary>
        /// An unmerged candidate is scored from its own word count and count. A merged one groups
        /// its own count and each child's count by word count and takes the frequency-weighted
        /// average of scoreCore over the groups. Example with average 1 and factor 1: a parent of 2
        /// words with count 4 and children of 2 words with count 2 and 3 words with count 3 give
        /// groups {2:6, 3:3}. That is scores 12 and 9, so (6*12 + 3*9) / 9 = 11.
        /// </summary>
        internal void ScoreCandidate(Candidate cand)
        {
            if (cand == null) throw new ArgumentNullException("candidate");

            if (cand.MergedCandidateCount == 0)
            {
                cand.Score = this.scoreCore(
                    cand.OriginalSourceTerm.Words.Length,
                    cand.CountWithoutChildren);
            }
            else
            {
                System.Collections.Generic.Dictionary<int, int> wordCountsInMergedCandidates = new System.Collections.Generic.Dictionary<int, int>();
                // The parent's own count seeds its word-count group so it is weighted together
                // with children of the same length.
                wordCountsInMergedCandidates[cand.OriginalSourceTerm.Words.Length] = cand.CountWithoutChildren;
                foreach (Candidate child in cand.MergedCandidates)
                {
                    int wordCount = child.OriginalSourceTerm.Words.Length;
                    if (!wordCountsInMergedCandidates.ContainsKey(wordCount))
                        wordCountsInMergedCandidates[wordCount] = 0;
                    wordCountsInMergedCandidates[wordCount] += child.CountWithoutChildren;
                }

                double totalScore = 0;
                int totalFreq = 0;
                foreach (var pair in wordCountsInMergedCandidates)
                {
                    totalScore += pair.Value * this.scoreCore(pair.Key, pair.Value);
                    totalFreq += pair.Value;
                }

                // If every count is zero, totalScore and totalFreq are both zero and the double
                // division yields NaN.
                cand.Score = totalScore / totalFreq;
            }
        }

        private class CandidatesStorageManager
        {
            const string CandidateDBFileName = "Candidates.db3";
	
			/// <summary>
			/// FailIfMissing makes opening fail when the database file is absent, which is why
			/// CreateDB has to run before the first connection.
			/// </summary>
			private readonly string dbConnectionString;

            private enum HeaderTableKeys
            {
                ActiveRowID = 0
            }

            public CandidatesStorageManager(string texDirectory)
            {

                // The directory is checked up front, so a bad path fails at construction rather
                // than at the first database access.
                if (string.IsNullOrEmpty(texDirectory)) 
                    throw new ArgumentNullException("texDirectory");
                if (!Directory.Exists(texDirectory)) 
                    throw new InvalidOperationException("The directory does not exist.");

				var csb = new SQLiteConnectionStringBuilder();
                csb.DataSource = Path.Combine(texDirectory, CandidateDBFileName);
                csb.DateTimeFormat = SQLiteDateFormats.ISO8601;
                csb.FailIfMissing = true;
                dbConnectionString = csb.ConnectionString;
            }

            /// <summary>
            /// Reads the active row ID from the header table, then every candidate row, rebuilding
            /// each Candidate from its blob with this TEXData as owner.
            /// </summary>
            public void Load(TEXData texData, ProgressReportDelegate progress)
            {
                using (SQLiteConnection con = new SQLiteConnection(dbConnectionString, true))
                {
                    con.Open();
                    // One buffer is refilled from each row by SetFromDbDataReader instead of
                    // allocating per candidate.
                    ByteBuffer buff = new ByteBuffer(84975);
                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        // Read the header
                        cmd.CommandText = "select data from header where key=@key";
                        cmd.Parameters.Add("@key", System.Data.DbType.Int32).Value = (int)HeaderTableKeys.ActiveRowID;
                        // BitConverter uses the machine byte order, as SaveActiveRowIdx does. A
                        // missing header row returns null, and ToInt32 then throws.
                        texData.ActiveRowID = BitConverter.ToInt32((Byte[])cmd.ExecuteScalar(), 0);

                        // Load the candidates
                        cmd.CommandText = "select count(*) from candidates";
                        long count = (long)cmd.ExecuteScalar();
                        // The list is pre-filled with nulls up to the row count so rows can be
                        // assigned by ID in any order. An ID outside 0 to count-1 throws, and
                        // duplicate IDs overwrite each other and leave a null slot.
                        texData.Candidates = new List<Candidate>((int)count);
                        for (int i = 0; i < count; i++) 
                            texData.Candidates.Add(null);

                        int reportCounter = 0;
                        using (var transaction = cmd.Transaction = con.BeginTransaction())
                        {
                            cmd.CommandText = "select id, data from candidates";
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Passes the total and a 1-based counter of rows read so far.
                                    if (progress != null) 
                                        progress(texData.Candidates.Count, ++reportCounter);
                                    int candID = reader.GetInt32(0);
                                    buff.SetFromDbDataReader(reader, 1);
                                    texData.Candidates[candID] = new Candidate(texData, buff);
                                }
                            }
                        }
                    }
                }
            }

            internal void SaveActiveRowIdx(TEXData texData)
            {
                using (SQLiteConnection con = new SQLiteConnection(this.dbConnectionString, true))
                {
                    con.Open();

                    using (SQLiteCommand cmd = con.CreateCommand())
                    {
                        // delete key 0
                        cmd.CommandText = "delete from header where key=@key";
                        cmd.Parameters.Add("@key", System.Data.DbType.Int32).Value = (int)HeaderTableKeys.ActiveRowID;
                        cmd.ExecuteNonQuery();

                        // insert key 0
                        cmd.CommandText = "insert into header(key,data) values(@key,@data)";
                        cmd.Parameters.Add("@data", System.Data.DbType.Object).Value = BitConverter.GetBytes(texData.ActiveRowID);
                        cmd.ExecuteNonQuery();
                    }
                }
            }


            internal bool SaveChangedCandidates(TEXData texData)
            {
                return doSaveCandidates(false, texData, null);
            }

            internal void SaveCandidates(TEXData texData, ProgressReportDelegate progress)
            {
                doSaveCandidates(true, texData, progress);
            }

            /// <summary>
            /// In incremental mode it first scans for any dirty candidate and returns false,
            /// without opening the database, when none is found.
            /// </summary>
            private bool doSaveCandidates(bool fullSave, TEXData texData, ProgressReportDelegate progress)
            {
                if (!fullSave)
                {
                    bool dirty = false;
                    for (int i = 0; i < texData.Candidates.Count && !dirty; i++)
                        dirty |= texData.Candidates[i].Dirty;
                    if (!dirty) return false;
                }

                using (SQLiteConnection con = new SQLiteConnection(dbConnectionString, true))
                {
                    int transactionCounter = 0;
                    SQLiteTransaction transaction = null;
                    con.Open();
                    using (SQLiteCommand insert = con.CreateCommand())
                    using (SQLiteCommand delete = con.CreateCommand())
                    {
                        insert.CommandText = "insert into candidates(id,data) values(@id,@data)";
                        insert.Parameters.Add("@id",   System.Data.DbType.Int32);
                        insert.Parameters.Add("@data", System.Data.DbType.Object);


                        // A full save empties the table once up front; an incremental save deletes
                        // each changed row by its ID just before reinserting it.
                        if (fullSave)
                        {
                            delete.CommandText = "delete from candidates";
                            delete.ExecuteNonQuery();
                        }
                        else
                        {
                            delete.CommandText = "delete from candidates where id=@id";
                            delete.Parameters.Add("@id", System.Data.DbType.Int32);
                        }

                        bool hasChanged = false;
                        ByteBuffer buff = new ByteBuffer(84975);
                        for (int i = 0; i < texData.Candidates.Count; i++)
                        {
                            if (progress != null) 
                                progress(texData.Candidates.Count, i);

                            if (fullSave || texData.Candidates[i].Dirty)
                            {
                                if (transaction == null)
                                    transaction = con.BeginTransaction();

                                hasChanged = true;

                                if (!fullSave)
                                {
                                    delete.Parameters["@id"].Value = texData.Candidates[i].ID;
                                    delete.ExecuteNonQuery();
                                }

                                insert.Parameters["@id"].Value = texData.Candidates[i].ID;
                                texData.Candidates[i].CompactSave(buff);
                                // A copy is taken because the same buffer is reset and reused for
                                // the next candidate.
                                byte[] blob = buff.GetRawBufferCopy();
                                insert.Parameters["@data"].Value = blob;
                                insert.ExecuteNonQuery();

                                buff.Reset();
                                // Commits every 10000 written rows. The next transaction starts
                                // lazily with the following written row, and the remainder is
                                // committed after the loop. Example: 25000 written rows give
                                // commits at 10000, 20000 and a final one for 5000.
                                const int MaxNumTransactions = 10000;
                                if (++transactionCounter >= MaxNumTransactions)
                                {
                                    transactionCounter = 0;
                                    transaction.Commit();
                                    transaction.Dispose();
                                    transaction = null;
                                }
                            }
                        }

                        if (transaction != null)
                        {
                            transaction.Commit();
                            transaction.Dispose();
                        }

                        // True when at least one row was written, so a full save of an empty list
                        // returns false.
                        return hasChanged;
                    }
                }
            }

            /// <summary>
            /// Copies the embedded template database into a byte list in 1024-byte chunks, then
            /// writes it to the session directory with FileMode.Create, replacing any existing
            /// file. A missing resource yields a null stream, and Read then throws.
            /// </summary>
            public static void CreateDB(string texDirectory)
            {

                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                List<byte> blobList = new List<byte>(8192);
                using (System.IO.Stream str = asm.GetManifestResourceStream("RentaZo.TEX.Data.Candidates.db3"))
                {
                    byte[] buffer = new byte[1024];
                    int read;
                    while ((read = str.Read(buffer, 0, 1024)) != 0)
                    {
                        for (int i=0; i!=read; i++)
                            blobList.Add(buffer[i]);
                    }
                }

                string outputPath = System.IO.Path.Combine(texDirectory, CandidateDBFileName);
                using (var output = new System.IO.BinaryWriter(new System.IO.FileStream(outputPath, System.IO.FileMode.Create)))
                    output.Write(blobList.ToArray());
            }
        }

        private class ExtractionDataStorageManager
        {
            const string ExtractionDataFileName = "ExtractionData.dat";
            /// <summary>
            /// Reads the whole file into a buffer of its length with a single Read call and
            /// deserializes it into the given data through CompactLoad.
            /// </summary>
            internal static void Load(string texSessionDir, TEXData data)
            {
                using (FileStream str = new FileStream(Path.Combine(texSessionDir, ExtractionDataFileName), FileMode.Open, FileAccess.Read))
                {
                    byte[] buff = new byte[str.Length];
                    str.Read(buff, 0, buff.Length);
                    ByteBuffer buffer = new ByteBuffer(buff);
                    data.CompactLoad(buffer);
                }
            }

            internal static void Save(string texSessionDir, TEXData data)
            {
                ByteBuffer buff = new ByteBuffer(84975);
                data.CompactSave(buff);
                using (FileStream str = new FileStream(Path.Combine(texSessionDir, ExtractionDataFileName), FileMode.Create, FileAccess.Write))
                {
                    // Only the bytes up to Position are written, not the buffer's full capacity.
                    str.Write(buff.GetRawBuffer(), 0, buff.Position);
                }
            }
        }

        /// <summary>
        /// Reads and/or writes, caches, and serves the occurrences of extracted term candidates.
        /// </summary>
        /// <typeparam name="TStoredOccurrence">Type of the serializable occurrence instances.</typeparam>
        /// <typeparam name="TLightOccurrence">Type of the light occurrence instances used
        ///  for a quick, moderate-detail summary of idem-contextual occurrences.</typeparam>
        /// <typeparam name="TKey">Type of keys used to identify the source of the occurrence.</typeparam>
        public class OccurrencesStorageManager<TStoredOccurrence, TLightOccurrence, TKey>
            where TStoredOccurrence : IStoredCandidateOccurrence<TKey>
            where TLightOccurrence : ILightCandidateOccurrence<TKey>
            where TKey : IEquatable<TKey>
        {
            public const string OccurrencesDataFileName = "Occurrences.dat";
            public const string TBHitsDataFileName = "TBHits.dat";

            string fullFilePath;
            /// <summary>
            /// Set by GetBuildSession; Write and CopyTo throw while it is null.
            /// </summary>
            private FileStream _buildSession = null;
            /// <summary>
            /// Entries are matched only by file position, so they describe the file as it was when
            /// read; ClearCache drops them all.
            /// </summary>
            private DataCache<OccurrenceWithOffset> _cache = new DataCache<OccurrenceWithOffset>(30);
            /// <summary>
            /// Scratch buffer shared by Write, for serializing, and GetOccurrences, for
            /// deserializing.
            /// </summary>
            private ByteBuffer buff = new ByteBuffer(84975);

            private class OccurrenceWithOffset
            {
                public long FilePosition;
                public TStoredOccurrence Item;
            }

            public OccurrencesStorageManager(string dataFilePath)
            {
                if (string.IsNullOrEmpty(dataFilePath))
                    throw new ArgumentNullException("dataFilePath");
                fullFilePath = dataFilePath;
            }

            public void AssertFileExists()
            {
                if (!File.Exists(this.fullFilePath)) throw new FileNotFoundException("The file cannot be openned.", this.fullFilePath);
            }

            /// <summary>
            /// Creates or truncates the data file with exclusive access and returns the stream
            /// itself, so disposing the returned object closes the file.
            /// </summary>
            public IDisposable GetBuildSession()
            {
                _buildSession = new FileStream(fullFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                return _buildSession;
            }


            /// <summary>
            /// Appends one record: a length prefix from BitConverter.GetBytes(buff.Position), then
            /// the serialized bytes. Returns the offset where the prefix starts, which callers
            /// later pass to CopyTo or GetOccurrences. Example: with the 4-byte prefix the readers
            /// expect, a first 50-byte record returns 0 and the next record starts at 54.
            /// </summary>
            internal long Write(TStoredOccurrence occurrence)
            {
                if (_buildSession == null) throw new InvalidOperationException("This method is valid only during extraction with a create session.");

                _buildSession.Seek(0, SeekOrigin.End);
                long result = (long)_buildSession.Position;

                buff.Reset();
                occurrence.CompactSave(buff);

                byte[] lBlobSize = BitConverter.GetBytes(buff.Position);
                _buildSession.Write(lBlobSize, 0, lBlobSize.Length);
                _buildSession.Write(buff.GetRawBuffer(), 0, buff.Position);

                buff.Reset();

                return result;
            }

            /// <summary>
            /// Copies one record verbatim, prefix included, from position in this file to the
            /// target's current position, and returns that position. The target is not moved to its
            /// end, so its stream must already be there, as it is after Write.
            /// </summary>
            internal long CopyTo(long position, OccurrencesStorageManager<TStoredOccurrence, TLightOccurrence, TKey> targetStorage)
            {
                if (targetStorage == null) throw new ArgumentNullException("targetStorage");

                if (_buildSession == null) throw new InvalidOperationException("This method is valid only during extraction with a create session.");
                if (targetStorage._buildSession == null) throw new InvalidOperationException("This method is valid only during extraction with a create session.");

                _buildSession.Seek(position, SeekOrigin.Begin);
                byte[] lSizeBuffer = new byte[4];
                _buildSession.Read(lSizeBuffer, 0, 4);
                int lLength = BitConverter.ToInt32(lSizeBuffer, 0);
                byte[] lBuffer = new byte[lLength];
                _buildSession.Read(lBuffer, 0, lBuffer.Length);

                long result = (long)targetStorage._buildSession.Position;
                targetStorage._buildSession.Write(lSizeBuffer, 0, lSizeBuffer.Length);
                targetStorage._buildSession.Write(lBuffer, 0, lBuffer.Length);
                return result;
            }

            /// <summary>
            /// Returns occurrences keyed by file position. Cached ones come from memory; the others
            /// are read by seeking, reading the 4-byte length and then the body, turned into
            /// objects by the caller's deserializer, and added to the cache. Repeated positions
            /// collapse into one dictionary entry.
            /// </summary>
            internal Dictionary<long, TStoredOccurrence> GetOccurrences(List<long> filePositions,
                Func<ByteBuffer, TStoredOccurrence> deserializer)
            {
                Dictionary<long, TStoredOccurrence> result = new Dictionary<long, TStoredOccurrence>();

                using (FileStream lFileStream = new FileStream(fullFilePath, FileMode.Open, FileAccess.Read))
                {
                    foreach (long pos in filePositions)
                    {
                        OccurrenceWithOffset cached = _cache.TryGet(x => x.FilePosition == pos);
                        if (cached != null) 
                            result[pos] = cached.Item;
                        else
                        {
                            lFileStream.Seek(pos, SeekOrigin.Begin);
                            byte[] lBuffer = new byte[4];
                            lFileStream.Read(lBuffer, 0, 4);
                            int lLength = BitConverter.ToInt32(lBuffer, 0);
                            lBuffer = new byte[lLength];
                            lFileStream.Read(lBuffer, 0, lLength);
                            // The shared buffer is pointed at the record bytes so the deserializer
                            // reads exactly this record.
                            buff.SetBuffer(lBuffer);
                            TStoredOccurrence occurrence = deserializer(buff);
                            result[pos] = occurrence;
                            _cache.Add(new OccurrenceWithOffset()
                            {
                                Item = occurrence,
                                FilePosition = pos
                            });
                        }
                    }
                }

                return result;
            }

            internal void ClearCache()
            {
                _cache.Clear();
            }

        }//of class OccurrencesStorageManager

        /// <summary>
        /// Receives the total and the current step: Load passes a 1-based row counter, and
        /// doSaveCandidates passes a 0-based candidate index.
        /// </summary>
        public delegate void ProgressReportDelegate(int maxProgress, int currentProgress);
    }
}
