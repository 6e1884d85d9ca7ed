/*
 * Turns a stored history record into the read-only LogViewItem that the log pages display. Its
 * message and status are derived from the record's error, warnings and cancel flag.
 */
using RentaZo.ClientBackup.Logic.Common.History;
using RentaZo.ClientBackup.Logic.Common.Models;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

namespace RentaZo.ClientBackup.Wizard.Logs
{
    internal class LogHelper
    {
        internal static LogViewItem ConvertToLogViewItem(HistoryItem item)
        {
            // The name is the file-name part of the record's path, and the full path is kept as
            // the destination.
            return new LogViewItem
            (
                Path.GetFileName(item.FilePath),
                item.FilePath,
                GetErrorMessage(item),
                item.StartedAt,
                item.FinishedAt,
                GetStatus(item),
                item.JobType,
                item.Scope
            );
        }

        private static string GetErrorMessage(HistoryItem item)
        {
            // An error takes precedence over warnings, and only the error's message is shown.
            if (item.HasError) return item.Error.Message;

            if (item.HasWarnings)
            {
                StringBuilder sb = new StringBuilder();
                // Each warning message ends with a line break, including the last one.
                item.Warnings.ForEach(w => sb.AppendLine(w.Message));
                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// The checks run in priority order. So a canceled job that also has warnings is shown as
        /// Warning, and one with an error is shown as Failed.
        /// </summary>
        private static JobStates GetStatus(HistoryItem item)
        {
            if (item.HasError) return JobStates.Failed;
            if (item.HasWarnings) return JobStates.Warning;
            if (item.IsCanceled) return JobStates.Canceled;
            return JobStates.Success;
        }
    }
}
