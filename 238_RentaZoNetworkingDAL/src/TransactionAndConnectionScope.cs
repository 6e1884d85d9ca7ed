/*
 * Pairs a System.Transactions scope with the thread's shared SQL connection. Construction starts
 * or joins an ambient transaction and then opens the connection. CompleteTran marks the
 * transaction to commit, and disposal ends the scope before deciding whether to close the
 * connection.
 */
using System;
using System.Data.SqlClient;
using System.Transactions;
using RentaZo.Common.Data;

namespace RentaZo.Networking.DAL
{
  public class TransactionAndConnectionScope : ITransactionAndConnectionScope, IDisposable
  {
    private bool disposed;
    private TransactionScope transactionScope;

    public TransactionAndConnectionScope()
      : this(new TransactionScope())
    {
    }

    public TransactionAndConnectionScope(TransactionScope transactionScope)
    {
      this.transactionScope = transactionScope;
      try
      {
        DBConnectionManager.OpenConnection();
      }
      catch
      {
        // If opening fails, the caller never gets this object to dispose, so the transaction scope
        // is ended here before the exception is rethrown.
        transactionScope.Dispose();
        throw;
      }
    }

    /// <summary>
    /// A new transaction of the given isolation level (237's ServerTermbaseManager stores its registration list so).
    /// </summary>
    public TransactionAndConnectionScope(IsolationLevel isolationLevel)
      : this(new TransactionScope(TransactionScopeOption.Required, new TransactionOptions { IsolationLevel = isolationLevel }))
    {
    }

    public void Dispose()
    {
      if (disposed)
        return;

      disposed = true;

      // The scope is disposed first so Transaction.Current reverts to any outer transaction;
      // finally runs the close check even if ending the transaction throws.
      try
      {
        transactionScope.Dispose();
      }
      finally
      {
        DBConnectionManager.CloseConnectionIfNotInTran();
      }
    }

    public void CompleteTran()
    {
      // Without this call before Dispose, the transaction rolls back when the scope ends.
      transactionScope.Complete();
    }

    public System.Data.SqlClient.SqlConnection Connection
    {
      get { return DBConnectionManager.GetOpenedConnection(); }
    }
  }
}
