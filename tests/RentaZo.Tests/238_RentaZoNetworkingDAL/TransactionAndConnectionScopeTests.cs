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
                Assert.ThrowsAny<SqlException>(() => new TransactionAndConnectionScope());
                Assert.Null(Transaction.Current);

                Assert.ThrowsAny<SqlException>(() => new TransactionAndConnectionScope(IsolationLevel.ReadCommitted));
                Assert.Null(Transaction.Current);
            }
            finally
            {
                ServerConfig.Instance.SQLConnectionString = saved;
            }
        }
    }
}
