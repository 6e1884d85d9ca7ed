/*
 * Pairs an exception with the UTC time at which this report object was constructed.
 */
using System;

namespace RentaZo.Controls.AutoErrorReporting
{
    internal class RecentErrorReport
    {
        public RecentErrorReport(Exception exception)
        {
            Error = exception;
            Created = DateTime.UtcNow;
        }
        public Exception Error { get; set; }
        public DateTime Created { get; set; }
    }
}
