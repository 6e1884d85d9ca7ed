/*
 * Keeps documents as rows, each with an optional source segment, target segment and tag, stored as
 * separate blobs in a SQLite database file inside a corpus folder. It also fills
 * per-language-direction queue tables that an indexer drains. Each document record holds a packed
 * list of its rows' blob IDs. The create, replace, sharp-update and remove paths rewrite that list
 * and enqueue index, unindex or context-update actions on the same connection. Each public
 * database method opens and closes its own connection from the stored connection string, while
 * ContentRetriever and IndexIterator keep one connection open until disposed. SQL comes from
 * embedded text templates parsed by createCommand, with table names formatted into the text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using RentaZo.ReferenceDocuments.Common;
using System.Data.SQLite;
using RentaZo.Common.ResFx;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using Bridarix.Utils;
using System.Data.Common;
using System.Reflection;
using System.IO;

namespace RentaZo.ReferenceDocuments.Storage
{
    public class StorageService : IDisposable
    {
        private static int indexActionIndex = 0;
        private static int indexActionUnindex = 1;
        private static int indexActionUpdateContextPre = 2;
        private static int indexActionUpdateContextPost = 3;
        private static int indexActionUpdateLastModified = 4;

        /// <summary>
        /// Set by dispose. The class keeps no connection or command between calls, so disposing it
        /// only flips this flag.
        /// </summary>
        private bool isDisposed = false;
        private string connectionString;

        /// <summary>
        /// Main database file name inside the corpus folder, and the name of the copy that
        /// migration works on. CreateMigrationTarget makes that copy, the OpenMigrationTarget mode
        /// opens it, and FinalizeMigrationTarget swaps it in.
        /// </summary>
        private static string dbFileName = @"Corpus02.bin";
        private static string dbFileNameMigration = @"Corpus02-migration.bin";

        /// <summary>
        /// Rows per transaction. insertDocumentRows, ForceRemoveDocument and ReplaceDocumentBinary
        /// use storeBatchSize, doRetrieveDocument uses loadBatchSize, and AddNewDocToIndexQueue
        /// uses addToQueueBatchSize. With 2048, the commit fires when i % 2048 == 2047, so rows 0
        /// to 2047 share the first transaction.
        /// </summary>
        private static int storeBatchSize = 2048;
        private static int loadBatchSize = 2048;
        private static int addToQueueBatchSize = 2048;

        // Kinda dummy function to avoid DIAG_UNREACHABLECODE.
        private int dummy()
        {
            return StorageService.indexActionUpdateLastModified;
        }

        /// <summary>
        /// Writes a new database file by copying the template database embedded in the assembly. An
        /// existing file raises ResouceAlreadyExistsException before anything is written.
        /// FileMode.CreateNew also makes the write fail if the file appears between that check and
        /// the open.
        /// </summary>
        private void doCreate(string corpusPath)
        {
            string dbFilePath = Path.Combine(corpusPath, dbFileName);
            if (File.Exists(dbFilePath))
                throw new RentaZo.Common.ResouceAlreadyExistsException(RentaZo.Common.ExceptionMessageSources.ReferenceDocuments, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.ResourceAlreadyExists, "RD"), null);

            Assembly execAss = Assembly.GetExecutingAssembly();
            using(Stream strm = execAss.GetManifestResourceStream("RentaZo.ReferenceDocuments.SqlResources.Storage.RefDocData.db3"))
            {
                // The resource is read in 1024-byte chunks and appended byte by byte to one list,
                // so the whole template sits in memory before the single write. The 16 KB capacity
                // is only a starting size; the list grows past it as needed.
                byte[] buff = new byte[1024];
                int bytesToWrite;
                List<byte> blobOut = new List<byte>();
                blobOut.Capacity = 16 * 1024;
                while((bytesToWrite = strm.Read(buff, 0, 1024)) != 0)
                {
                    for(int i = 0; i != bytesToWrite; ++i)
                        blobOut.Add(buff[i]);
                }

                using(BinaryWriter bw = new BinaryWriter(new FileStream(dbFilePath, FileMode.CreateNew)))
                {
                    bw.Write(blobOut.ToArray());
                    bw.Close();
                }
            }
        }

        /// <summary>
        /// Chooses what the constructor does: create the main file from the template first, open
        /// the existing main file, or open the migration copy instead of the main file.
        /// </summary>
        public enum CreateMode
        {
            CreateNew,
            OpenExisting,
            OpenMigrationTarget
        }

        /// <summary>
        /// Only builds the connection string; no connection is opened here. CreateNew runs doCreate
        /// and then points at the main file, so a folder that already has one throws from doCreate.
        /// </summary>
        public StorageService(string corpusPath, CreateMode createMode)
        {
            if(createMode == CreateMode.CreateNew)
                doCreate(corpusPath);

            string fileName = createMode == CreateMode.OpenMigrationTarget ? StorageService.dbFileNameMigration : StorageService.dbFileName;
            SQLiteConnectionStringBuilder cb = new SQLiteConnectionStringBuilder();
            cb.DataSource = Path.Combine(corpusPath, fileName);
            cb.DateTimeFormat = SQLiteDateFormats.ISO8601;
            // FailIfMissing makes a later Open throw when the file does not exist, instead of
            // creating an empty database. A corpus folder without the file therefore fails at its
            // first database operation.
            cb.FailIfMissing = true;
            this.connectionString = cb.ConnectionString;
        }

        /// <summary>
        /// Creates a migration target in the corpus. For testing purposes only!
        /// </summary>
        /// <param name="corpusPath"></param>
        public static void CreateMigrationTarget(string corpusPath)
        {
            // File.Copy is called with overwrite true, so any earlier migration copy is replaced
            // by a fresh copy of the main file.
            string l_sOrigDbFilePath = Path.Combine(corpusPath, dbFileName);
            string l_sDestDbFilePath = Path.Combine(corpusPath, dbFileNameMigration);
            File.Copy(l_sOrigDbFilePath, l_sDestDbFilePath, true);
        }

        /// <summary>
        /// Moves the original database to the orig position and makes the migration target the
        /// original one. For testing purposes only!
        /// </summary>
        /// <param name="corpusPath"></param>
        public static void FinalizeMigrationTarget(string corpusPath)
        {
            string l_sDestDbFilePath = Path.Combine(corpusPath, dbFileName);
            string l_sSrcDbFilePath = Path.Combine(corpusPath, dbFileNameMigration);
            // The original is kept under a .orig name while the two files are swapped. A leftover
            // .orig from an earlier run is deleted first so the move does not collide. Once both
            // moves succeed the backup is deleted as well, so no copy of the old database remains.
            string l_sOriginalBackupPath = l_sDestDbFilePath + @".orig";

            if (File.Exists(l_sOriginalBackupPath))
                File.Delete(l_sOriginalBackupPath);

            IOHelper.MoveFileRetry(l_sDestDbFilePath, l_sOriginalBackupPath);
            IOHelper.MoveFileRetry(l_sSrcDbFilePath, l_sDestDbFilePath);

            File.Delete(l_sOriginalBackupPath);
        }

        /// <summary>
        /// Both Dispose and the finalizer end up here. Repeated calls return at once, and no
        /// resource is released because none is held.
        /// </summary>
        private void dispose(bool isDisposing)
        {
            if (isDisposed)
                return;

            isDisposed = true;
        }

        public void Dispose()
        {
            dispose(true);
        }

        ~StorageService()
        {
            dispose(false);
        }

        private static SQLiteCommand createCommand(SQLiteConnection conn, string resourceName)
        {
            return createCommand(conn, resourceName, null);
        }

        private static SQLiteCommand createCommand(SQLiteConnection conn, string resourceName, params object[] values)
        {
            string sql;
            Assembly execAss = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null for an unknown resource name, which makes the
            // StreamReader constructor throw ArgumentNullException. A misspelled template name
            // therefore fails here.
            using (Stream strm = execAss.GetManifestResourceStream(@"RentaZo.ReferenceDocuments.SqlResources.Storage.Sql" + resourceName + @".txt"))
            {
                using (StreamReader sr = new StreamReader(strm))
                {
                    sql = sr.ReadToEnd();
                }
            }

            string finalSql = @"";
            List<string> parameterNames = new List<string>();

            StringReader lineRdr = new StringReader(sql);
            string line;
            bool paramsDef = false;
            SQLiteCommand ret = null;

            while ((line = lineRdr.ReadLine()) != null)
            {
                // The header ends the SQL part. The text is formatted and the command created at
                // this point because the parameter lines that follow must be added to an existing
                // command.
                if (line.StartsWith(@"// CmdParams"))
                {
                    if (values != null)
                        finalSql = string.Format(finalSql, values);

                    ret = new SQLiteCommand(finalSql, conn);
                    paramsDef = true;
                    continue;
                }

                if (!paramsDef)
                {
                    // Lines are joined back with CRLF, so the command text keeps the template's
                    // line structure, including any line comments in the SQL.
                    finalSql += line + "\r\n";
                }
                else
                {
                    // Only lines starting with @ declare parameters; any other line after the
                    // header is skipped.
                    if (!line.StartsWith(@"@"))
                        continue;

                    string[] parts = line.Split(new char[] { ' ', '\t' });
                    string paramName = parts[0];
                    // The type is taken from the last whitespace-separated token, so words between
                    // the name and the type are ignored. A type word outside the five handled
                    // below throws InvalidOperationException naming that word.
                    string paramType = parts[parts.Length - 1];
                    DbType type;
                    if (paramType == "String")
                        type = DbType.String;
                    else if (paramType == "Integer")
                        type = DbType.Int64;
                    else if (paramType == "DateTime")
                        type = DbType.DateTime;
                    else if (paramType == @"Binary")
                        type = DbType.Binary;
                    else if (paramType == @"Boolean")
                        type = DbType.Boolean;
                    else
                        throw new InvalidOperationException(@"Forgotten DB type: " + paramType);
                    ret.Parameters.Add(paramName, type);
                }
            }

            // A template without a // CmdParams header produces a command with no declared
            // parameters, formatted the same way.
            if (!paramsDef)
            {
                if (values != null)
                    finalSql = string.Format(finalSql, values);

                ret = new SQLiteCommand(finalSql, conn);
            }

            return ret;
        }

        /// <summary>
        /// Binds one blob row with both partner IDs set to SpecialItemIds.None and returns the new
        /// ID, which the InsertBlob template's scalar result delivers as a long. DateTime.MinValue
        /// is refused because that value marks a deleted blob: updateDeletedBlobInfos writes it and
        /// ContentRetriever.GetBlobById returns null for it.
        /// </summary>
        private static uint insertBlob(SQLiteCommand cmdInsertBlob, byte[] blobData, uint docId, string modifUser, DateTime modifDate)
        {
            if (modifDate == DateTime.MinValue)
                throw new ArgumentException(@"Modification time of inserted BLOB must not be DateTime.MinValue");

            // The kind is reset to Unspecified before binding, as every blob-timestamp write in
            // this class does.
            modifDate = DateTime.SpecifyKind(modifDate, DateTimeKind.Unspecified);
            ((DbParameter)cmdInsertBlob.Parameters[@"@modif_date"]).Value = modifDate;
            ((DbParameter)cmdInsertBlob.Parameters[@"@modif_user"]).Value = modifUser;
            ((DbParameter)cmdInsertBlob.Parameters[@"@doc_id"]).Value = docId;
            ((DbParameter)cmdInsertBlob.Parameters[@"@pair_id1"]).Value = (uint)Common.SpecialItemIds.None;
            ((DbParameter)cmdInsertBlob.Parameters[@"@pair_id2"]).Value = (uint) Common.SpecialItemIds.None;
            ((DbParameter)cmdInsertBlob.Parameters[@"@blob_data"]).Value = blobData;

            uint blobId = (uint)(long)((DbCommand)cmdInsertBlob).ExecuteScalar();
            return blobId;
        }

        /// <summary>
        /// Overwrites a blob's data, user and time in place and keeps its ID, so rows that point to
        /// it need no change; SharpUpdateRow uses this for tags. MinValue is refused for the same
        /// reason as in insertBlob.
        /// </summary>
        private static void updateBlob(SQLiteCommand cmdUpdateBlob, uint blobId, DateTime modifDate, string modifUser, byte[] blobData)
        {
            if (modifDate == DateTime.MinValue)
                throw new ArgumentException(@"Modification time of updated BLOB must not be DateTime.MinValue");

            modifDate = DateTime.SpecifyKind(modifDate, DateTimeKind.Unspecified);
            ((DbParameter)cmdUpdateBlob.Parameters[@"@modif_date"]).Value = modifDate;
            ((DbParameter)cmdUpdateBlob.Parameters[@"@modif_user"]).Value = modifUser;
            ((DbParameter)cmdUpdateBlob.Parameters[@"@blob_data"]).Value = blobData;
            ((DbParameter)cmdUpdateBlob.Parameters[@"@blob_id"]).Value = blobId;
            ((DbCommand)cmdUpdateBlob).ExecuteNonQuery();
        }

        /// <summary>
        /// Marks a segment blob as deleted without removing it: the date becomes DateTime.MinValue
        /// and the deleting user is recorded. The row stays so that unindex entries queued for it
        /// can still load its segment. IndexIterator deletes it once it has read such an entry, and
        /// ContentRetriever.GetBlobById already treats it as absent.
        /// </summary>
        private static void updateDeletedBlobInfos(SQLiteCommand cmdUpdateBlobModifInfos, uint blobId, string modifUser)
        {
            DateTime modifDate = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Unspecified);
            ((DbParameter)cmdUpdateBlobModifInfos.Parameters[@"@modif_date"]).Value = modifDate;
            ((DbParameter)cmdUpdateBlobModifInfos.Parameters[@"@modif_user"]).Value = modifUser;
            ((DbParameter)cmdUpdateBlobModifInfos.Parameters[@"@blob_id"]).Value = blobId;
            ((DbCommand)cmdUpdateBlobModifInfos).ExecuteNonQuery();
        }

        /// <summary>
        /// Serialises the segment with CompactSave, stores a copy of the buffer bytes through
        /// insertBlob, and returns the new blob ID.
        /// </summary>
        private static uint insertSegment(SQLiteCommand cmdInsertBlob, Segment seg, uint docId, string modifUser, DateTime modifDate)
        {
            ByteBuffer bb = new ByteBuffer(1024);
            seg.CompactSave(bb);
            byte[] blob = bb.GetRawBufferCopy();

            return insertBlob(cmdInsertBlob, blob, docId, modifUser, modifDate);
        }

        /// <summary>
        /// Makes the up to three blobs of one row point at each other. Each non-None ID gets the
        /// other two as pair_id1 and pair_id2, in source, target, tag order. For IDs 10, 11 and 12,
        /// blob 10 gets (11, 12), blob 11 gets (10, 12) and blob 12 gets (10, 11). With the target
        /// None, blob 10 gets (None, 12) and no update runs for the target.
        /// </summary>
        private static void updatePartnerIds(SQLiteCommand cmdUpdatePartnerIds, uint blobId1, uint blobId2, uint blobId3)
        {
            if (blobId1 != (uint) Common.SpecialItemIds.None)
            {
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@pair_id1"]).Value = blobId2;
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@pair_id2"]).Value = blobId3;
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@blob_id"]).Value = blobId1;
                ((DbCommand)cmdUpdatePartnerIds).ExecuteNonQuery();
            }
            if (blobId2 != (uint)Common.SpecialItemIds.None)
            {
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@pair_id1"]).Value = blobId1;
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@pair_id2"]).Value = blobId3;
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@blob_id"]).Value = blobId2;
                ((DbCommand)cmdUpdatePartnerIds).ExecuteNonQuery();
            }
            if (blobId3 != (uint)Common.SpecialItemIds.None)
            {
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@pair_id1"]).Value = blobId1;
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@pair_id2"]).Value = blobId2;
                ((DbParameter)cmdUpdatePartnerIds.Parameters[@"@blob_id"]).Value = blobId3;
                ((DbCommand)cmdUpdatePartnerIds).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Source and optional target main language code recovered from a queue table name by
        /// GetAllIndexQueueInfos. TrgLangMain is null for a single-language table.
        /// </summary>
        private class LangCodePair
        {
            public readonly string SrcLangMain;
            public readonly string TrgLangMain;

            public LangCodePair(string srcLangMain, string trgLangMain)
            {
                this.SrcLangMain = srcLangMain;
                this.TrgLangMain = trgLangMain;
            }
        }

        /// <summary>
        /// Names the normal queue table of one direction: the source code, then a double underscore
        /// and the target code when there is one. Codes de and en give TBL_IDX_de__en, and de alone
        /// gives TBL_IDX_de. Swapping the arguments gives the queue for the target side.
        /// </summary>
        private static string getIndexTableName(string srcLangMain, string trgLangMain)
        {
            string ret = @"TBL_IDX_";
            ret += srcLangMain;
            if (trgLangMain != null)
                ret += @"__" + trgLangMain;
            return ret;
        }

        /// <summary>
        /// Same naming scheme with the TBL_EXP_IDX_ prefix, used for the express queue of a
        /// direction.
        /// </summary>
        private static string getExpressIndexTableName(string srcLangMain, string trgLangMain)
        {
            string ret = @"TBL_EXP_IDX_";
            ret += srcLangMain;
            if (trgLangMain != null)
                ret += @"__" + trgLangMain;
            return ret;
        }

        /// <summary>
        /// Serialises ensureIndexTable within one StorageService instance, so two threads of that
        /// instance do not both see a missing table and both try to create it.
        /// </summary>
        private readonly object lockIndexQueueCollection = new object();
        
        /// <summary>
        /// Creates the normal queue table (isIndexTable true) or the express one for a direction
        /// when SelectTable returns no row for that name. When the table exists, the early return
        /// still runs the finally block, which closes the reader and disposes the command.
        /// </summary>
        private void ensureIndexTable(SQLiteConnection conn, string srcLangMain, string trgLangMain, bool isIndexTable)
        {
            lock (lockIndexQueueCollection)
            {
                SQLiteCommand cmd = null;
                SQLiteDataReader rdr = null;
                try
                {
                    string tableName = isIndexTable ? StorageService.getIndexTableName(srcLangMain, trgLangMain) : StorageService.getExpressIndexTableName(srcLangMain, trgLangMain);

                    cmd = createCommand(conn, @"SelectTable");
                    ((DbParameter)cmd.Parameters[@"@name"]).Value = tableName;
                    rdr = cmd.ExecuteReader();
                    if (rdr.Read())
                        return;

                    // The lookup command is disposed before the create command is built. Setting
                    // it to null keeps the finally block from disposing it a second time.
                    cmd.Dispose();
                    cmd = null;

                    cmd = createCommand(conn, @"CreateIndexTable", tableName);
                    ((DbCommand)cmd).ExecuteNonQuery();
                    cmd.Dispose();
                    cmd = null;
                }
                finally
                {
                    if (rdr != null)
                    {
                        rdr.Close();
                        rdr.Dispose();
                    }
                    if (cmd != null)
                        cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Queues up to four context refreshes for segments next to an edited area. For each side
        /// there is one neighbour whose following context changed (post action, only the post hash
        /// set) and one whose preceding context changed (pre action, only the pre hash set). IDs
        /// passed as SpecialItemIds.None are skipped. With forceUseRegularQueue the normal queue is
        /// always used; otherwise the express queue is used only when the document has nothing in
        /// the normal one.
        /// </summary>
        private void addContextUpdateToQueue(SQLiteConnection conn, uint documentId, bool forceUseRegularQueue, uint srcIdToUpdateFollowingContext, uint srcCtxtHashPost, uint srcIdToUpdatePrecedingContext, uint srcCtxtHashPre, uint trgIdToUpdateFollowingContext, uint trgCtxtHashPost, uint trgIdToUpdatePrecedingContext, uint trgCtxtHashPre)
        {
            SQLiteCommand cmd = null;
            SQLiteCommand cmd2 = null;
            SQLiteCommand cmd3 = null;
            SQLiteCommand cmd4 = null;
            SQLiteCommand cmdSelect = null;
            SQLiteDataReader rdr = null;

            try
            {
                cmdSelect = createCommand(conn, @"SelectDocLangPair");
                ((DbParameter)cmdSelect.Parameters[@"@doc_id"]).Value = documentId;

                // Each result row overwrites values, so after the loop values holds the last row
                // read: the source code first, then the target code, which is DBNull for a
                // single-language document.
                object[] values = new object[2];
                rdr = cmdSelect.ExecuteReader();

                while (rdr.Read())
                    rdr.GetValues(values);
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                // Codes pass through LangCodeHelper.GetMainLangCodeOrFullCodeForChinese, and the
                // returned strings are what the queue table names are built from. The same call is
                // used everywhere a table name is derived, so all paths agree on the names.
                string srcLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[0]);
                string trgLangMain = null;
                if (!(values[1] is DBNull))
                    trgLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[1]);

                // if there are already rows in the queue for a document, we cannot use the express queue.
                bool useExpressQueue = false;
                if (!forceUseRegularQueue)
                    useExpressQueue = !docExistsInNormalQueue(conn, srcLangMain, trgLangMain, documentId);

                if (srcIdToUpdateFollowingContext != (uint)Common.SpecialItemIds.None)
                {
                    // Each entry gets its own command because the template is formatted with the
                    // table name when the command is created. All four commands are disposed
                    // together in finally.
                    cmd = !useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, trgLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(srcLangMain, trgLangMain));
                    ((DbParameter)cmd.Parameters[@"@segment_id"]).Value = srcIdToUpdateFollowingContext;
                    ((DbParameter)cmd.Parameters[@"@context_hash_pre"]).Value = 0;
                    ((DbParameter)cmd.Parameters[@"@context_hash_post"]).Value = srcCtxtHashPost;
                    ((DbParameter)cmd.Parameters[@"@action"]).Value = StorageService.indexActionUpdateContextPost;
                    ((DbParameter)cmd.Parameters[@"@storage_doc_id"]).Value = documentId;
                    ((DbCommand)cmd).ExecuteNonQuery();
                }

                if (srcIdToUpdatePrecedingContext != (uint)Common.SpecialItemIds.None)
                {
                    cmd2 = !useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, trgLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(srcLangMain, trgLangMain));
                    ((DbParameter)cmd2.Parameters[@"@segment_id"]).Value = srcIdToUpdatePrecedingContext;
                    ((DbParameter)cmd2.Parameters[@"@context_hash_pre"]).Value = srcCtxtHashPre;
                    ((DbParameter)cmd2.Parameters[@"@context_hash_post"]).Value = 0;
                    ((DbParameter)cmd2.Parameters[@"@action"]).Value = StorageService.indexActionUpdateContextPre;
                    ((DbParameter)cmd2.Parameters[@"@storage_doc_id"]).Value = documentId;
                    ((DbCommand)cmd2).ExecuteNonQuery();
                }

                if (trgIdToUpdateFollowingContext != (uint)Common.SpecialItemIds.None)
                {
                    // Target segments are queued in the table for the reversed direction, target
                    // code first, so each side of a language pair drains from its own queue.
                    cmd3 = !useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(trgLangMain, srcLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(trgLangMain, srcLangMain));
                    ((DbParameter)cmd3.Parameters[@"@segment_id"]).Value = trgIdToUpdateFollowingContext;
                    ((DbParameter)cmd3.Parameters[@"@context_hash_pre"]).Value = 0;
                    ((DbParameter)cmd3.Parameters[@"@context_hash_post"]).Value = trgCtxtHashPost;
                    ((DbParameter)cmd3.Parameters[@"@action"]).Value = StorageService.indexActionUpdateContextPost;
                    ((DbParameter)cmd3.Parameters[@"@storage_doc_id"]).Value = documentId;
                    ((DbCommand)cmd3).ExecuteNonQuery();
                }

                if (trgIdToUpdatePrecedingContext != (uint)Common.SpecialItemIds.None)
                {
                    cmd4 = !useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(trgLangMain, srcLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(trgLangMain, srcLangMain));
                    ((DbParameter)cmd4.Parameters[@"@segment_id"]).Value = trgIdToUpdatePrecedingContext;
                    ((DbParameter)cmd4.Parameters[@"@context_hash_pre"]).Value = trgCtxtHashPre;
                    ((DbParameter)cmd4.Parameters[@"@context_hash_post"]).Value = 0;
                    ((DbParameter)cmd4.Parameters[@"@action"]).Value = StorageService.indexActionUpdateContextPre;
                    ((DbParameter)cmd4.Parameters[@"@storage_doc_id"]).Value = documentId;
                    ((DbCommand)cmd4).ExecuteNonQuery();
                }
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }

                if (cmd2 != null)
                    cmd2.Dispose();
                if (cmd != null)
                    cmd.Dispose();
                if (cmd3 != null)
                    cmd3.Dispose();
                if (cmd4 != null)
                    cmd4.Dispose();

                if(cmdSelect != null)
                {
                    cmdSelect.Dispose();
                }
            }
        }

        /// <summary>
        /// Queues an index or unindex entry (chosen by unIndex) for the source and target segment
        /// IDs in dri, with the given context id and hashes; the tag ID is not used. Both express
        /// tables are created first if missing. Whenever the document already has entries in the
        /// normal queue, the entry goes there instead of the express queue.
        /// </summary>
        private void addNewItemToExpressIndexQueue(SQLiteConnection conn, uint documentId, DocRowItem dri, bool unIndex, string contextID, uint srcContextHashPre, uint srcContextHashPost, uint trgContextHashPre, uint trgContextHashPost)
        {
            SQLiteCommand cmdAdd = null;
            SQLiteCommand cmdAdd2 = null;
            SQLiteCommand cmdSelect = null;
            SQLiteDataReader rdr = null;

            try
            {
                cmdSelect = createCommand(conn, @"SelectDocLangPair");
                ((DbParameter)cmdSelect.Parameters[@"@doc_id"]).Value = documentId;

                object[] values = new object[2];
                rdr = cmdSelect.ExecuteReader();

                while (rdr.Read())
                    rdr.GetValues(values);
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                string srcLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[0]);
                string trgLangMain = null;
                if (!(values[1] is DBNull))
                    trgLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[1]);

                ensureIndexTable(conn, srcLangMain, trgLangMain, false);

                if (trgLangMain != null)
                    ensureIndexTable(conn, trgLangMain, srcLangMain, false);

                // if there are already rows in the queue for a document, we cannot use the express queue.
                bool useExpressQueue = !docExistsInNormalQueue(conn, srcLangMain, trgLangMain, documentId);

                if (trgLangMain == null)
                {
                    // Single-language document: one command for the source table only. cmdAdd2
                    // stays null, so a target ID in dri is not queued.
                    cmdAdd = useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(srcLangMain, trgLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, trgLangMain));
                    ((DbParameter)cmdAdd.Parameters[@"@action"]).Value = unIndex ? StorageService.indexActionUnindex : StorageService.indexActionIndex;
                    ((DbParameter)cmdAdd.Parameters[@"@storage_doc_id"]).Value = documentId;
                }
                else
                {
                    cmdAdd = useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(srcLangMain, trgLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, trgLangMain));
                    cmdAdd2 = useExpressQueue ? createCommand(conn, @"AddToIndex", StorageService.getExpressIndexTableName(trgLangMain, srcLangMain)) : createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(trgLangMain, srcLangMain));
                    
                    ((DbParameter)cmdAdd.Parameters[@"@action"]).Value = unIndex ? StorageService.indexActionUnindex : StorageService.indexActionIndex;
                    ((DbParameter)cmdAdd.Parameters[@"@storage_doc_id"]).Value = documentId;
                    ((DbParameter)cmdAdd2.Parameters[@"@action"]).Value = unIndex ? StorageService.indexActionUnindex : StorageService.indexActionIndex;
                    ((DbParameter)cmdAdd2.Parameters[@"@storage_doc_id"]).Value = documentId;
                }

                if (dri.SourceSegId != (uint)Common.SpecialItemIds.None)
                {
                    ((DbParameter)cmdAdd.Parameters[@"@segment_id"]).Value = dri.SourceSegId;
                    ((DbParameter)cmdAdd.Parameters[@"@context"]).Value = contextID;
                    ((DbParameter)cmdAdd.Parameters[@"@context_hash_pre"]).Value = srcContextHashPre;
                    ((DbParameter)cmdAdd.Parameters[@"@context_hash_post"]).Value = srcContextHashPost;
                    ((DbCommand)cmdAdd).ExecuteNonQuery();
                }

                if (cmdAdd2 != null && dri.TargetSegId != (uint)Common.SpecialItemIds.None)
                {
                    ((DbParameter)cmdAdd2.Parameters[@"@segment_id"]).Value = dri.TargetSegId;
                    ((DbParameter)cmdAdd2.Parameters[@"@context"]).Value = contextID;
                    ((DbParameter)cmdAdd2.Parameters[@"@context_hash_pre"]).Value = trgContextHashPre;
                    ((DbParameter)cmdAdd2.Parameters[@"@context_hash_post"]).Value = trgContextHashPost;
                    ((DbCommand)cmdAdd2).ExecuteNonQuery();
                }
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }

                if (cmdAdd2 != null)
                    cmdAdd2.Dispose();

                if (cmdAdd != null)
                    cmdAdd.Dispose();

                if (cmdSelect != null)
                    cmdSelect.Dispose();
            }
        }

        /// <summary>
        /// Reports whether GetQueuedItem finds any row for the document in the normal table of the
        /// source-to-target direction. The reversed table is not checked. The finally block
        /// disposes the reader and command on both the true and false returns.
        /// </summary>
        private bool docExistsInNormalQueue(SQLiteConnection conn, string srcLangCodeMain, string trgLangCodeMain, uint docId)
        {
            SQLiteCommand cmd = null;
            SQLiteDataReader rdr = null;

            try
            {
                string tableName = StorageService.getIndexTableName(srcLangCodeMain, trgLangCodeMain);

                cmd = createCommand(conn, @"GetQueuedItem", tableName);
                ((DbParameter)cmd.Parameters[@"@storage_doc_id"]).Value = docId;
                rdr = cmd.ExecuteReader();

                if (rdr.Read())
                    return true;

                return false;
            }
            finally
            {
                if(rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
        }

        /// <summary>
        /// Inserts every row's blobs, links partners, and then writes the packed row list into the
        /// document record. Returns the new IDs in row order. Blobs are stored in transactions of
        /// storeBatchSize rows, and the row-list update runs after the last commit, outside any
        /// transaction.
        /// </summary>
        private List<DocRowItem> insertDocumentRows(DocumentRow[] rows, uint docId, SQLiteConnection conn)
        {
            SQLiteCommand cmdInsertBlob = null;
            SQLiteCommand cmdUpdatePartnerIds = null;
            SQLiteCommand cmdUpdateDocRows = null;

            SQLiteTransaction tr = null;

            try
            {
                List<DocRowItem> docRowIds = new List<DocRowItem>(rows.Length);

                cmdInsertBlob = createCommand(conn, @"InsertBlob");
                cmdUpdatePartnerIds = createCommand(conn, @"UpdatePartnerIds");

                cmdUpdateDocRows = createCommand(conn, @"UpdateDocRows");

                tr = conn.BeginTransaction();

                // One UtcNow value is taken for the whole call, and any modification time later
                // than it is clamped to it. A source time one hour in the future is stored as now,
                // while past times are kept. A DateTime.MinValue time is not clamped and reaches
                // insertBlob, which throws.
                DateTime now = DateTime.UtcNow;

                for (int i = 0; i != rows.Length; ++i)
                {
                    DocumentRow row = rows[i];
                    uint srcSegId = row.SourceSegment == null ? (uint) Common.SpecialItemIds.None : StorageService.insertSegment(cmdInsertBlob, row.SourceSegment, docId, row.SourceSegModifUser, row.SourceSegModifTime > now ? now : row.SourceSegModifTime);
                    uint trgSegId = row.TargetSegment == null ? (uint) Common.SpecialItemIds.None : StorageService.insertSegment(cmdInsertBlob, row.TargetSegment, docId, row.TargetSegModifUser, row.TargetSegModifTime > now ? now : row.TargetSegModifTime);
                    uint tagId = row.Tag == null ? (uint) Common.SpecialItemIds.None : StorageService.insertBlob(cmdInsertBlob, row.Tag, docId, row.TagModifUser, row.TagModifTime > now ? now : row.TagModifTime);

                    StorageService.updatePartnerIds(cmdUpdatePartnerIds, srcSegId, trgSegId, tagId);
                    docRowIds.Add(new DocRowItem(srcSegId, trgSegId, tagId));

                    // Commits after every storeBatchSize rows. With 5000 rows, commits follow rows
                    // 2047 and 4095, and the final commit below covers the remaining 904.
                    if (i % storeBatchSize == storeBatchSize - 1)
                    {
                        tr.Commit();
                        tr.Dispose();
                        tr = null;

                        tr = conn.BeginTransaction();
                    }
                }

                tr.Commit();
                tr.Dispose();
                tr = null;

                // The capacity allows 12 bytes per row, 4 for the count and 16 spare, so 100 rows
                // give 1220. The layout is a 4-byte row count followed by each DocRowItem as
                // WriteToBuf writes it. Every reader in this class parses it back with
                // ReadNByteUint(4) and new DocRowItem(bb).
                ByteBuffer bb = new ByteBuffer(12 * rows.Length + 4 + 16);
                bb.WriteNByteUint(4, (uint)rows.Length);
                foreach (DocRowItem dri in docRowIds)
                    dri.WriteToBuf(bb);

                ((DbParameter)cmdUpdateDocRows.Parameters[@"@doc_rows"]).Value = bb.GetRawBuffer();
                ((DbParameter)cmdUpdateDocRows.Parameters[@"@doc_id"]).Value = docId;
                ((DbCommand)cmdUpdateDocRows).ExecuteNonQuery();

                return docRowIds;
            }
            finally
            {
                // A live transaction here means an exception occurred. Only the current batch is
                // rolled back; batches already committed stay in the database.
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
                if (cmdUpdateDocRows != null)
                    cmdUpdateDocRows.Dispose();
                if (cmdUpdatePartnerIds != null)
                    cmdUpdatePartnerIds.Dispose();
                if (cmdInsertBlob != null)
                    cmdInsertBlob.Dispose();
            }
        }

        /// <summary>
        /// Creates the document record with its language codes, stores its rows, and returns the
        /// new ID. doc_rows first gets a one-byte value because the real row list can only be built
        /// after insertDocumentRows has created the blobs. Nothing is queued for indexing here;
        /// AddNewDocToIndexQueue does that.
        /// </summary>
        public uint CreateDocument(DocumentRow[] rows, string srcLangCode, string trgLangCode)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmd = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);

                conn.Open();

                cmd = createCommand(conn, @"CreateDocument");
                ((DbParameter)cmd.Parameters["@src_lang_code"]).Value = srcLangCode;
                ((DbParameter)cmd.Parameters["@trg_lang_code"]).Value = trgLangCode;
                ((DbParameter)cmd.Parameters["@doc_rows"]).Value = new byte[] { 0x2a };

                // The scalar result arrives as a long and is narrowed to uint for the document ID.
                uint docId = (uint)(long)((DbCommand)cmd).ExecuteScalar();
                cmd.Dispose();
                cmd = null;

                insertDocumentRows(rows, docId, conn);

                return docId;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Queues every segment of a stored document for indexing in the normal tables of both
        /// directions, with per-row context taken from scp. It also records each non-empty GUID
        /// that scp reports in the GUID index. scp must see exactly as many rows as the stored
        /// document, otherwise the call throws before anything is queued.
        /// </summary>
        public void AddNewDocToIndexQueue(uint id, IStorageContextProvider scp)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdSelect = null;
            SQLiteCommand cmdSelectDoc = null;
            SQLiteCommand cmdIdx = null;
            SQLiteCommand cmdIdx2 = null;
            SQLiteCommand cmdGuidIdx = null;
            SQLiteDataReader rdr = null;
            SQLiteTransaction tr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdSelect = createCommand(conn, @"SelectDocLangPair");
                ((DbParameter)cmdSelect.Parameters[@"@doc_id"]).Value = id;

                object[] values = new object[2];
                rdr = cmdSelect.ExecuteReader();

                while (rdr.Read())
                    rdr.GetValues(values);
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                string srcLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[0]);
                string trgLangMain = null;
                if (!(values[1] is DBNull))
                    trgLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[1]);

                // The normal queue tables for both directions are created if missing before any
                // entry is written to them.
                ensureIndexTable(conn, srcLangMain, trgLangMain, true);

                if (trgLangMain != null)
                    ensureIndexTable(conn, trgLangMain, srcLangMain, true);

                cmdSelectDoc = createCommand(conn, @"SelectDocument");
                ((DbParameter)cmdSelectDoc.Parameters[@"@doc_id"]).Value = id;
                // The stored row list is parsed as a 4-byte count followed by one DocRowItem per
                // row.
                byte[] blob = (byte[])((DbCommand)cmdSelectDoc).ExecuteScalar();
                cmdSelectDoc.Dispose();
                cmdSelectDoc = null;

                ByteBuffer bb = new ByteBuffer(blob, blob.Length);
                uint rowCount = bb.ReadNByteUint(4);

                DocRowItem[] docRowIds = new DocRowItem[rowCount];
                for (int i = 0; i != rowCount; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);
                    docRowIds[i] = dri;
                }

                if (docRowIds.Length != scp.RowCount)
                    throw new Exception(@"Storage context provider and storage are seeing a different number of rows.");

                if (trgLangMain == null)
                {
                    cmdIdx = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, null));
                    
                    ((DbParameter)cmdIdx.Parameters[@"@action"]).Value = StorageService.indexActionIndex;
                    ((DbParameter)cmdIdx.Parameters[@"@storage_doc_id"]).Value = id;
                }
                else
                {
                    cmdIdx = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, trgLangMain));
                    cmdIdx2 = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(trgLangMain, srcLangMain));

                    ((DbParameter)cmdIdx.Parameters[@"@action"]).Value = StorageService.indexActionIndex;
                    ((DbParameter)cmdIdx.Parameters[@"@storage_doc_id"]).Value = id;
                    ((DbParameter)cmdIdx2.Parameters[@"@action"]).Value = StorageService.indexActionIndex;
                    ((DbParameter)cmdIdx2.Parameters[@"@storage_doc_id"]).Value = id;
                }
                
                tr = conn.BeginTransaction();

                for (int i = 0; i != rowCount; ++i)
                {
                    StorageContext scl = scp.GetContextForRow(i);

                    // Source IDs go to the source-to-target table and target IDs to the reversed
                    // one. cmdIdx2 is null for a single-language document, so target IDs are then
                    // skipped.
                    if (docRowIds[i].SourceSegId != (uint) SpecialItemIds.None)
                    {                        
                        ((DbParameter)cmdIdx.Parameters[@"@segment_id"]).Value = docRowIds[i].SourceSegId;
                        ((DbParameter)cmdIdx.Parameters[@"@context"]).Value = scl.ContextID;
                        ((DbParameter)cmdIdx.Parameters[@"@context_hash_pre"]).Value = scl.SrcContextHashPre;
                        ((DbParameter)cmdIdx.Parameters[@"@context_hash_post"]).Value = scl.SrcContextHashPost;
                        ((DbCommand)cmdIdx).ExecuteNonQuery();
                    }
                    if (cmdIdx2 != null && docRowIds[i].TargetSegId != (uint) SpecialItemIds.None)
                    {                        
                        ((DbParameter)cmdIdx2.Parameters[@"@segment_id"]).Value = docRowIds[i].TargetSegId;
                        ((DbParameter)cmdIdx2.Parameters[@"@context"]).Value = scl.ContextID;
                        ((DbParameter)cmdIdx2.Parameters[@"@context_hash_pre"]).Value = scl.TrgContextHashPre;
                        ((DbParameter)cmdIdx2.Parameters[@"@context_hash_post"]).Value = scl.TrgContextHashPost;
                        ((DbCommand)cmdIdx2).ExecuteNonQuery();
                    }

                    // The GUID entry points at the source blob when the row has one and otherwise
                    // at the target blob. Its command is created on the first non-empty GUID and
                    // binds the document ID once.
                    Guid guid = scp.GetGuidForRow(i);
                    if(guid != Guid.Empty)
                    {
                        if(cmdGuidIdx == null)
                        {
                            cmdGuidIdx = createCommand(conn, @"AddToGuidIndex");
                            ((DbParameter)cmdGuidIdx.Parameters[@"@doc_id"]).Value = id;
                        }

                        ((DbParameter)cmdGuidIdx.Parameters[@"@seg_guid"]).Value = guid.ToString();
                        bool isSrcSeg = docRowIds[i].SourceSegId != (uint)SpecialItemIds.None;
                        uint blobId = isSrcSeg ? docRowIds[i].SourceSegId : docRowIds[i].TargetSegId;
                        ((DbParameter)cmdGuidIdx.Parameters[@"@blob_id"]).Value = blobId;
                        ((DbCommand)cmdGuidIdx).ExecuteNonQuery();
                    }

                    if(i % addToQueueBatchSize == addToQueueBatchSize - 1)
                    {
                        tr.Commit();
                        tr.Dispose();
                        tr = null;

                        tr = conn.BeginTransaction();
                    }
                }
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }

                // The transaction still open here holds the last partial batch; it is committed
                // rather than rolled back.
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Commit();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }

                if (cmdGuidIdx != null)
                    cmdGuidIdx.Dispose();
                if (cmdIdx2 != null)
                    cmdIdx2.Dispose();
                if (cmdIdx != null)
                    cmdIdx.Dispose();
                if (cmdSelectDoc != null)
                    cmdSelectDoc.Dispose();
                if (cmdSelect != null)
                    cmdSelect.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Counts the non-None source and target IDs in the stored row list; tags are not counted.
        /// Three rows, one of them without a target, give 5.
        /// </summary>
        public void GetDocSegCounts(uint id, out uint liveSegCount)
        {
            liveSegCount = 0;
        
            SQLiteConnection conn = null;
            SQLiteCommand cmd = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmd = createCommand(conn, @"SelectDocument");
                ((DbParameter)cmd.Parameters[@"@doc_id"]).Value = id;
                byte[] blob = (byte[])((DbCommand)cmd).ExecuteScalar();
                cmd.Dispose();
                cmd = null;

                ByteBuffer bb = new ByteBuffer(blob, blob.Length);
                uint rowCount = bb.ReadNByteUint(4);
                for (int i = 0; i != rowCount; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);
                    if(dri.SourceSegId != (uint)SpecialItemIds.None)
                        ++liveSegCount;
                    if(dri.TargetSegId != (uint)SpecialItemIds.None)
                        ++liveSegCount;
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads every row's source, target and tag blob, with user and time, and hands them to the
        /// sink in row order: InitCollection once with the count, then AddRow for indices 0 to
        /// count minus one. Absent parts arrive as null bytes, a null user and DateTime.MinValue.
        /// The reads run in transactions of loadBatchSize rows, and the one left open at the end is
        /// committed in finally.
        /// </summary>
        private void doRetrieveDocument(uint id, IRetrievedRowSink retrievedRowSink)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdSelectDocument = null;
            SQLiteCommand cmdSelectBlob = null;
            SQLiteDataReader rdr = null;
            SQLiteTransaction tr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdSelectDocument = createCommand(conn, @"SelectDocument");
                ((DbParameter)cmdSelectDocument.Parameters[@"@doc_id"]).Value = id;
                byte[] blob = (byte[])((DbCommand)cmdSelectDocument).ExecuteScalar();
                cmdSelectDocument.Dispose();
                cmdSelectDocument = null;

                ByteBuffer bb = new ByteBuffer(blob, blob.Length);
                uint rowCount = bb.ReadNByteUint(4);

                retrievedRowSink.InitCollection(rowCount);

                cmdSelectBlob = createCommand(conn, @"SelectBlobData");
                tr = conn.BeginTransaction();

                object[] values = new object[3];
                for (int i = 0; i != rowCount; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);

                    byte[] srcBlob = null;
                    string srcModifUser = null;
                    DateTime srcModifTime = DateTime.MinValue;
                    if (dri.SourceSegId != (uint)SpecialItemIds.None)
                    {
                        ((DbParameter)cmdSelectBlob.Parameters[@"@blob_id"]).Value = dri.SourceSegId;
                        // SelectBlobData returns data, user and time in columns 0 to 2. The reader
                        // is closed before the command runs again for the next part. A NULL user
                        // becomes null, and the time goes through
                        // SQLiteDBHelper.CorrectDateTimeType.
                        rdr = cmdSelectBlob.ExecuteReader();
                        rdr.Read();
                        rdr.GetValues(values);
                        rdr.Close();
                        rdr.Dispose();
                        rdr = null;
                        srcBlob = (byte[])values[0];
                        srcModifUser = values[1] == DBNull.Value ? null : (string)values[1];
                        srcModifTime = SQLiteDBHelper.CorrectDateTimeType((DateTime)values[2]);

                    }

                    byte[] trgBlob = null;
                    string trgModifUser = null;
                    DateTime trgModifTime = DateTime.MinValue;
                    if (dri.TargetSegId != (uint)SpecialItemIds.None)
                    {
                        ((DbParameter)cmdSelectBlob.Parameters[@"@blob_id"]).Value = dri.TargetSegId;
                        rdr = cmdSelectBlob.ExecuteReader();
                        rdr.Read();
                        rdr.GetValues(values);
                        rdr.Close();
                        rdr.Dispose();
                        rdr = null;
                        trgBlob = (byte[])values[0];
                        trgModifUser = values[1] == DBNull.Value ? null : (string)values[1];
                        trgModifTime = SQLiteDBHelper.CorrectDateTimeType((DateTime) values[2]);
                    }

                    byte[] tagBlob = null;
                    string tagModifUser = null;
                    DateTime tagModifTime = DateTime.MinValue;
                    if (dri.TagId != (uint)SpecialItemIds.None)
                    {
                        ((DbParameter)cmdSelectBlob.Parameters[@"@blob_id"]).Value = dri.TagId;
                        rdr = cmdSelectBlob.ExecuteReader();
                        rdr.Read();
                        rdr.GetValues(values);
                        rdr.Close();
                        rdr.Dispose();
                        rdr = null;
                        tagBlob = (byte[])values[0];
                        tagModifUser = values[1] == DBNull.Value ? null : (string)values[1];
                        tagModifTime = SQLiteDBHelper.CorrectDateTimeType((DateTime) values[2]);
                    }
                    retrievedRowSink.AddRow(i, dri.SourceSegId, srcBlob, srcModifUser, srcModifTime, dri.TargetSegId, trgBlob, trgModifUser, trgModifTime, dri.TagId, tagBlob, tagModifUser, tagModifTime);

                    // Same batching rule as the write paths: with loadBatchSize 2048, a commit
                    // follows row 2047, row 4095 and so on.
                    if (i % loadBatchSize == loadBatchSize - 1)
                    {
                        tr.Commit();
                        tr.Dispose();
                        tr = null;

                        tr = conn.BeginTransaction();
                    }
                }
            }
            finally
            {
                if(rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Commit();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Commit throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
                if (cmdSelectBlob != null)
                    cmdSelectBlob.Dispose();
                if (cmdSelectDocument != null)
                    cmdSelectDocument.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the rows with source and target parsed back into Segment objects and the tag
        /// left as raw bytes.
        /// </summary>
        public RentaZo.ReferenceDocuments.Common.DocumentRow[] RetrieveDocument(uint id)
        {
            DeserializedRowSink drs = new DeserializedRowSink();
            doRetrieveDocument(id, drs);
            return drs.Rows;
        }

        /// <summary>
        /// Returns the rows as raw blob bytes together with their blob IDs, in the form
        /// ReplaceDocumentBinary takes.
        /// </summary>
        public RentaZo.ReferenceDocuments.Common.CorpusBinaryRow[] RetrieveDocumentBinary(uint id)
        {
            BinaryRowSink brs = new BinaryRowSink();
            doRetrieveDocument(id, brs);
            return brs.Rows;
        }

        /// <summary>
        /// Overwrites blob contents in place through UpdateBlobData, pairing oldRows[i] with
        /// newRows[i] and keeping the old IDs, so the row list, partner links and queues are
        /// untouched. Source and target are written only where the old row had bytes, and a null
        /// new value there throws. The tag is always written and must be non-null.
        /// </summary>
        public void ReplaceDocumentBinary(uint id, CorpusBinaryRow[] oldRows, CorpusBinaryRow[] newRows)
        {
            if (oldRows.Length != newRows.Length)
                throw new ArgumentException(@"oldRows and newRows must contain same number of elements");

            SQLiteConnection conn = null;
            SQLiteCommand cmd = null;
            SQLiteTransaction tr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmd = createCommand(conn, @"UpdateBlobData");
                tr = conn.BeginTransaction();

                int counter = 0;
                for (int i = 0; i != oldRows.Length; ++i)
                {
                    CorpusBinaryRow oldRow = oldRows[i];
                    CorpusBinaryRow newRow = newRows[i];

                    if (oldRow.BlobSource != null)
                    {
                        if (newRow.BlobSource == null)
                            throw new Exception(@"New BLOB null where original had content");
                        ((DbParameter)cmd.Parameters["@blob_data"]).Value = newRow.BlobSource;
                        ((DbParameter)cmd.Parameters["@blob_id"]).Value = oldRow.BlobIdSource;
                        ((DbCommand)cmd).ExecuteNonQuery();
                        ++counter;
                    }

                    if (oldRow.BlobTarget != null)
                    {
                        if (newRow.BlobTarget == null)
                            throw new Exception(@"New BLOB null where original had content");
                        ((DbParameter)cmd.Parameters["@blob_data"]).Value = newRow.BlobTarget;
                        ((DbParameter)cmd.Parameters["@blob_id"]).Value = oldRow.BlobIdTarget;
                        ((DbCommand)cmd).ExecuteNonQuery();
                        ++counter;
                    }

                    // The tag update runs for every row, using the old row's tag ID, whether or
                    // not the old row had tag bytes.
                    if (newRow.BlobTag == null)
                        throw new Exception(@"New tag BLOB must never be null");
                    ((DbParameter)cmd.Parameters["@blob_data"]).Value = newRow.BlobTag;
                    ((DbParameter)cmd.Parameters["@blob_id"]).Value = oldRow.BlobIdTag;
                    ((DbCommand)cmd).ExecuteNonQuery();
                    ++counter;

                    // counter counts executed updates, not rows, and is reset after each commit. A
                    // commit follows once it passes storeBatchSize, so a transaction holds between
                    // 2049 and 2051 updates.
                    if (counter > storeBatchSize)
                    {
                        tr.Commit();
                        tr.Dispose();
                        tr = null;

                        tr = conn.BeginTransaction();
                        counter = 0;
                    }
                }

                tr.Commit();
                tr.Dispose();
                tr = null;
            }
            finally
            {
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
                if (cmd != null)
                    cmd.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }


        /// <summary>
        /// Applies a set of diff ranges to a document in one transaction. Each range's old rows are
        /// unindexed and their blobs retired, its new rows are inserted and queued, and neighbours
        /// get context refreshes. GUIDs are then rewritten and the packed row list saved. diffs and
        /// contexts are matched by position. Returns one RowTagBase array per diff in diffs order,
        /// with null where a diff adds no rows.
        /// </summary>
        public RowTagBase[][] ReplaceRows(Common.StorageDiffRange[] diffs, IStorageContextProvider[] contexts, uint documentId, string userName, DateTime modifDate)
        {
            SQLiteConnection conn = null;
            SQLiteDataReader rdr = null;
            SQLiteCommand cmdSelectDoc = null;
            SQLiteCommand cmdSelectDocLangPair = null;
            SQLiteCommand cmdDeleteBlob = null;
            SQLiteCommand cmdUpdateBlobModifInfos = null;
            SQLiteCommand cmdInsertBlob = null;
            SQLiteCommand cmdUpdatePartnerIds = null;
            SQLiteCommand cmdUpdateDocRows = null;
            SQLiteCommand cmdIndexUnindex = null;
            SQLiteCommand cmdIndexUnindex2 = null;
            SQLiteTransaction tr = null;

            // collect return values
            List<RowTagBase[]> rowTags = new List<RowTagBase[]>();

            // Make sure diff ranges are sorted from smallest to largest by First
            if (diffs.Length != contexts.Length)
                throw new ArgumentException(@"Number of context providers must equal number of diff ranges.");

            // First values must strictly increase: 0, 3, 7 pass, while 3, 3 or 5, 2 throw before
            // any database work starts.
            int prevIdx = -1;
            foreach (Common.StorageDiffRange diff in diffs)
            {
                if (diff.First <= prevIdx)
                    throw new InvalidOperationException(@"Storage diff ranges are not sorted smallest to largest by First");
                prevIdx = (int)diff.First;
            }

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdSelectDoc = createCommand(conn, @"SelectDocument");
                cmdSelectDocLangPair = createCommand(conn, @"SelectDocLangPair");
                cmdDeleteBlob = createCommand(conn, @"DeleteBlob");
                cmdUpdateBlobModifInfos = createCommand(conn, @"UpdateBlobModifInfos");
                cmdInsertBlob = createCommand(conn, @"InsertBlob");
                cmdUpdatePartnerIds = createCommand(conn, @"UpdatePartnerIds");
                cmdUpdateDocRows = createCommand(conn, @"UpdateDocRows");

                string srcLangMain = null;
                string trgLangMain = null;

                ((DbParameter)cmdSelectDocLangPair.Parameters[@"@doc_id"]).Value = documentId;
                rdr = cmdSelectDocLangPair.ExecuteReader();

                object[] values = new object[2];
                while (rdr.Read())
                    rdr.GetValues(values);
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                srcLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[0]);
                if (!(values[1] is DBNull))
                    trgLangMain = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[1]);
                cmdSelectDocLangPair.Dispose();
                cmdSelectDocLangPair = null;

                ((DbParameter)cmdSelectDoc.Parameters[@"@doc_id"]).Value = documentId;
                byte[] blob = (byte[])((DbCommand)cmdSelectDoc).ExecuteScalar();
                ByteBuffer bb = new ByteBuffer(blob, blob.Length);

                uint rowCount = bb.ReadNByteUint(4);
                cmdSelectDoc.Dispose();
                cmdSelectDoc = null;

                // The queue commands are built once and shared by every replaceRows call. That
                // method sets the action to unindex for removed rows, and addNewRows switches it
                // to index for added ones.
                if(trgLangMain == null)
                {
                    cmdIndexUnindex = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, null));
                    ((DbParameter)cmdIndexUnindex.Parameters[@"@action"]).Value = StorageService.indexActionUnindex;
                    ((DbParameter)cmdIndexUnindex.Parameters[@"@storage_doc_id"]).Value = documentId;
                }
                else
                {
                    cmdIndexUnindex = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangMain, trgLangMain));
                    cmdIndexUnindex2 = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(trgLangMain, srcLangMain));
                    ((DbParameter)cmdIndexUnindex.Parameters[@"@action"]).Value = StorageService.indexActionUnindex;
                    ((DbParameter)cmdIndexUnindex.Parameters[@"@storage_doc_id"]).Value = documentId;
                    ((DbParameter)cmdIndexUnindex2.Parameters[@"@action"]).Value = StorageService.indexActionUnindex;
                    ((DbParameter)cmdIndexUnindex2.Parameters[@"@storage_doc_id"]).Value = documentId;
                }

                List<DocRowItem> docRowIds = new List<DocRowItem>();
                for (int i = 0; i != rowCount; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);
                    docRowIds.Add(dri);
                }

                tr = conn.BeginTransaction();

                // Ranges are applied from last to first. Applying one can change the row count
                // after its start, but never shifts the First of a range that comes earlier. Tags
                // are collected in this reverse order and reversed before returning.
                for (int diffCounter = diffs.Length - 1; diffCounter >= 0; --diffCounter)
                {
                    RowTagBase[] newRowTags;
                    docRowIds = replaceRows(diffs[diffCounter], contexts[diffCounter], documentId, userName, modifDate, docRowIds, cmdIndexUnindex, cmdIndexUnindex2, cmdDeleteBlob, cmdUpdateBlobModifInfos, cmdInsertBlob, cmdUpdatePartnerIds, out newRowTags);
                    rowTags.Add(newRowTags);
                    // Neighbour refreshes read the list as it stands after this range is applied,
                    // so the new rows already occupy First onwards.
                    updateRangeNeighborContexts(conn, diffs[diffCounter], contexts[diffCounter], docRowIds, documentId);
                }

                // Runs once after all ranges, when docRowIds holds the final positions that the
                // new rows' RowIdx values refer to.
                updateSegmentGuids(conn, documentId, docRowIds, diffs, contexts);

                // Same row-list layout as insertDocumentRows, written this time inside the
                // transaction so it commits together with the blob changes.
                bb = new ByteBuffer(12 * docRowIds.Count + 4 + 16);
                bb.WriteNByteUint(4, (uint)docRowIds.Count);
                foreach (DocRowItem dri in docRowIds)
                    dri.WriteToBuf(bb);

                ((DbParameter)cmdUpdateDocRows.Parameters[@"@doc_rows"]).Value = bb.GetRawBuffer();
                ((DbParameter)cmdUpdateDocRows.Parameters[@"@doc_id"]).Value = documentId;
                ((DbCommand)cmdUpdateDocRows).ExecuteNonQuery();

                tr.Commit();
                tr.Dispose();
                tr = null;

                cmdUpdateDocRows.Dispose();
                cmdUpdateDocRows = null;
                cmdIndexUnindex.Dispose();
                cmdIndexUnindex = null;
                if(cmdIndexUnindex2 != null)
                {
                    cmdIndexUnindex2.Dispose();
                    cmdIndexUnindex2 = null;
                }
                cmdDeleteBlob.Dispose();
                cmdDeleteBlob = null;
                cmdUpdateBlobModifInfos.Dispose();
                cmdUpdateBlobModifInfos = null;
                cmdInsertBlob.Dispose();
                cmdInsertBlob = null;
                cmdUpdatePartnerIds.Dispose();
                cmdUpdatePartnerIds = null;
                
                rowTags.Reverse();
                return rowTags.ToArray();
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }

                if (cmdUpdateDocRows != null)
                    cmdUpdateDocRows.Dispose();
                if (cmdIndexUnindex2 != null)
                    cmdIndexUnindex2.Dispose();
                if (cmdIndexUnindex != null)
                    cmdIndexUnindex.Dispose();
                if (cmdInsertBlob != null)
                    cmdInsertBlob.Dispose();
                if (cmdUpdateBlobModifInfos != null)
                    cmdUpdateBlobModifInfos.Dispose();
                if (cmdDeleteBlob != null)
                    cmdDeleteBlob.Dispose();
                if (cmdUpdatePartnerIds != null)
                    cmdUpdatePartnerIds.Dispose();
                if (cmdSelectDocLangPair != null)
                    cmdSelectDocLangPair.Dispose();
                if (cmdSelectDoc != null)
                    cmdSelectDoc.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Optionally updates the Guids stored for the added and replaced rows.
        /// </summary>
        /// <param name="conn">The connection to operate on.</param>
        /// <param name="documentId">The document ID to update.</param>
        /// <param name="docRowIds">The DocRowItems to use the blob IDs from while updating.</param>
        /// <param name="diffs">The StorageDiffRanges to iterate on. These ranges must match with <paramref name="contexts"/>.</param>
        /// <param name="contexts">The IStorageContextProviders to use. The elements in this array match with the elements in <paramref name="diffs"/>.</param>
        private void updateSegmentGuids(SQLiteConnection conn, uint documentId, List<DocRowItem> docRowIds, Common.StorageDiffRange[] diffs, IStorageContextProvider[] contexts)
        {
            SQLiteCommand cmdDelete = null;
            SQLiteCommand cmdWrite = null;

            try
            {
                for(int i = 0; i != diffs.Length; i++)
                {
                    Common.StorageDiffRange curRange = diffs[i];
                    IStorageContextProvider curProv = contexts[i];
                    
                    // Each non-empty GUID first deletes any entry for that GUID in this document,
                    // then adds one pointing at the row's new source blob, or at the target blob
                    // when the new row has no source. The position comes from NewRows[j].RowIdx,
                    // read against the final row list.
                    for(int j = 0; j != curRange.NewRows.Length; ++j)
                    {
                        Guid guid = curProv.GetGuidForRow(j);
                        if(guid != Guid.Empty)
                        {
                            // Both commands are created on the first non-empty GUID only, so a
                            // call in which no row has a GUID runs no SQL.
                            if (cmdWrite == null)
                            {
                                cmdWrite = createCommand(conn, @"AddToGuidIndex");
                                ((DbParameter)cmdWrite.Parameters[@"@doc_id"]).Value = documentId;
                                cmdDelete = createCommand(conn, @"DeleteOneFromGuidIndex");
                                ((DbParameter)cmdDelete.Parameters[@"@doc_id"]).Value = documentId;
                            }

                            ((DbParameter)cmdWrite.Parameters[@"@seg_guid"]).Value = guid.ToString();
                            ((DbParameter)cmdDelete.Parameters[@"@seg_guid"]).Value = guid.ToString();
                            ((DbCommand)cmdDelete).ExecuteNonQuery();

                            bool isSrcSeg = curRange.NewRows[j].SourceSegment != null;
                            int idx = (int)curRange.NewRows[j].RowIdx;
                            uint blobId = isSrcSeg ? docRowIds[idx].SourceSegId : docRowIds[idx].TargetSegId;
                            ((DbParameter)cmdWrite.Parameters[@"@blob_id"]).Value = blobId;
                            ((DbCommand)cmdWrite).ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (cmdDelete != null)
                    cmdDelete.Dispose();
                if (cmdWrite != null)
                    cmdWrite.Dispose();
            }
        }

        /// <summary>
        /// Builds a new row list from docRowIds with one diff applied. Rows before First and from
        /// First plus Length onwards are copied, rows inside the range are unindexed and retired,
        /// and the new rows go where the range was. With 5 rows, First 2 and Length 0 puts the new
        /// rows between old rows 1 and 2, First 5 and Length 0 appends them, and First 1 and Length
        /// 2 replaces old rows 1 and 2. rowTags stays null when no rows are added.
        /// </summary>
        private List<DocRowItem> replaceRows(Common.StorageDiffRange diff, IStorageContextProvider scp, uint documentId, string userName, DateTime modifDate, List<DocRowItem> docRowIds, SQLiteCommand cmdAddToQueue1, SQLiteCommand cmdAddToQueue2, SQLiteCommand cmdDeleteBlob, SQLiteCommand cmdUpdateBlobModifInfos, SQLiteCommand cmdInsertBlob, SQLiteCommand cmdUpdatePartnerIds, out RowTagBase[] rowTags)
        {
            if (diff.NewRows.Length != scp.RowCount)
                throw new ArgumentException(@"Context provider sees different number of rows from new rows in diff range.");

            List<DocRowItem> newDocRows = new List<DocRowItem>();
            rowTags = null;

            // process each row in document
            for (int idx = 0; idx < docRowIds.Count; idx++)
            {
                // untouched rows
                if (idx < diff.First || idx >= diff.First + diff.Length)
                {
                    // if it's the first selected row and there are no results, we add new row
                    if (idx == diff.First && diff.Length == 0)
                        rowTags = addNewRows(diff.NewRows, scp, newDocRows, documentId, cmdAddToQueue1, cmdAddToQueue2, cmdInsertBlob, cmdUpdatePartnerIds, userName, modifDate);

                    // keep row unchanged
                    newDocRows.Add(docRowIds[idx]);
                }
                else  // treat all rows from diff.First to diff.First+diff.Length-1, inclusive
                {
                    // delete rows in range from db
                    DocRowItem dri = docRowIds[idx];
                    
                    ((DbParameter)cmdAddToQueue1.Parameters["@action"]).Value = StorageService.indexActionUnindex;
                    ((DbParameter)cmdAddToQueue1.Parameters["@context"]).Value = null;
                    ((DbParameter)cmdAddToQueue1.Parameters["@context_hash_pre"]).Value = 0;
                    ((DbParameter)cmdAddToQueue1.Parameters["@context_hash_post"]).Value = 0;
                    // The shared queue commands are reset to unindex with no context and zero
                    // hashes for every removed row, because addNewRows may have switched them to
                    // index with context values on an earlier pass.
                    if (cmdAddToQueue2 != null)
                    {
                        ((DbParameter)cmdAddToQueue2.Parameters["@action"]).Value = StorageService.indexActionUnindex;
                        ((DbParameter)cmdAddToQueue2.Parameters["@context"]).Value = null;
                        ((DbParameter)cmdAddToQueue2.Parameters["@context_hash_pre"]).Value = 0;
                        ((DbParameter)cmdAddToQueue2.Parameters["@context_hash_post"]).Value = 0;
                    }

                    // Old segment IDs are queued for unindexing in their direction's normal table,
                    // then their tag blob is deleted outright and the segment blobs are only
                    // marked deleted.
                    if (dri.SourceSegId != (uint)SpecialItemIds.None)
                    {
                        ((DbParameter)cmdAddToQueue1.Parameters[@"@segment_id"]).Value = dri.SourceSegId;
                        ((DbCommand)cmdAddToQueue1).ExecuteNonQuery();
                    }
                    if (cmdAddToQueue2 != null && dri.TargetSegId != (uint)SpecialItemIds.None)
                    {
                        ((DbParameter)cmdAddToQueue2.Parameters[@"@segment_id"]).Value = dri.TargetSegId;
                        ((DbCommand)cmdAddToQueue2).ExecuteNonQuery();
                    }

                    ((DbParameter)cmdDeleteBlob.Parameters["@id"]).Value = dri.TagId;
                    ((DbCommand)cmdDeleteBlob).ExecuteNonQuery();

                    // NOTE! Giving update to modification time of old segments is necessary, otherwise the segment update
                    // index table will have row IDs that are not in the blob table.

                    if (dri.SourceSegId != (uint)SpecialItemIds.None)
                        updateDeletedBlobInfos(cmdUpdateBlobModifInfos, dri.SourceSegId, userName);
                    if (dri.TargetSegId != (uint)SpecialItemIds.None)
                        updateDeletedBlobInfos(cmdUpdateBlobModifInfos, dri.TargetSegId, userName);

                    // add new ones if this is the end of the diff range
                    if (idx == diff.First + diff.Length - 1 && diff.NewRows != null)
                        rowTags = addNewRows(diff.NewRows, scp, newDocRows, documentId, cmdAddToQueue1, cmdAddToQueue2, cmdInsertBlob, cmdUpdatePartnerIds, userName, modifDate);
                }
            }

            // if not added in the middle of the document, it's the end
            if (diff.First == docRowIds.Count)
                rowTags = addNewRows(diff.NewRows, scp, newDocRows, documentId, cmdAddToQueue1, cmdAddToQueue2, cmdInsertBlob, cmdUpdatePartnerIds, userName, modifDate);

            return newDocRows;
        }

        /// <summary>
        /// Re-queues corpus segments for context re-indexing, being the neighbors of the segments in the range(s).
        /// We call this function after the diff has been applied (cuz we need the new rows' IDs in there).
        /// </summary>
        private void updateRangeNeighborContexts(SQLiteConnection conn, Common.StorageDiffRange diff, IStorageContextProvider scp, List<DocRowItem> docRowIds, uint documentId)
        {
            // IDs default to SpecialItemIds.None and hashes to 0, so a side without a neighbour to
            // refresh is skipped by addContextUpdateToQueue.
            uint idToUpdateFolllowingContext = (uint)Common.SpecialItemIds.None;
            uint idToUpdatePrecedingContext = (uint)Common.SpecialItemIds.None;
            uint idToUpdateFolllowingContext2 = (uint)Common.SpecialItemIds.None;
            uint idToUpdatePrecedingContext2 = (uint)Common.SpecialItemIds.None;

            uint srcContextHashPre = 0;
            uint srcContextHashPost = 0;
            uint trgContextHashPre = 0;
            uint trgContextHashPost = 0;

            // Finds the first new row with a source segment. If that row's context id is null, the
            // nearest source segment before the range, scanning back from First minus 1, gets a
            // following-context refresh with SrcContextHashes at that row's index. A non-null
            // context id, or no earlier source segment, leaves this side empty. The loop stops at
            // the first source row either way.
            for (int i = 0; i != diff.NewRows.Length; ++i)
            {
                if (diff.NewRows[i].SourceSegment != null)
                {
                    StorageContext ctxt = scp.GetContextForRow(i);
                    if (ctxt.ContextID != null)
                        break;

                    for (int j = (int)diff.First - 1; j >= 0; --j)
                    {
                        if (docRowIds[j].SourceSegId != (uint)Common.SpecialItemIds.None)
                        {
                            idToUpdateFolllowingContext = docRowIds[j].SourceSegId;
                            srcContextHashPost = diff.SrcContextHashes[i];
                            break;
                        }
                    }
                    break;
                }
            }
            // Same search for target segments, using TrgContextHashes and the target IDs of
            // earlier rows.
            for (int i = 0; i != diff.NewRows.Length; ++i)
            {
                if (diff.NewRows[i].TargetSegment != null)
                {
                    StorageContext ctxt = scp.GetContextForRow(i);
                    if (ctxt.ContextID != null)
                        break;

                    for (int j = (int)diff.First - 1; j >= 0; --j)
                    {
                        if (docRowIds[j].TargetSegId != (uint)Common.SpecialItemIds.None)
                        {
                            idToUpdateFolllowingContext2 = docRowIds[j].TargetSegId;
                            trgContextHashPost = diff.TrgContextHashes[i];
                            break;
                        }
                    }
                    break;
                }
            }

            // From the last new row with a source segment, the nearest source segment after the
            // range gets a preceding-context refresh. The scan starts at First plus NewRows.Length
            // because the new rows now sit from First onwards: First 4 with two new rows starts at
            // 6.
            for (int i = diff.NewRows.Length - 1; i >= 0; --i)
            {
                if (diff.NewRows[i].SourceSegment != null)
                {
                    StorageContext ctxt = scp.GetContextForRow(i);
                    if (ctxt.ContextID != null)
                        break;

                    for (int j = (int)diff.First + (int)diff.NewRows.Length; j < docRowIds.Count; ++j)
                    {
                        if (docRowIds[j].SourceSegId != (uint)Common.SpecialItemIds.None)
                        {
                            idToUpdatePrecedingContext = docRowIds[j].SourceSegId;
                            srcContextHashPre = diff.SrcContextHashes[i];
                            break;
                        }
                    }
                    break;
                }
            }
            // Same search for the target side, taking the hash from TrgContextHashes at the last
            // new row with a target.
            for (int i = diff.NewRows.Length - 1; i >= 0; --i)
            {
                if (diff.NewRows[i].TargetSegment != null)
                {
                    StorageContext ctxt = scp.GetContextForRow(i);
                    if (ctxt.ContextID != null)
                        break;

                    for (int j = (int)diff.First + (int)diff.NewRows.Length; j < docRowIds.Count; ++j)
                    {
                        if (docRowIds[j].TargetSegId != (uint)Common.SpecialItemIds.None)
                        {
                            idToUpdatePrecedingContext2 = docRowIds[j].TargetSegId;
                            trgContextHashPre = diff.TrgContextHashes[i];
                            break;
                        }
                    }
                    break;
                }
            }

            // The regular queue is forced here because this document's unindex and index entries
            // for the range were just written to the normal tables.
            addContextUpdateToQueue(conn, documentId, true, idToUpdateFolllowingContext, srcContextHashPost, idToUpdatePrecedingContext, srcContextHashPre, idToUpdateFolllowingContext2, trgContextHashPost, idToUpdatePrecedingContext2, trgContextHashPre);
        }

        /// <summary>
        /// Inserts the new rows' blobs with the given user and time, links partners, and appends
        /// the IDs to docRowIds, the list being built by the caller. Every new segment is queued
        /// for indexing with the context of its position in newRows. Returns one RowTagBase per
        /// row, or null for an empty newRows. A modifTime of DateTime.MinValue makes insertBlob
        /// throw.
        /// </summary>
        private RowTagBase[]  addNewRows(DocumentRow[] newRows, IStorageContextProvider scp, List<DocRowItem> docRowIds, uint documentId, SQLiteCommand cmdAddToQueue1, SQLiteCommand cmdAddToQueue2, SQLiteCommand cmdInsertBlob, SQLiteCommand cmdUpdatePartnerIds, string userName, DateTime modifTime)
        {
            if (newRows.Length != scp.RowCount)
                throw new InvalidOperationException(@"Storage context provider sees different number of rows than actually provided for range.");

            List<RowTagBase> ret = new List<RowTagBase>();
            ((DbParameter)cmdAddToQueue1.Parameters["@action"]).Value = StorageService.indexActionIndex;
            if (cmdAddToQueue2 != null)
                ((DbParameter)cmdAddToQueue2.Parameters["@action"]).Value = StorageService.indexActionIndex;

            int rowIDX = 0;
            foreach (DocumentRow newRow in newRows)
            {
                StorageContext scl = scp.GetContextForRow(rowIDX++);

                uint srcSegId = newRow.SourceSegment == null ? (uint)Common.SpecialItemIds.None : StorageService.insertSegment(cmdInsertBlob, newRow.SourceSegment, documentId, userName, modifTime);
                uint trgSegId = newRow.TargetSegment == null ? (uint)Common.SpecialItemIds.None : StorageService.insertSegment(cmdInsertBlob, newRow.TargetSegment, documentId, userName, modifTime);
                uint tagId = newRow.Tag == null ? (uint)Common.SpecialItemIds.None : StorageService.insertBlob(cmdInsertBlob, newRow.Tag, documentId, userName, modifTime);

                // Every new row gets a tag entry with the shared user and time, whether or not it
                // has a tag blob.
                ret.Add(new RowTagBase(userName, modifTime));

                StorageService.updatePartnerIds(cmdUpdatePartnerIds, srcSegId, trgSegId, tagId);
                docRowIds.Add(new DocRowItem(srcSegId, trgSegId, tagId));

                if (srcSegId != (uint)SpecialItemIds.None)
                {
                    ((DbParameter)cmdAddToQueue1.Parameters[@"@segment_id"]).Value = srcSegId;
                    ((DbParameter)cmdAddToQueue1.Parameters[@"@context"]).Value = scl.ContextID;
                    ((DbParameter)cmdAddToQueue1.Parameters[@"@context_hash_pre"]).Value = scl.SrcContextHashPre;
                    ((DbParameter)cmdAddToQueue1.Parameters[@"@context_hash_post"]).Value = scl.SrcContextHashPost;
                    ((DbCommand)cmdAddToQueue1).ExecuteNonQuery();
                }
                if (cmdAddToQueue2 != null && trgSegId != (uint)SpecialItemIds.None)
                {
                    ((DbParameter)cmdAddToQueue2.Parameters[@"@segment_id"]).Value = trgSegId;
                    ((DbParameter)cmdAddToQueue2.Parameters[@"@context"]).Value = scl.ContextID;
                    ((DbParameter)cmdAddToQueue2.Parameters[@"@context_hash_pre"]).Value = scl.TrgContextHashPre;
                    ((DbParameter)cmdAddToQueue2.Parameters[@"@context_hash_post"]).Value = scl.TrgContextHashPost;
                    ((DbCommand)cmdAddToQueue2).ExecuteNonQuery();
                }
            }

            // An empty newRows yields null rather than an empty array; ReplaceRows passes that
            // null through for the diff.
            if (ret.Count == 0)
                return null;
            return ret.ToArray();
        }

        /// <summary>
        /// Sharply updates a single row in the database. Used to speed up interactive editing in TB.
        /// </summary>
        public RowTagBase SharpUpdateRow(DocumentRow row, StorageContext sc, uint documentId, string userName, uint srcCtxtHash, uint trgCtxtHash)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdInsertBlob = null;
            SQLiteCommand cmdSelectDocument = null;
            SQLiteCommand cmdUpdatePartnerIds = null;
            SQLiteCommand cmdUpdateDocRows = null;
            SQLiteCommand cmdUpdateBlob = null;
            SQLiteCommand cmdUpdateBlobModifInfos = null;
            SQLiteTransaction tr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdInsertBlob = createCommand(conn, @"InsertBlob");
                cmdSelectDocument = createCommand(conn, @"SelectDocument");
                cmdUpdatePartnerIds = createCommand(conn, @"UpdatePartnerIds");
                cmdUpdateDocRows = createCommand(conn, @"UpdateDocRows");
                cmdUpdateBlob = createCommand(conn, @"UpdateBlob");
                cmdUpdateBlobModifInfos = createCommand(conn, @"UpdateBlobModifInfos");
                
                // New segments get fresh blob IDs stamped with one UtcNow value. A null source or
                // target in row keeps that side's old blob ID, which is filled in while the list
                // is read below.
                DateTime modifDate = DateTime.UtcNow;

                uint srcSegId = row.SourceSegment == null ? (uint) Common.SpecialItemIds.None : StorageService.insertSegment(cmdInsertBlob, row.SourceSegment, documentId, userName, modifDate);
                uint trgSegId = row.TargetSegment == null ? (uint) Common.SpecialItemIds.None : StorageService.insertSegment(cmdInsertBlob, row.TargetSegment, documentId, userName, modifDate);
                uint tagId = (uint)Common.SpecialItemIds.None;

                ((DbParameter)cmdSelectDocument.Parameters[@"@doc_id"]).Value = documentId;
                byte[] docBlob = (byte[])((DbCommand)cmdSelectDocument).ExecuteScalar();
                cmdSelectDocument.Dispose();
                cmdSelectDocument = null;

                ByteBuffer bb = new ByteBuffer(docBlob, docBlob.Length);

                uint rowCnt = bb.ReadNByteUint(4);
                List<DocRowItem> docRowItems = new List<DocRowItem>();

                DocRowItem oldRow = new DocRowItem();
                DocRowItem newRow = new DocRowItem();

                // The row list is rebuilt with the same length, replacing only the entry at
                // row.RowIdx. oldRow keeps the former IDs for the unindex and retire steps.
                for (int i = 0; i != rowCnt; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);
                    if (i != row.RowIdx)
                        docRowItems.Add(dri);
                    else
                    {
                        oldRow = dri;

                        if (srcSegId == (uint)Common.SpecialItemIds.None)
                            srcSegId = dri.SourceSegId;
                        if (trgSegId == (uint)Common.SpecialItemIds.None)
                            trgSegId = dri.TargetSegId;
                        // The tag always keeps its old blob ID, because tags are overwritten in
                        // place with updateBlob instead of being inserted.
                        tagId = dri.TagId;

                        newRow = new DocRowItem(srcSegId, trgSegId, tagId);
                        docRowItems.Add(newRow);
                    }
                }

                uint idToUpdatePrecedingContext = (uint) Common.SpecialItemIds.None;
                uint idToUpdateFolllowingContext = (uint) Common.SpecialItemIds.None;
                uint idToUpdatePrecedingContext2 = (uint) Common.SpecialItemIds.None;
                uint idToUpdateFolllowingContext2 = (uint) Common.SpecialItemIds.None;

                // Neighbour refreshes happen only when the row's context id is null, and both
                // sides use that same test.
                bool srcUpdateRequired = sc.ContextID == null;
                bool trgUpdateRequired = sc.ContextID == null;

                if (srcUpdateRequired)
                {
                    if (row.SourceSegment != null)
                    {
                        // Searches outward from the row for the nearest source segments on each
                        // side. The earlier one gets a following-context refresh and the later one
                        // a preceding-context refresh. docRowItems keeps the stored order and
                        // length, so RowIdx positions still match.
                        for (int i = (int)row.RowIdx - 1; i >= 0; --i)
                        {
                            if (docRowItems[i].SourceSegId != (uint)Common.SpecialItemIds.None)
                            {
                                idToUpdateFolllowingContext = docRowItems[i].SourceSegId;
                                break;
                            }
                        }

                        for (int i = (int)row.RowIdx+1; i < docRowItems.Count; ++i)
                        {
                            if (docRowItems[i].SourceSegId != (uint)Common.SpecialItemIds.None)
                            {
                                idToUpdatePrecedingContext = docRowItems[i].SourceSegId;
                                break;
                            }
                        }
                    }
                }

                if (trgUpdateRequired)
                {
                    if (row.TargetSegment != null)
                    {
                        for (int i = (int)row.RowIdx - 1; i >= 0; --i)
                        {
                            if (docRowItems[i].TargetSegId != (uint)Common.SpecialItemIds.None)
                            {
                                idToUpdateFolllowingContext2 = docRowItems[i].TargetSegId;
                                break;
                            }
                        }

                        for (int i = (int)row.RowIdx + 1; i < docRowItems.Count; ++i)
                        {
                            if (docRowItems[i].TargetSegId != (uint)Common.SpecialItemIds.None)
                            {
                                idToUpdatePrecedingContext2 = docRowItems[i].TargetSegId;
                                break;
                            }
                        }
                    }
                }

                tr = conn.BeginTransaction();

                // Only sides that row actually replaces have their old blob marked deleted. A side
                // left null kept its old ID, and that blob stays live.
                if (row.SourceSegment != null)
                    StorageService.updateDeletedBlobInfos(cmdUpdateBlobModifInfos, oldRow.SourceSegId, userName);
                if (row.TargetSegment != null)
                    StorageService.updateDeletedBlobInfos(cmdUpdateBlobModifInfos, oldRow.TargetSegId, userName);
                if (row.Tag != null)
                    StorageService.updateBlob(cmdUpdateBlob, tagId, modifDate, userName, row.Tag);

                StorageService.updatePartnerIds(cmdUpdatePartnerIds, srcSegId, trgSegId, tagId);

                // First queues unindexing of the old segment IDs that changed, passing None for
                // unchanged sides, then indexing of the new ones with the row's context. If only
                // the target changed, the two calls carry (None, old target) and (None, new
                // target). Each call uses the express queue when the document has no entries in
                // the normal one.
                if (oldRow.SourceSegId == newRow.SourceSegId)
                    addNewItemToExpressIndexQueue(conn, documentId, new DocRowItem((uint)Common.SpecialItemIds.None, oldRow.TargetSegId == newRow.TargetSegId ? (uint)Common.SpecialItemIds.None : oldRow.TargetSegId, (uint)Common.SpecialItemIds.None), true, null, 0, 0, 0, 0);
                else
                    addNewItemToExpressIndexQueue(conn, documentId, new DocRowItem(oldRow.SourceSegId, oldRow.TargetSegId == newRow.TargetSegId ? (uint)Common.SpecialItemIds.None : oldRow.TargetSegId, (uint)Common.SpecialItemIds.None), true, null, 0, 0, 0, 0);
                
                if (oldRow.SourceSegId == newRow.SourceSegId)
                    addNewItemToExpressIndexQueue(conn, documentId, new DocRowItem((uint)Common.SpecialItemIds.None, oldRow.TargetSegId == newRow.TargetSegId ? (uint)Common.SpecialItemIds.None : newRow.TargetSegId, (uint)Common.SpecialItemIds.None), false, sc.ContextID, sc.SrcContextHashPre, sc.SrcContextHashPost, sc.TrgContextHashPre, sc.TrgContextHashPost);
                else
                    addNewItemToExpressIndexQueue(conn, documentId, new DocRowItem(oldRow.SourceSegId == newRow.SourceSegId ? (uint)Common.SpecialItemIds.None : newRow.SourceSegId, oldRow.TargetSegId == newRow.TargetSegId ? (uint)Common.SpecialItemIds.None : newRow.TargetSegId, (uint)Common.SpecialItemIds.None), false, sc.ContextID, sc.SrcContextHashPre, sc.SrcContextHashPost, sc.TrgContextHashPre, sc.TrgContextHashPost);

                // The same srcCtxtHash is given for both source refreshes, following and
                // preceding, and trgCtxtHash likewise for both target refreshes.
                if (srcUpdateRequired || trgUpdateRequired)
                    addContextUpdateToQueue(conn, documentId, false, idToUpdateFolllowingContext, srcCtxtHash, idToUpdatePrecedingContext, srcCtxtHash, idToUpdateFolllowingContext2, trgCtxtHash, idToUpdatePrecedingContext2, trgCtxtHash);

                bb = new ByteBuffer(12 * docRowItems.Count + 4 + 16);
                // The original count is written back; the rebuilt list has the same number of rows
                // as the stored one.
                bb.WriteNByteUint(4, rowCnt);
                foreach (DocRowItem dri in docRowItems)
                    dri.WriteToBuf(bb);

                ((DbParameter)cmdUpdateDocRows.Parameters[@"@doc_rows"]).Value = bb.GetRawBuffer();
                ((DbParameter)cmdUpdateDocRows.Parameters[@"@doc_id"]).Value = documentId;
                ((DbCommand)cmdUpdateDocRows).ExecuteNonQuery();

                tr.Commit();
                tr.Dispose();
                tr = null;

                return new RowTagBase(userName, modifDate);
            }
            finally
            {
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
                if (cmdUpdateDocRows != null)
                    cmdUpdateDocRows.Dispose();
                if (cmdUpdateBlobModifInfos != null)
                    cmdUpdateBlobModifInfos.Dispose();
                if (cmdUpdateBlob != null)
                    cmdUpdateBlob.Dispose();
                if (cmdUpdatePartnerIds != null)
                    cmdUpdatePartnerIds.Dispose();
                if (cmdSelectDocument != null)
                    cmdSelectDocument.Dispose();
                if (cmdInsertBlob != null)
                    cmdInsertBlob.Dispose();
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Reports normal and express queue sizes for every direction that has a normal queue
        /// table. Directions come from table names: TBL_IDX_de__en gives (de, en) and TBL_IDX_fr
        /// gives (fr, null). Express tables start with TBL_EXP_IDX_, not TBL_IDX_, so they are not
        /// listed as directions of their own. A direction's express count stays 0 when its express
        /// table does not exist.
        /// </summary>
        public IndexQueueInfo[] GetAllIndexQueueInfos()
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdGetTableNames = null;
            SQLiteCommand cmdGetCount = null;
            SQLiteCommand cmdSelectIndexTable = null;
            SQLiteTransaction tr = null;
            SQLiteDataReader rdr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdGetTableNames = createCommand(conn, @"SelectAllTables");
                tr = conn.BeginTransaction();

                rdr = cmdGetTableNames.ExecuteReader();
                List<string> tableNames = new List<string>();
                while (rdr.Read())
                {
                    string tabName = rdr.GetString(0);
                    if (tabName.StartsWith("TBL_IDX_"))
                        tableNames.Add(tabName.Replace("TBL_IDX_", ""));
                }
                rdr.Close();
                rdr.Dispose();
                rdr = null;
                cmdGetTableNames.Dispose();
                cmdGetTableNames = null;

                List<LangCodePair> langCodes = new List<LangCodePair>();
                foreach (string s in tableNames)
                {
                    if (!s.Contains(@"__"))
                        langCodes.Add(new LangCodePair(s, null));
                    else
                    {
                        // The double underscore is turned into a tab so that a single-character
                        // split separates the two codes.
                        string s2 = s.Replace(@"__", "\t");
                        string[] parts = s2.Split('\t');
                        langCodes.Add(new LangCodePair(parts[0], parts[1]));
                    }
                }

                List<IndexQueueInfo> ret = new List<IndexQueueInfo>();
                foreach (LangCodePair lcp in langCodes)
                {
                    cmdGetCount = createCommand(conn, @"GetIndexQueueSize", StorageService.getIndexTableName(lcp.SrcLangMain, lcp.TrgLangMain));
                    // The queue size arrives as a long and is narrowed to int for IndexQueueInfo.
                    long size = (long)((DbCommand)cmdGetCount).ExecuteScalar();
                    cmdGetCount.Dispose();
                    cmdGetCount = null;

                    long sizeExpress = 0;
                    string expressTableName = StorageService.getExpressIndexTableName(lcp.SrcLangMain, lcp.TrgLangMain);

                    cmdSelectIndexTable = createCommand(conn, @"SelectTable");
                    ((DbParameter)cmdSelectIndexTable.Parameters[@"@name"]).Value = expressTableName;
                    rdr = cmdSelectIndexTable.ExecuteReader();
                    bool hasRow = false;
                    while (rdr.Read())
                    {
                        hasRow = true;
                        break;
                    }
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                    cmdSelectIndexTable.Dispose();
                    cmdSelectIndexTable = null;

                    if (hasRow)
                    {
                        cmdGetCount = createCommand(conn, @"GetIndexQueueSize", StorageService.getExpressIndexTableName(lcp.SrcLangMain, lcp.TrgLangMain));
                        sizeExpress = (long)((DbCommand)cmdGetCount).ExecuteScalar();
                        cmdGetCount.Dispose();
                        cmdGetCount = null;
                    }

                    ret.Add(new IndexQueueInfo(lcp.SrcLangMain, lcp.TrgLangMain, (int)size, (int)sizeExpress));
                }

                tr.Commit();
                tr.Dispose();
                tr = null;

                return ret.ToArray();
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }
                if (cmdGetCount != null)
                {
                    cmdGetCount.Dispose();
                    cmdGetCount = null;
                }
                if (cmdGetTableNames != null)
                {
                    cmdGetTableNames.Dispose();
                    cmdGetTableNames = null;
                }
                if (cmdSelectIndexTable != null)
                {
                    cmdSelectIndexTable.Dispose();
                    cmdSelectIndexTable = null;
                }
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Commit();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Commit throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Returns the full names of all normal and express queue tables, in the form
        /// RecreateIndexQueue takes.
        /// </summary>
        public string[] GetAllIndexQueueTables()
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdGetTableNames = null;
            SQLiteDataReader rdr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdGetTableNames = createCommand(conn, @"SelectAllTables");
                rdr = cmdGetTableNames.ExecuteReader();

                List<string> retTables = new List<string>();
                while (rdr.Read())
                {
                    string tabName = rdr.GetString(0);
                    if (tabName.StartsWith("TBL_IDX_"))
                        retTables.Add(tabName);
                    else if (tabName.StartsWith("TBL_EXP_IDX_"))
                        retTables.Add(tabName);
                }
                rdr.Close();
                rdr.Dispose();
                rdr = null;
                cmdGetTableNames.Dispose();
                cmdGetTableNames = null;

                return retTables.ToArray();
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }
                if (cmdGetTableNames != null)
                {
                    cmdGetTableNames.Dispose();
                    cmdGetTableNames = null;
                }
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Drops and recreates one queue table, discarding every entry queued in it. The name is
        /// checked first because createCommand formats it straight into the SQL text rather than
        /// binding it. Only letters, digits, underscore and hyphen pass, and a null name skips the
        /// check.
        /// </summary>
        public void RecreateIndexQueue(string tableName)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdDrop = null;
            SQLiteCommand cmdCreate = null;

            if (tableName != null)
            {
                foreach (char c in tableName)
                {
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '-')
                        throw new ArgumentException(@"Invalid index queue table name", "tableName");
                }
            }

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdDrop = createCommand(conn, @"DropIndexTable", tableName);
                ((DbCommand)cmdDrop).ExecuteNonQuery();
                cmdCreate = createCommand(conn, @"CreateIndexTable", tableName);
                ((DbCommand)cmdCreate).ExecuteNonQuery();
            }
            finally
            {
                if (cmdCreate != null)
                {
                    cmdCreate.Dispose();
                    cmdCreate = null;
                }
                if (cmdDrop != null)
                {
                    cmdDrop.Dispose();
                    cmdDrop = null;
                }
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Runs the CreateGuidIndexTable template once on a fresh connection.
        /// </summary>
        public void CreateGuidIndex()
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdCreate = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdCreate = createCommand(conn, @"CreateGuidIndexTable");
                ((DbCommand)cmdCreate).ExecuteNonQuery();
            }
            finally
            {
                if(cmdCreate != null)
                {
                    cmdCreate.Dispose();
                    cmdCreate = null;
                }
                if(conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Counts only the normal queue of one direction; the express count is always reported as
        /// 0.
        /// </summary>
        public IndexQueueInfo GetIndexQueueInfo(string srcLangMain, string trgLangMain)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmd = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmd = createCommand(conn, @"GetIndexQueueSize", StorageService.getIndexTableName(srcLangMain, trgLangMain));
                long size = (long)((DbCommand)cmd).ExecuteScalar();

                return new IndexQueueInfo(srcLangMain, trgLangMain, (int)size, 0);
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        /// <summary>
        /// Deletes every tag, source and target blob listed in the document's row list, in
        /// storeBatchSize batches, and returns the deleted segment IDs without the tags. It queues
        /// no unindex entries, leaves the GUID index alone and does not delete the document record.
        /// </summary>
        public List<uint> ForceRemoveDocument(uint docId)
        {
            List<uint> removedSegs = new List<uint>();
            SQLiteConnection conn = null;
            SQLiteCommand cmdSelect = null;
            SQLiteCommand cmdDelete = null;
            SQLiteTransaction tr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdSelect = createCommand(conn, @"SelectDocument");
                ((DbParameter)cmdSelect.Parameters["@doc_id"]).Value = docId;
                byte[] blob = (byte[])((DbCommand)cmdSelect).ExecuteScalar();
                cmdSelect.Dispose();
                cmdSelect = null;

                ByteBuffer bb = new ByteBuffer(blob, blob.Length);
                uint rowCount = bb.ReadNByteUint(4);

                cmdDelete = createCommand(conn, @"DeleteBlob");
                tr = conn.BeginTransaction();

                for (int i = 0; i != rowCount; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);
                    
                    ((DbParameter)cmdDelete.Parameters["@id"]).Value = dri.TagId;
                    ((DbCommand)cmdDelete).ExecuteNonQuery();
                    if (dri.SourceSegId != (uint)SpecialItemIds.None)
                    {
                        ((DbParameter)cmdDelete.Parameters["@id"]).Value = dri.SourceSegId;
                        ((DbCommand)cmdDelete).ExecuteNonQuery();
                        removedSegs.Add(dri.SourceSegId);
                    }
                    if (dri.TargetSegId != (uint) SpecialItemIds.None)
                    {
                        ((DbParameter)cmdDelete.Parameters["@id"]).Value = dri.TargetSegId;
                        ((DbCommand)cmdDelete).ExecuteNonQuery();
                        removedSegs.Add(dri.TargetSegId);
                    }

                    // Same batch rule as insertDocumentRows. A failure rolls back only the current
                    // batch, so blobs deleted in committed batches stay deleted.
                    if(i % storeBatchSize == storeBatchSize - 1)
                    {
                        tr.Commit();
                        tr.Dispose();
                        tr = null;

                        tr = conn.BeginTransaction();
                    }
                }

                tr.Commit();
                tr.Dispose();
                tr = null;

                return removedSegs;
            }
            finally
            {
                if (tr != null)
                {
                    if (tr.Connection != null)
                        tr.Rollback();
                    tr.Dispose();
                    tr = null;
                }

                if (cmdDelete != null)
                    cmdDelete.Dispose();
                if (cmdSelect != null)
                    cmdSelect.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Removes documents one by one, each in its own transaction. A document's segments get
        /// unindex entries, its tag blobs are deleted, all its blobs are stamped DateTime.MinValue
        /// as deleted, and its GUID index entries and document record are deleted. Language pairs
        /// for all IDs are read first in a separate transaction.
        /// </summary>
        public void RemoveDocuments(List<uint> docIds)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdSelectDocLangPair = null;
            SQLiteCommand cmdSelectDocument = null;
            SQLiteCommand cmdIndexUnindex = null;
            SQLiteCommand cmdIndexUnindex2 = null;
            SQLiteCommand cmdDeleteBlob = null;
            SQLiteCommand cmdUpdateDocBlobsModifDate = null;
            SQLiteCommand cmdDeleteGuidIndex = null;
            SQLiteCommand cmdDelete = null;
            SQLiteDataReader rdr = null;
            SQLiteTransaction tr = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);
                conn.Open();

                cmdSelectDocLangPair = createCommand(conn, @"SelectDocLangPair");
                cmdSelectDocument = createCommand(conn, @"SelectDocument");
                cmdDeleteBlob = createCommand(conn, @"DeleteBlob");
                cmdUpdateDocBlobsModifDate = createCommand(conn, @"UpdateDocumentBlobsModifDate");
                cmdDeleteGuidIndex = createCommand(conn, @"DeleteAllFromGuidIndex");
                cmdDelete = createCommand(conn, @"DeleteDocument");

                Dictionary<uint, string> srcLangCodeMains = new Dictionary<uint, string>();
                Dictionary<uint, string> trgLangCodeMains = new Dictionary<uint, string>();

                tr = conn.BeginTransaction();
                foreach(uint docId in docIds)
                {
                    ((DbParameter)cmdSelectDocLangPair.Parameters["@doc_id"]).Value = docId;
                    rdr = cmdSelectDocLangPair.ExecuteReader();

                    object[] values = new object[2];
                    while (rdr.Read())
                        rdr.GetValues(values);
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;

                    // Dictionary.Add throws on a repeated document ID, so a list with duplicates
                    // fails in this first phase, before anything is removed.
                    srcLangCodeMains.Add(docId, LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[0]));
                    if (!(values[1] is DBNull))
                        trgLangCodeMains.Add(docId, LangCodeHelper.GetMainLangCodeOrFullCodeForChinese((string)values[1]));
                    else
                        trgLangCodeMains.Add(docId, (string) null);
                }
                cmdSelectDocLangPair.Dispose();
                cmdSelectDocLangPair = null;
                tr.Commit();
                tr.Dispose();
                tr = null;
                
                // An exception for one document is caught, its transaction is rolled back by the
                // inner finally, and the loop continues with the next ID. The call can therefore
                // return after removing only some of the documents.
                foreach (uint docId in docIds)
                {
                    try
                    {
                        tr = conn.BeginTransaction();

                        ((DbParameter)cmdSelectDocument.Parameters[@"@doc_id"]).Value = docId;
                        byte[] blob = (byte[])((DbCommand)cmdSelectDocument).ExecuteScalar();
                        ByteBuffer bb = new ByteBuffer(blob, blob.Length);
                        uint rowCount = bb.ReadNByteUint(4);

                        // Source IDs are unindexed in the source-to-target table and target IDs in
                        // the reversed one, with no context and zero hashes.
                        cmdIndexUnindex = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(srcLangCodeMains[docId], trgLangCodeMains[docId]));
                        ((DbParameter)cmdIndexUnindex.Parameters[@"@action"]).Value = StorageService.indexActionUnindex;
                        ((DbParameter)cmdIndexUnindex.Parameters[@"@storage_doc_id"]).Value = docId;
                        cmdIndexUnindex2 = createCommand(conn, @"AddToIndex", StorageService.getIndexTableName(trgLangCodeMains[docId], srcLangCodeMains[docId]));
                        ((DbParameter)cmdIndexUnindex2.Parameters[@"@action"]).Value = StorageService.indexActionUnindex;
                        ((DbParameter)cmdIndexUnindex2.Parameters[@"@storage_doc_id"]).Value = docId;

                        ((DbParameter)cmdIndexUnindex.Parameters[@"@context_hash_pre"]).Value = 0;
                        ((DbParameter)cmdIndexUnindex.Parameters[@"@context_hash_post"]).Value = 0;
                        ((DbParameter)cmdIndexUnindex2.Parameters[@"@context_hash_pre"]).Value = 0;
                        ((DbParameter)cmdIndexUnindex2.Parameters[@"@context_hash_post"]).Value = 0;

                        for (int i = 0; i != rowCount; ++i)
                        {
                            DocRowItem dri = new DocRowItem(bb);

                            if (dri.SourceSegId != (uint)SpecialItemIds.None)
                            {
                                ((DbParameter)cmdIndexUnindex.Parameters[@"@segment_id"]).Value = dri.SourceSegId;
                                ((DbCommand)cmdIndexUnindex).ExecuteNonQuery();
                            }
                            if (dri.TargetSegId != (uint)SpecialItemIds.None)
                            {
                                ((DbParameter)cmdIndexUnindex2.Parameters[@"@segment_id"]).Value = dri.TargetSegId;
                                ((DbCommand)cmdIndexUnindex2).ExecuteNonQuery();
                            }

                            ((DbParameter)cmdDeleteBlob.Parameters["@id"]).Value = dri.TagId;
                            ((DbCommand)cmdDeleteBlob).ExecuteNonQuery();
                        }

                        cmdIndexUnindex.Dispose();
                        cmdIndexUnindex = null;
                        cmdIndexUnindex2.Dispose();
                        cmdIndexUnindex2 = null;

                        // Segment blobs are kept but dated MinValue so the queued unindex entries
                        // can still load them; IndexIterator deletes them after reading those
                        // entries.
                        DateTime deleteDateTime = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Unspecified);
                        ((DbParameter)cmdUpdateDocBlobsModifDate.Parameters["@modif_date"]).Value = deleteDateTime;
                        ((DbParameter)cmdUpdateDocBlobsModifDate.Parameters["@doc_id"]).Value = docId;
                        ((DbCommand)cmdUpdateDocBlobsModifDate).ExecuteNonQuery();

                        ((DbParameter)cmdDeleteGuidIndex.Parameters["@doc_id"]).Value = docId;
                        ((DbCommand)cmdDeleteGuidIndex).ExecuteNonQuery();

                        ((DbParameter)cmdDelete.Parameters["@doc_id"]).Value = docId;
                        ((DbCommand)cmdDelete).ExecuteNonQuery();

                        tr.Commit();
                        tr.Dispose();
                        tr = null;
                    }
                    catch (Exception)
                    {
                        // Recreates any shared command that is null before the loop moves on to
                        // the next document.
                        if (cmdSelectDocument == null)
                            cmdSelectDocument = createCommand(conn, @"SelectDocument");
                        if (cmdDeleteBlob == null)
                            cmdDeleteBlob = createCommand(conn, @"DeleteBlob");
                        if (cmdUpdateDocBlobsModifDate == null)
                            cmdUpdateDocBlobsModifDate = createCommand(conn, @"UpdateDocumentBlobsModifDate");
                        if (cmdDelete == null)
                            cmdDelete = createCommand(conn, @"DeleteDocument");
                    }
                    finally
                    {
                        if(tr != null)
                        {
                            try
                            {
                                if (tr.Connection != null)
                                    tr.Rollback();
                            }
                            catch (Exception e2)
                            {
                                Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                            }
                            try
                            {
                                tr.Dispose();
                            }
                            catch (Exception e2)
                            {
                                Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                            }
                            tr = null;
                        }
                    }
                }

                cmdSelectDocument.Dispose();
                cmdSelectDocument = null;
                cmdDeleteBlob.Dispose();
                cmdDeleteBlob = null;
                cmdUpdateDocBlobsModifDate.Dispose();
                cmdUpdateDocBlobsModifDate = null;
                cmdDelete.Dispose();
                cmdDelete = null;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }

                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
                
                if(cmdDelete != null)
                    cmdDelete.Dispose();
                if(cmdDeleteGuidIndex != null)
                    cmdDeleteGuidIndex.Dispose();
                if(cmdUpdateDocBlobsModifDate != null)
                    cmdUpdateDocBlobsModifDate.Dispose();
                if(cmdDeleteBlob != null)
                    cmdDeleteBlob.Dispose();
                if(cmdSelectDocument != null)
                    cmdSelectDocument.Dispose();
                if(cmdSelectDocLangPair != null)
                    cmdSelectDocLangPair.Dispose();
                if(cmdIndexUnindex2 != null)
                    cmdIndexUnindex2.Dispose();
                if(cmdIndexUnindex != null)
                    cmdIndexUnindex.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns SQLiteDBHelper.CorrectDateTimeType of the parsed scalar, or DateTime.MinValue
        /// when its text does not parse. A NULL result comes back as DBNull, whose ToString is
        /// empty, so it also yields MinValue.
        /// </summary>
        public DateTime GetDocumentLastChangeDate(uint docId)
        {
            SQLiteConnection conn = null;
            SQLiteCommand cmdSelectDocumentLastChange = null;

            try
            {
                conn = new SQLiteConnection(connectionString, true);

                conn.Open();

                cmdSelectDocumentLastChange = createCommand(conn, @"GetDocumentLastChangedDate");
                ((DbParameter)cmdSelectDocumentLastChange.Parameters["@doc_id"]).Value = docId;

                DateTime blobDate = DateTime.MinValue;

                if (DateTime.TryParse(cmdSelectDocumentLastChange.ExecuteScalar().ToString(), out blobDate))
                {
                    return SQLiteDBHelper.CorrectDateTimeType(blobDate);
                }

                return DateTime.MinValue;
            }
            finally
            {
                if (cmdSelectDocumentLastChange != null)
                    cmdSelectDocumentLastChange.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// One blob row as read by ContentRetriever.GetBlobById: ID, time, owning document, the two
        /// partner IDs set by updatePartnerIds, raw bytes and user.
        /// </summary>
        public class RawBlobData
        {
            public uint Id;
            public DateTime ModifTime;
            public uint DocumentId;
            public uint Pair1Id;
            public uint Pair2Id;
            public byte[] RawData;
            public string ModifUser;

            public RawBlobData()
            {
            }
        }

        /// <summary>
        /// Per-row context supplied by an IStorageContextProvider: a context id, null when the row
        /// has none, plus source and target hashes for the preceding and following context. A null
        /// ContextID is what makes the replace and sharp-update paths refresh neighbour contexts.
        /// </summary>
        public class StorageContext
        {
            public readonly string ContextID;
            public readonly uint SrcContextHashPre;
            public readonly uint SrcContextHashPost;
            public readonly uint TrgContextHashPre;
            public readonly uint TrgContextHashPost;

            public StorageContext(string contextID, uint srcContextHashPre, uint srcContextHashPost, uint trgContextHashPre, uint trgContextHashPost)
            {
                ContextID = contextID;
                SrcContextHashPre = srcContextHashPre;
                SrcContextHashPost = srcContextHashPost;
                TrgContextHashPre = trgContextHashPre;
                TrgContextHashPost = trgContextHashPost;
            }
        }

        /// <summary>
        /// Keeps one open connection and prepared commands for repeated blob lookups, and callers
        /// must Dispose it to close them. BeginTransaction and EndTransation can wrap a series of
        /// reads in one transaction.
        /// </summary>
        public class ContentRetriever : IDisposable
        {
            private StorageService storageService = null;

            private SQLiteConnection conn = null;
            private SQLiteDataReader rdr = null;
            private SQLiteCommand cmdGetBlobById = null;
            private SQLiteCommand cmdSelectDocument = null;
            private SQLiteCommand cmdGetBlobIdByGuid = null;

            private SQLiteTransaction tr = null;

            public ContentRetriever(StorageService storageService)
            {
                this.storageService = storageService;

                // Reads the parent's private connection string, which is reachable because this
                // class is nested inside StorageService.
                conn = new SQLiteConnection(storageService.connectionString, true);
                conn.Open();

                cmdGetBlobById = createCommand(conn, @"GetBlobById");
                cmdSelectDocument = createCommand(conn, @"SelectDocument");
            }

            /// <summary>
            /// Returns null when the blob does not exist or is dated DateTime.MinValue, the deleted
            /// marker, so retired segments look absent. Columns 1 to 6 hold time, document, the two
            /// partner IDs, data and user. Column 0 is not read because the ID is already known.
            /// </summary>
            public StorageService.RawBlobData GetBlobById(uint blobId)
            {
                StorageService.RawBlobData ret = new StorageService.RawBlobData();

                object[] stuff = new object[7];

                ((DbParameter)cmdGetBlobById.Parameters[@"@blob_id"]).Value = blobId;
                rdr = cmdGetBlobById.ExecuteReader();

                if(!rdr.HasRows)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                    return null;
                }

                rdr.Read();
                rdr.GetValues(stuff);
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                ret.Id = blobId;
                ret.ModifTime = (DateTime)stuff[1];
                if (ret.ModifTime == DateTime.MinValue)
                    return null;
                // Numeric columns arrive as long and are narrowed to uint.
                ret.DocumentId = (uint)(long)stuff[2];
                ret.Pair1Id = (uint)(long)stuff[3];
                ret.Pair2Id = (uint)(long)stuff[4];
                ret.RawData = (byte[])stuff[5];
                ret.ModifUser = stuff[6] == DBNull.Value ? null : (string)stuff[6];

                return ret;
            }

            /// <summary>
            /// Looks up the blob ID stored for this GUID in this document, then loads that blob
            /// through GetBlobById, so a GUID whose blob was deleted also gives null. The lookup
            /// command is created on first use.
            /// </summary>
            public StorageService.RawBlobData GetBlobByGuid(uint storageDocId, Guid guid)
            {
                if (cmdGetBlobIdByGuid == null)
                    cmdGetBlobIdByGuid = createCommand(conn, @"GetBlobIdByGuid");

                object[] vals = new object[1];

                ((DbParameter)cmdGetBlobIdByGuid.Parameters["@doc_id"]).Value = storageDocId;
                ((DbParameter)cmdGetBlobIdByGuid.Parameters["@seg_guid"]).Value = guid.ToString();

                rdr = cmdGetBlobIdByGuid.ExecuteReader();

                if (!rdr.HasRows)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                    return null;
                }

                rdr.Read();
                rdr.GetValues(vals);
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                return GetBlobById((uint)(long)vals[0]);
            }

            /// <summary>
            /// Returns the index of the first row whose source, target or tag ID equals blobId,
            /// scanning the stored row list. If no row matches, it throws.
            /// </summary>
            public uint GetDocRowIdx(uint docId, uint blobId)
            {
                ((DbParameter)cmdSelectDocument.Parameters["@doc_id"]).Value = docId;
                byte[] cont = (byte[])((DbCommand)cmdSelectDocument).ExecuteScalar();
                ByteBuffer bb = new ByteBuffer(cont, cont.Length);
                uint rowCount = bb.ReadNByteUint(4);

                for (uint i = 0; i != rowCount; ++i)
                {
                    DocRowItem dri = new DocRowItem(bb);
                    if (dri.SourceSegId == blobId || dri.TargetSegId == blobId || dri.TagId == blobId)
                        return i;
                }

                throw new Exception(@"Blob does not exist in the document");
            }

            public void BeginTransaction()
            {
                tr = conn.BeginTransaction();
            }

            /// <summary>
            /// Ends a transaction started by BeginTransaction by rolling it back, so nothing is
            /// committed. A call with no transaction open does nothing.
            /// </summary>
            public void EndTransation()
            {
                if(tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in StorageService.ContentRetriever.EndTransation()", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in StorageService.ContentRetriever.EndTransation()", e2);
                    }
                    tr = null;
                }
            }

            /// <summary>
            /// Closes any reader, rolls back any open transaction, then disposes the commands and
            /// closes the connection.
            /// </summary>
            public void Dispose()
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }

                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in StorageService.ContentRetriever.Dispose()", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in StorageService.ContentRetriever.Dispose()", e2);
                    }
                    tr = null;
                }

                if (cmdGetBlobById != null)
                    cmdGetBlobById.Dispose();

                if (cmdSelectDocument != null)
                    cmdSelectDocument.Dispose();

                if (cmdGetBlobIdByGuid != null)
                    cmdGetBlobIdByGuid.Dispose();

                if (conn != null)
                {
                    if (conn.State == ConnectionState.Open)
                        conn.Close();
                    conn.Dispose();
                }
            }
        }

    #region IRetrievedRowSink
    /// <summary>
    /// Receives rows from doRetrieveDocument: InitCollection once with the row count, then AddRow
    /// for each index from 0. Absent parts come with a None ID, null bytes, a null user and a
    /// MinValue time.
    /// </summary>
    private interface IRetrievedRowSink
    {
        void InitCollection(uint rowCount);
        void AddRow(int rowIdx, uint srcBlobId, byte[] srcBlob, string srcModifUser, DateTime srcModifTime, uint trgBlobId, byte[] trgBlob, string trgModifUser, DateTime trgModifTime, uint tagBlobId, byte[] tagBlob, string tagModifUser, DateTime tagModifTime);
    }
    #endregion

    #region IStorageContextProvider
    /// <summary>
    /// Lets StorageService add context info to the indexing queue
    /// </summary>
    public interface IStorageContextProvider
    {
        /// <summary>
        /// Row indices count from 0 within the rows the provider was built for: the whole document
        /// in AddNewDocToIndexQueue and a diff's new rows in the replace paths. RowCount must equal
        /// that number, or those paths throw.
        /// </summary>
        StorageContext GetContextForRow(int rowIX);
        Guid GetGuidForRow(int rowIX);
        int RowCount { get; }
    }
    #endregion

    #region DeserializedRowSink
    /// <summary>
    /// Parses source and target bytes back into Segment objects, skipping parts whose ID is None,
    /// and stores each row at its index. Tags stay raw.
    /// </summary>
    private class DeserializedRowSink : IRetrievedRowSink
    {
        private DocumentRow[] rows;

        public void InitCollection(uint rowCount)
        {
            rows = new DocumentRow[rowCount];
        }

        public void AddRow(int rowIdx, uint srcBlobId, byte[] srcBlob, string srcModifUser, DateTime srcModifTime, uint trgBlobId, byte[] trgBlob, string trgModifUser, DateTime trgModifTime, uint tagBlobId, byte[] tagBlob, string tagModifUser, DateTime tagModifTime)
        {
            Segment src = null;
            if (srcBlobId != Common.SpecialItemIds.None)
            {
                ByteBuffer srcBuf = new ByteBuffer(srcBlob, srcBlob.Length);
                src = new Segment(srcBuf);
            }

            Segment trg = null;
            if (trgBlobId != Common.SpecialItemIds.None)
            {
                ByteBuffer trgBuf = new ByteBuffer(trgBlob, trgBlob.Length);
                trg = new Segment(trgBuf);
            }

            DocumentRow row = new DocumentRow((uint)rowIdx, src, srcModifTime, srcModifUser, trg, trgModifTime, trgModifUser, tagBlob, tagModifTime, tagModifUser);
            rows[rowIdx] = row;
            ++rowIdx;
        }

        public DocumentRow[] Rows { get { return rows; } }
    }
    #endregion

    #region BinaryRowSink
    /// <summary>
    /// Keeps each row's IDs and raw bytes as retrieved, without parsing segments.
    /// </summary>
    private class BinaryRowSink : IRetrievedRowSink
    {
        private Common.CorpusBinaryRow[] rows;

        public void InitCollection(uint rowCount)
        {
            rows = new Common.CorpusBinaryRow[rowCount];
        }

        public void AddRow(int rowIdx, uint srcBlobId, byte[] srcBlob, string srcModifUser, DateTime srcModifTime, uint trgBlobId, byte[] trgBlob, string trgModifUser, DateTime trgModifTime, uint tagBlobId, byte[] tagBlob, string tagModifUser, DateTime tagModifTime)
        {
            Common.CorpusBinaryRow row = new Common.CorpusBinaryRow(srcBlobId, srcBlob, trgBlobId, trgBlob, tagBlobId, tagBlob);
            rows[rowIdx] = row;
            ++rowIdx;
        }

        public Common.CorpusBinaryRow[] Rows { get { return rows; } }
    }
    #endregion

    #region IndexIterator
    /// <summary>
    /// Drains one queue table in pages. GetNextBunch reads up to howMany entries, turns them into
    /// SegmentToIndex items, and remembers the last queue ID read and the blobs of unindex entries.
    /// BatchFinished then deletes those blobs and the processed queue rows, so it depends on state
    /// left by GetNextBunch.
    /// </summary>
    public class IndexIterator : IDisposable
    {
        private StorageService storageService;
        private string indexTableName;
        private SQLiteConnection conn = null;
        private SQLiteTransaction tr = null;
        private SQLiteDataReader rdr = null;
        private SQLiteDataReader rdr2 = null;
        private SQLiteCommand cmdGetIndexes = null;
        private SQLiteCommand cmdSelectBlobData = null;
        private SQLiteCommand cmdDeleteBlob = null;
        private SQLiteCommand cmdDeleteIndex = null;

        /// <summary>
        /// startIndex is the offset of the next page and grows by howMany on every call, whatever
        /// the page returned.
        /// </summary>
        private int startIndex = 0;
        private uint lastIndexIDToDelete = 0;
        private List<uint> blobIDsToDelete = new List<uint>();

        /// <summary>
        /// isExpress selects the TBL_EXP_IDX_ table instead of TBL_IDX_. The table name is fixed
        /// into both queue commands at construction.
        /// </summary>
        public IndexIterator(StorageService storageService, string srcLangCodeMain, string trgLangCodeMain, bool isExpress)
        {
            this.storageService = storageService;
            this.indexTableName = isExpress ? StorageService.getExpressIndexTableName(srcLangCodeMain, trgLangCodeMain) : StorageService.getIndexTableName(srcLangCodeMain, trgLangCodeMain);
            conn = new SQLiteConnection(this.storageService.connectionString, true);
            conn.Open();
            cmdGetIndexes = createCommand(conn, @"GetQueuedItems", indexTableName);
            cmdSelectBlobData = createCommand(conn, @"SelectBlobData");
            cmdDeleteBlob = createCommand(conn, @"DeleteBlob");
            cmdDeleteIndex = createCommand(conn, @"DeleteQueuedItems", indexTableName);
        }

        public SegmentToIndex[] GetNextBunch(int howMany)
        {
            try
            {
                List<SegmentToIndex> ret = new List<SegmentToIndex>();

                tr = conn.BeginTransaction();

                ((DbParameter)cmdGetIndexes.Parameters[@"@limit"]).Value = howMany;
                ((DbParameter)cmdGetIndexes.Parameters[@"@offset"]).Value = this.startIndex;
                this.startIndex += howMany;
                rdr = cmdGetIndexes.ExecuteReader();

                while (rdr.Read())
                {
                    // Columns read: 0 queue ID, 1 blob ID, 2 action, 4 context, and 5 and 6 the
                    // pre and post hashes. The numbers go through GetInt32 and are cast to uint.
                    uint queueID = (uint)rdr.GetInt32(0);
                    uint blobID = (uint)rdr.GetInt32(1);
                    uint action = (uint)rdr.GetInt32(2);

                    // Blobs of unindex entries are added for deletion as soon as they are read,
                    // even when the entry is skipped below.
                    if(action == StorageService.indexActionUnindex)
                        blobIDsToDelete.Add(blobID);

                    string context = null;
                    object o = rdr.GetValue(4);
                    if (o != null && o is string)
                        context = (string)o;

                    uint contextHashPre = (uint)rdr.GetInt32(5);
                    uint contextHashPost = (uint)rdr.GetInt32(6);
                    object[] values = new object[3];

                    ((DbParameter)cmdSelectBlobData.Parameters[@"@blob_id"]).Value = blobID;
                    rdr2 = cmdSelectBlobData.ExecuteReader();
                    rdr2.Read();
                    rdr2.GetValues(values);
                    rdr2.Close();
                    rdr2.Dispose();
                    rdr2 = null;
                    Segment seg = null;
                    // Segment data can be NULL, in which case index and unindex entries are
                    // skipped. Because of the continue, lastIndexIDToDelete does not move to those
                    // entries.
                    if (values[0] != null && !(values[0] is DBNull))
                    {
                        byte[] blob = (byte[])values[0];
                        ByteBuffer bb = new ByteBuffer(blob, blob.Length);
                        seg = new Segment(bb);
                    }
                    DateTime modifTime = (DateTime) values[2];

                    if(action == StorageService.indexActionIndex)
                    {
                        if (seg == null)
                            continue;
                        ret.Add(new SegmentToIndex(blobID, modifTime, seg, context, contextHashPre, contextHashPost));
                    }
                    else if(action == StorageService.indexActionUnindex)
                    {
                        if (seg == null)
                            continue;
                        ret.Add(new SegmentToIndex(blobID, seg));
                    }
                    else if(action == StorageService.indexActionUpdateContextPost)
                    {
                        // Context refreshes carry only the blob ID and the new hash; the boolean
                        // tells whether it is the preceding or following hash.
                        ret.Add(new SegmentToIndex(blobID, contextHashPost, false));
                    }
                    else if(action == StorageService.indexActionUpdateContextPre)
                    {
                        ret.Add(new SegmentToIndex(blobID, contextHashPre, true));
                    }

                    // Entries with an action not handled above add no item but still advance the
                    // last queue ID.
                    lastIndexIDToDelete = queueID;
                }
                rdr.Close();
                rdr.Dispose();
                rdr = null;

                tr.Commit();
                tr.Dispose();
                tr = null;

                return ret.ToArray();
            }
            finally
            {
                if(rdr2 != null)
                {
                    rdr2.Close();
                    rdr2.Dispose();
                }
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                }


                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
            }
        }

        /// <summary>
        /// Deletes the blobs collected from unindex entries and the queue rows, passing
        /// DeleteQueuedItems the last queue ID read, all in one transaction. The list is cleared
        /// only after the commit succeeds, so a failed batch keeps it for the next try.
        /// </summary>
        public void BatchFinished()
        {
            try
            {
                tr = conn.BeginTransaction();

                foreach (uint id in blobIDsToDelete)
                {
                    ((DbParameter)this.cmdDeleteBlob.Parameters[@"@id"]).Value = id;
                    ((DbCommand)cmdDeleteBlob).ExecuteNonQuery();
                }

                ((DbParameter)this.cmdDeleteIndex.Parameters["@lastId"]).Value = lastIndexIDToDelete;
                ((DbCommand)this.cmdDeleteIndex).ExecuteNonQuery();

                tr.Commit();
                blobIDsToDelete.Clear();
                tr.Dispose();
                tr = null;
            }
            finally
            {
                if (tr != null)
                {
                    try
                    {
                        if (tr.Connection != null)
                            tr.Rollback();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Rollback throws in finally", e2);
                    }
                    try
                    {
                        tr.Dispose();
                    }
                    catch (Exception e2)
                    {
                        Log.WriteError(@"SQLiteTransaction.Dispose throws in finally", e2);
                    }
                    tr = null;
                }
            }
        }
        
        /// <summary>
        /// Releases the commands and closes the connection. No transaction stays open between
        /// calls, because both methods above close theirs.
        /// </summary>
        public void Dispose()
        {
            if (cmdGetIndexes != null)
                cmdGetIndexes.Dispose();
            if (cmdSelectBlobData != null)
                cmdSelectBlobData.Dispose();
            if (cmdDeleteIndex != null)
                cmdDeleteIndex.Dispose();
            if (cmdDeleteBlob != null)
                cmdDeleteBlob.Dispose();
            if (conn != null)
            {
                if (conn.State == ConnectionState.Open)
                    conn.Close();
                conn.Dispose();
            }
        }
    }
    #endregion
    }
}
