/*
 * Keeps one SqlConnection per thread and wraps it in two disposable scopes. OpenConnection creates
 * it lazily from the server configuration and opens it, and both scopes' Connection getters go
 * through GetOpenedConnection, so each read reopens a closed connection. On dispose, both scopes
 * call CloseConnectionIfNotInTran, so nested scopes on one thread share a single open connection.
 */
using System;
using System.Data.SqlClient;
using System.Transactions;
using RentaZo.Common.Data;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.Common
{
    public class DBConnectionManager
    {
        /// <summary>
        /// ThreadStatic gives each thread its own field, starting null, so one thread's scope never
        /// closes another thread's connection.
        /// </summary>
        [ThreadStatic]
        private static SqlConnection connection;
        public static SqlConnection Connection
        {
            get { return connection; }
        }

        public static void CloseConnectionIfNotInTran()
        {
            if ( connection == null )
                return;

            // While an ambient transaction is active, an enclosing transaction scope still needs
            // this connection, so it stays open until the outermost scope ends; the field is never
            // cleared, so the next OpenConnection reopens the same object.
            if ( Transaction.Current == null || Transaction.Current.TransactionInformation.Status != TransactionStatus.Active )
            {
                if ( connection.State == System.Data.ConnectionState.Open )
                {
                    connection.Close();
                }
            }
        }

        public static SqlConnection GetOpenedConnection()
        {
            OpenConnection();
            return connection;
        }

        public static void OpenConnection()
        {
            if ( connection == null )
                connection = new SqlConnection(ServerConfig.ServerConfig.Instance.SQLConnectionString);

            if ( connection.State != System.Data.ConnectionState.Open )
                connection.Open();
        }
    }

    public class TransactionAndConnectionScope : ITransactionAndConnectionScope
    {
        private TransactionScope transactionScope;

        public TransactionAndConnectionScope()
            : this(new TransactionScope())
        {
        }

        /// <summary>
        /// The transaction scope exists before the connection opens, so the open happens inside the
        /// ambient transaction; if opening fails, the scope is disposed before rethrowing, because
        /// the caller never gets an object to dispose.
        /// </summary>
        public TransactionAndConnectionScope(TransactionScope transactionScope)
        {
            this.transactionScope= transactionScope;
            try
            {
                DBConnectionManager.OpenConnection();
            }
            catch
            {
                transactionScope.Dispose();
                throw;
            }
        }


        private bool disposed;

        #region IDisposable Members
        public void Dispose() 
        {
            if ( disposed )
                return;

            disposed = true;
            try
            {
                // Disposing the transaction scope first makes Transaction.Current revert to any
                // outer transaction before the close check, and the finally block still runs that
                // check if disposing throws.
                transactionScope.Dispose();
            }
            finally
            {
                DBConnectionManager.CloseConnectionIfNotInTran();
            }
        }
        #endregion

        #region ITransactionAndConnectionScope Members

        /// <summary>
        /// Must be called before Dispose for the transaction to commit; otherwise disposing rolls
        /// it back.
        /// </summary>
        public void CompleteTran()
        {
            transactionScope.Complete();
        }

        public SqlConnection Connection
        {
            get { return DBConnectionManager.GetOpenedConnection(); }
        }

        #endregion
    }

    /// <summary>
    /// Responsible for opening SqlConnections only (not DB transactions). 
    /// </summary>
    public class ConnectionScope : IDisposable
    {
        private bool disposed;
        public ConnectionScope() {}

        /// <summary>
        /// Returns an open sql-connection.
        /// </summary>
        public SqlConnection Connection
        {
            get
            {
                return DBConnectionManager.GetOpenedConnection();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            if ( disposed )
                return;

            disposed = true;
            DBConnectionManager.CloseConnectionIfNotInTran();
        }

        #endregion
    }
}
