using System.Data.SqlClient;
using System.Transactions;
using RentaZo.Networking.Common.ServerConfig;
using RentaZo.Networking.DAL;
using Xunit;

namespace RentaZo.Tests
{
    public class TransactionAndConnectionScopeTests
    {
        // When the database server cannot be reached, creating the scope throws and leaves no
        // ambient transaction on the thread, whichever constructor made the transaction scope.
        [Fact]
        public void UnreachableServerLeavesNoAmbientTransaction()
        {
            string saved = ServerConfig.Instance.SQLConnectionString;
            ServerConfig.Instance.SQLConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=2;User ID=rz;Password=rz";
            try
            {
                // The data layer keeps one connection a thread, made with the connection string of
                // its first use; a new thread makes its own with the string above.
                System.Exception failure = null;
                var thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        Assert.ThrowsAny<SqlException>(() => new TransactionAndConnectionScope());
                        Assert.Null(Transaction.Current);

                        Assert.ThrowsAny<SqlException>(() => new TransactionAndConnectionScope(IsolationLevel.ReadCommitted));
                        Assert.Null(Transaction.Current);
                    }
                    catch (System.Exception e)
                    {
                        failure = e;
                    }
                });
                thread.Start();
                thread.Join();
                if (failure != null)
                    throw failure;
            }
            finally
            {
                ServerConfig.Instance.SQLConnectionString = saved;
            }
        }
    }
}
