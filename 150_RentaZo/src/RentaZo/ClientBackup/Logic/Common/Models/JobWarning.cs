/*
 * Records a non-fatal problem during a backup job, either as a plain message or as an exception
 * tied to the backup item it hit. The two factory methods are the only way to build one.
 */
using System;

namespace RentaZo.ClientBackup.Logic.Common.Models
{
    public class JobWarning
    {
        private JobWarning(string message)
        {
            Message = message ?? throw new ArgumentNullException(nameof(message));
        }

        private JobWarning(BackupItemId item, Exception exception)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            if (exception == null) throw new ArgumentNullException(nameof(exception));
            string message = exception.Message;
            // Only one inner level is appended. For example, "Copy failed" with inner "Access
            // denied" gives "Copy failed Access denied".
            if (exception.InnerException != null)
                message += $" {exception.InnerException.Message}";

            Message = message;
            Exception = exception;
        }

        public BackupItemId Item { get; }
        public string Message { get; set; }
        public Exception Exception { get; }

        public static JobWarning FromMessage(string message) => new JobWarning(message);
        public static JobWarning FromException(BackupItemId item, Exception exception) => new JobWarning(item, exception);
    }
}
