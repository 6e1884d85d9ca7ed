/*
 * Serializable diagnostic containers: DiagnosticInfo lists log entries and project entries to
 * choose from, and SelectedDiagnosticInfo holds the chosen log names, one project guid and whether
 * to back up the full database.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class DiagnosticInfo
    {
        public LogItem[] Logs;
        public ProjectItem[] ProjectItems;
    }

    [Serializable]
    public class SelectedDiagnosticInfo
    {
        public string[] SelectedLogs;
        public Guid SelectedProject;
        public bool BackupFullDatabase;
    }

    [Serializable]
    public class LogItem
    {
        public string LogName { get; set; }
        public string Path { get; set; }
        public string LastModified { get; set; }
    }

    [Serializable]
    public class ProjectItem
    {
        public string ProjectName { get; set; }
        public Guid ProjectGuid { get; set; }
    }
}
