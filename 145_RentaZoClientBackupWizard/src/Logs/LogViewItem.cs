/*
 * Holds one log entry as listed and detailed on the log pages. Every value is fixed at
 * construction except Duration, which is derived from the two timestamps.
 */
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;
using System;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    class LogViewItem
    {
        public LogViewItem(
            string name,
            string destination,
            string errorMessage,
            DateTime startedAt,
            DateTime finishedAt,
            JobStates status,
            JobType logType,
            HistoryScope scope
        )
        {
            Name = name;
            Destination = destination;
            ErrorMessage = errorMessage;
            StartedAt = startedAt;
            FinishedAt = finishedAt;
            Status = status;
            LogType = logType;
            Scope = scope;
        }

        /// <summary>
        /// When the item is built by LogHelper.ConvertToLogViewItem, Name is the file name and
        /// Destination is the full path.
        /// </summary>
        public string Name { get; }
        public JobType LogType { get; }
        public string Destination { get; }
        public string ErrorMessage { get; }
        /// <summary>
        /// Duration is computed on each read, so it is negative if FinishedAt is earlier than
        /// StartedAt.
        /// </summary>
        public TimeSpan Duration => FinishedAt - StartedAt;
        public DateTime StartedAt { get; }
        public DateTime FinishedAt { get; }
        public JobStates Status { get; }
        public HistoryScope Scope { get; }
    }
}
