using System;
using RentaZo.Backup.Tool.ArchiveLib.Arguments;
using RentaZo.Backup.Tool.ArchiveLib.Options.Core;
using RentaZo.Backup.Tool.ArchiveLib.Models.UnarchiveRequest;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Unarchive.Operations.Trigger.Events.Args
{
    /// <summary>
    /// Event args for the unarchive trigger started event.
    /// Provides the event args for the unarchive trigger started event including the unarchive request and options used for the unarchive operation.
    /// </summary>
    public class UnarchiveStartedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the unarchive request object that was used for the unarchive operation.
        /// </summary>
        public UnarchiveRequest UnarchiveRequest { get; }

        /// <summary>
        /// Gets the options that were used for the unarchive operation.
        /// </summary>
        public IExtractOptions Options { get; }
    }

    /// <summary>
    /// Event args for the unarchive trigger Failed event.
    /// Provides the event args for the unarchive trigger Failed event including the unarchive request and options used for the unarchive operation as well as the exception that was thrown during the unarchive operation.
    /// </summary>
    public class UnarchiveFailedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the unarchive request object that was used for the unarchive operation.
        /// </summary>
        public UnarchiveRequest UnarchiveRequest { get; }

        /// <summary>
        /// Gets the options that were used for the unarchive operation.
        /// </summary>
        public IExtractOptions Options { get; }

        /// <summary>
        /// Gets the exception that was thrown during the unarchive operation.
        /// </summary>
        public Exception ThrownException { get; }
    }

    /// <summary>
    /// Event args for the unarchive trigger ended event.
    /// Provides the event args for the unarchive trigger ended event including the unarchive request and options used for the unarchive operation as well as the duration of the unarchive operation.
    /// </summary>
    public class UnarchiveEndedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the unarchive request object that was used for the unarchive operation.
        /// </summary>
        public UnarchiveRequest? UnarchiveRequest { get; }

        /// <summary>
        /// Gets the options that were used for the unarchive operation.
        /// </summary>
        public IExtractOptions Options { get; }

        /// <summary>
        /// Gets the duration of the unarchive operation.
        /// </summary>
        public TimeSpan Duration { get; }
    }
}
