using System;

namespace RentaZo.CP.Connectors.Git.GitClient
{
    /// <summary>
    /// Progress of a repository operation: an optional message and the steps done of the total
    /// (0 of 0 when there is no step count).
    /// </summary>
    internal class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(string message, int completedSteps, int totalSteps)
        {
            Message = message;
            CompletedSteps = completedSteps;
            TotalSteps = totalSteps;
        }

        public string Message { get; }
        public int CompletedSteps { get; }
        public int TotalSteps { get; }
    }
}
