using System;
using System.Data;
using System.Data.Common;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common.Job;

namespace RentaZo.Translation.Storage
{
    /// <summary>
    /// A transaction object for a Storage instance.
    /// 
    /// You can no longer use scopes to apply the same read-only or read-write transaction for multiple
    /// operations. The scope will start a transaction on demand, then commit it on demand (either
    /// implicitly, or per MS's suggestion in IDbTransaction on calling it explicitly). Opening transactions
    /// pre-emptively is a thing of the past now.
    /// </summary>
    public class DBStorageScope : IDisposable
    {
        /// <summary>
        /// Factory and connection are cleared on the outer Dispose; factory methods check disposed
        /// before using them.
        /// </summary>
        private DbProviderFactory myFactory;
        private DbConnection myConnection;
        private DbTransaction myTransaction;

        /// <summary>
        /// The scope that was current on this thread when this one was created
        /// </summary>
        private DBStorageScope previousCurrent;

        // We fire this instead of calling any dbTransaction.Commit() method. The caller of this Storage is responsible for
        // either calling dbTransaction.Commit(), or firing this action. This allows us to apply "extra" work to be done on the
        // same transaction as Storage changes. An example for this would be search providers that need to be in sync with the DB.
        private Action<DbTransaction> commitTransaction;

        /// <summary>
        /// Whether this is an ordinary storage (filled with rows etc.) or just a temporary server-side store which might be
        /// unable to provide certain features
        /// </summary>
        public bool IsServerSide;

        /// <summary>
        /// Structures in the storage have a bool member which says whether their modification
        /// or addition should be registered as a database change that must be (potentially)
        /// updated on servers as well. This requirement is true for doc vers, rows and verdicts.
        /// We can check locally whether we have anything that defines us as having changes of this
        /// type - if there's anything in the storage object's list we should register it as a
        /// real change.
        /// </summary>
        public bool HasChangesForServerSync;

        /// <summary>
        /// This is a reference to an IProjectContext, which can be reliably used to synchronize
        /// access to project resources (like the project storage, database etc).
        /// </summary>
        public IProjectContext ProjectContext;

        /// <summary>
        /// Stores which rows are affected by the save and are to be saved
        /// to the server.
        /// </summary>
        public int firstRowToSave, saveRangeLength;

        /// <summary>
        /// Indicates how many inner Dispose() calls must be made until the scope is considered released
        /// </summary>
        private int nestedcount;

        /// <summary>
        /// For DBs with autocommit like SQLite, counts changes in the database to commit from time to time
        /// </summary>
        private int pendingChangeCount;

        /// <summary>
        /// Commits happen on the 101st pending change, since the check is strictly greater than
        /// this limit.
        /// </summary>
        private const int CommitItemLimit = 100;

        /// <summary>
        /// Standard options that may affect all writing accesses in this scope
        /// </summary>
        public SavePreferences SavePreferences;

        /// <summary>
        /// True after dispose was called
        /// </summary>
        private bool disposed;

        /// <summary>
        /// A thread-bound current operation scope used for child snippet generation
        /// </summary>
        [ThreadStatic]
        public static DBStorageScope Current;

        /// <summary>
        /// Initializes a new instance of the Scope class.
        /// </summary>
        /// <param name="factory">provider factory used to create commands and parameters</param>
        /// <param name="connection">open database connection</param>
        /// <param name="isServerSide">server-side storages are limited, don't allow attached minimal storages</param>
        /// <param name="createTransaction">true to open a transaction now</param>
        /// <param name="savePref">options that will apply to all operations</param>
        public DBStorageScope(DbProviderFactory factory, DbConnection connection, bool isServerSide, bool createTransaction, SavePreferences savePref, IProjectContext projectContext = null, Action<DbTransaction> commitTransaction = null)
        {
            myFactory = factory;
            myConnection = connection;
            IsServerSide = isServerSide;

            if (createTransaction)
            {
                // With createTransaction false, myTransaction stays null until set elsewhere, and
                // commands created here run outside any transaction.
                myTransaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
            }

            SavePreferences = savePref ?? new SavePreferences();
            ProjectContext = projectContext;

            // Replaces the thread's current scope; disposing this scope while it is current
            // restores the most recent earlier scope that is still open.
            previousCurrent = Current;
            Current = this;

            this.commitTransaction = commitTransaction;
        }

        /// <summary>
        /// Opens a nested scope at no additional cost. Only allowed if the parent scope uses the same transaction
        /// - if an operation's read/write config differs, it's impossible.
        /// Call Dispose the same number of times as you call GetNested to release everything.
        /// </summary>
        /// <returns>an object that must be used instead of the original one</returns>
        public DBStorageScope GetNested()
        {
            if (IsServerSide)
                throw new NotSupportedException("This behavior is not supported; use TransactionScope instead.");

            // Returns this same object, so nested and outer scopes share the transaction and the
            // disposed state.
            nestedcount++;
            return this;
        }

        /// <summary>
        /// Counts a pending change and commits the current transaction, starting a new one,
        /// once the number of pending changes exceeds CommitItemLimit.
        /// </summary>
        public void CommitOrKeepPendingChange()
        {
            pendingChangeCount++;

            // Bypasses the commitTransaction callback and commits directly. Requires an open
            // transaction; throws if myTransaction is null.
            if (pendingChangeCount > CommitItemLimit)
            {
                myTransaction.Commit();

                myTransaction.Dispose();
                // The replacement transaction uses the provider's default isolation level, not the
                // ReadCommitted used in the constructor.
                myTransaction = myConnection.BeginTransaction();
                pendingChangeCount = 0;
            }
        }

        /// <summary>
        /// Closes the scope
        /// </summary>
        public void Dispose()
        {
            // Each GetNested call is matched by one Dispose; only the outermost Dispose can roll
            // back.
            if (nestedcount > 0)
            {
                nestedcount--;
                // If RentaZoException is thrown inside a nested scope's using, outside its own using,
                // here can happen errornous rollback, which cause step-back of server revision number,
                // thus possibly causing erroneous rejoins.
                // So releasing a nested scope never rolls back the transaction.
                return;
            }

            if (disposed)
                return;

            disposed = true;

            if (myTransaction != null)
            {
                // Anything not committed through CommitDBTransaction is rolled back here,
                // including batches since the last CommitOrKeepPendingChange commit.
                myTransaction.Rollback();
                myTransaction.Dispose();
                myTransaction = null;
            }

            myFactory = null;
            myConnection = null;
            if (Current == this)
            {
                var previous = previousCurrent;
                while (previous != null && previous.disposed)
                    previous = previous.previousCurrent;
                Current = previous;
            }
        }

        public bool IsTransactionValid
        {
            get { return myTransaction != null; }
        }

        /// <summary>
        /// Commit and close transaction of current database connection
        /// </summary>
        public void CommitDBTransaction()
        {
            if (disposed)
                throw new ObjectDisposedException("DBStorageScope");

            if (myTransaction == null)
            {
                return;
            }

            // Inside a nested scope commit is skipped silently, leaving it to the outermost scope.
            if (nestedcount > 0)
            {
                return;
            }

            // fire arbitrary code, which possibly commits transaction if needed. this is needed so that we
            // flush search updates to disk before committing the transaction
            // otherwise the synced data becomes inconsistent if search updates succeed, but the following commit fails.
            if (commitTransaction != null)
            {
                // The callback is expected to commit; the transaction is disposed right after
                // whether or not it did.
                commitTransaction(myTransaction);
            }
            else
            {
                myTransaction.Commit();
            }

            myTransaction.Dispose();
            myTransaction = null;
        }

        public DbCommand CreateCommand(string commandText)
        {
            if (disposed)
                throw new ObjectDisposedException("DBStorageScope");

            var cmd = myFactory.CreateCommand();
            cmd.Connection = myConnection;
            cmd.Transaction = myTransaction;
            cmd.CommandText = commandText;

            return cmd;
        }

        public DbCommand CreateCommandWithProjAndDocGUIDParams(string commandText, Guid projectGuid, Guid documentGuid)
        {
            if (disposed)
                throw new ObjectDisposedException("DBStorageScope");

            var command = myFactory.CreateCommand();
            command.Connection = myConnection;
            command.Transaction = myTransaction;
            command.CommandText = commandText;
            var param = CreateParameter(DbType.Guid, "@projGuid", projectGuid);
            command.Parameters.Add(param);

            param = CreateParameter(DbType.Guid, "@docGuid", documentGuid);
            command.Parameters.Add(param);

            return command;
        }

        public DbParameter CreateParameter(DbType type, string paramName, object paramValue)
        {
            if (disposed)
                throw new ObjectDisposedException("DBStorageScope");

            var param = myFactory.CreateParameter();
            param.DbType = type;
            param.ParameterName = paramName;
            param.Value = paramValue;

            return param;
        }

        public DbParameter CreateBinaryStreamParameter(string paramName, ICompactSerializable obj)
        {
            if (disposed)
                throw new ObjectDisposedException("DBStorageScope");

            var param = myFactory.CreateParameter();

            param.ParameterName = paramName;
            if (obj != null)
            {
                // Starting capacity for the serialized bytes; only the copied raw buffer becomes
                // the value.
                var b = new ByteBuffer(84975);

                obj.CompactSave(b);

                param.Value = b.GetRawBufferCopy();
            }
            else
            {
                // DbType is set only on the null branch; for non-null objects the provider infers
                // the type from the byte array.
                param.DbType = DbType.Binary;
                param.Value = DBNull.Value;
            }

            return param;
        }

        public DbParameter CreateBinaryParameter(string paramName)
        {
            if (disposed)
                throw new ObjectDisposedException("DBStorageScope");

            var param = myFactory.CreateParameter();

            param.ParameterName = paramName;

            return param;
        }
    }
}
