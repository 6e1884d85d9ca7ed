using System;
using System.Data.SqlClient;

namespace RentaZo.Common.Data
{
    /// <summary>
    /// A transaction together with the thread's opened server database connection; disposing it
    /// without CompleteTran rolls the transaction back. In no part of the first commit: written from
    /// its implementations (238's and this part's TransactionAndConnectionScope) and 242's caller;
    /// built here, the lowest part its server-side callers reference.
    /// </summary>
    public interface ITransactionAndConnectionScope : IDisposable
    {
        void CompleteTran();

        SqlConnection Connection { get; }
    }
}
