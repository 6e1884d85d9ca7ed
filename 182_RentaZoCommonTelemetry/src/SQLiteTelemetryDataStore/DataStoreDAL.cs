/*
 * Base class for the SQLite data-access objects. It owns one open connection, builds commands on
 * it, and disposes the connection when it is disposed. Subclasses create their commands in their
 * constructors and dispose them before calling this Dispose.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace RentaZo.Common.Telemetry.SQLiteTelemetryDataStore
{
    public abstract class DataStoreDAL
    {
        protected DataStoreDAL(IDbConnection dbConnection)
        {
            this.dbConnection = dbConnection;
        }

        protected IDbCommand createCommand(string commandText)
        {
            return createCommand(commandText, new IDbDataParameter[0]);
        }

        protected IDbCommand createCommand(string commandText, IDbDataParameter parameter)
        {
            return createCommand(commandText, new[] { parameter });
        }

        /// <summary>
        /// Parameters are added in array order, which subclasses rely on when they later set values
        /// by index. Setting prepare compiles the statement once so it can be reused.
        /// </summary>
        protected IDbCommand createCommand(string commandText, IDbDataParameter[] parameters, bool prepare = false)
        {
            var ret = dbConnection.CreateCommand();
            ret.CommandText = commandText;

            foreach (var parameter in parameters)
                ret.Parameters.Add(parameter);

            if (prepare)
                ret.Prepare();

            return ret;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls to Dispose after the first one do nothing.
            if (disposed) return;

            if (disposing)
            {
                dbConnection.Dispose();
            }
            disposed = true;
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        private readonly IDbConnection dbConnection;
        private bool disposed = false;

        /// <summary>
        /// A file name only; the factory joins it with a folder path.
        /// </summary>
        public const string DBFilePath = "telemetrydatastore.db";
        
        /// <summary>
        /// Target schema version. New databases are stamped with it, and databases below it are
        /// migrated.
        /// </summary>
        public static readonly DataStoreVersion CurrentVersion = new DataStoreVersion(1, 0);
    }
}
