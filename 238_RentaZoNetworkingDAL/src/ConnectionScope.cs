/*
 * Hands a block the calling thread's shared SQL connection, opened on each access, and on disposal
 * closes it unless an active ambient transaction still holds it.
 */
using System;
using System.Data.SqlClient;

namespace RentaZo.Networking.DAL
{
  public class ConnectionScope : IDisposable
  {
    private bool disposed;

    public ConnectionScope()
    {
    }

    public System.Data.SqlClient.SqlConnection Connection
    {
      get { return DBConnectionManager.GetOpenedConnection(); }
    }

    public void Dispose()
    {
      if (disposed)
        return;

      disposed = true;
      DBConnectionManager.CloseConnectionIfNotInTran();
    }
  }
}
