/*
 * Describes how a backup job ended: success, cancellation, failure with an exception, or success
 * with per-item warnings. The constructors are private, so only the four factory methods create a
 * result, and each one sets at most one of IsCancelled, ErrorException or Warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.ClientBackup.Logic.Common.Models {
    public class JobResult
        {
            /// <summary>
            /// Successful without any item errors
            /// </summary>
            private JobResult(bool isCancelled)
            {
                IsCancelled = isCancelled;
            }

            /// <summary>
            /// Failed
            /// </summary>
            private JobResult(Exception exception)
            {
                // A null exception is rejected, so HasError is true for every WithError result.
                ErrorException = exception ?? throw new ArgumentNullException(nameof(exception));
            }

            /// <summary>
            /// Successful with item errors
            /// </summary>
            private JobResult(IReadOnlyCollection<JobWarning> warnings)
            {
                // An empty collection is accepted; it gives HasWarnings false while Warnings is
                // non-null.
                Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
            }

            public bool IsCancelled { get; }

            public Exception ErrorException { get; }
            public bool HasError => ErrorException != null;

            public IReadOnlyCollection<JobWarning> Warnings { get; }
            public bool HasWarnings => Warnings?.Any() == true;
            
        /// <summary>
        /// Success and cancellation share one constructor and differ only in IsCancelled.
        /// </summary>
        public static JobResult WithSuccess() => new JobResult(isCancelled: false);

        public static JobResult WithWarnings(IReadOnlyCollection<JobWarning> warnings) => new JobResult(warnings);

        public static JobResult WithError(Exception exception) => new JobResult(exception);

        public static JobResult WithCancelled() => new JobResult(isCancelled: true);
    }
}
