using System;

namespace RentaZo.CP.Connectors.Git.GitClient
{
    /// <summary>
    /// End of a repository operation, telling whether it was cancelled.
    /// </summary>
    internal class CompletedEventArgs : EventArgs
    {
        public CompletedEventArgs(bool cancelled)
        {
            Cancelled = cancelled;
        }

        public bool Cancelled { get; }
    }
}
