/*
 * Keeps one lazily created SQL connection per thread, built from the server configuration's
 * connection string and reopened whenever it is closed and requested. Both scope types open it
 * here and call the conditional close when disposed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.DAL
{
  public class DBConnectionManager
  {
    /// <summary>
    /// Each thread has its own connection object, which is reused after closing because nothing
    /// sets it back to null.
    /// </summary>
    [ThreadStatic]
    private static SqlConnection connection;

    public static System.Data.SqlClient.SqlConnection Connection
    {
      get { return connection; }
    }

    public static void CloseConnectionIfNotInTran()
    {
      if (connection == null)
        return;

      // While an active transaction is in progress the connection stays open, so later commands in
      // the same transaction reuse it.
      if (System.Transactions.Transaction.Current == null || System.Transactions.Transaction.Current.TransactionInformation.Status != TransactionStatus.Active)
      {
        if (connection.State == ConnectionState.Open)
          connection.Close();
      }
    }

    public static System.Data.SqlClient.SqlConnection GetOpenedConnection()
    {
      OpenConnection();
      return connection;
    }

    public static void OpenConnection()
    {
      if (connection == null)
        connection = new SqlConnection(ServerConfig.Instance.SQLConnectionString);
      if (connection.State != ConnectionState.Open)
        connection.Open();
    }
  }
}
