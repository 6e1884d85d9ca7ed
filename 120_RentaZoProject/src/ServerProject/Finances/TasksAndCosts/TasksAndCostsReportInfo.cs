/*
 * Holds a report's ID, its IsPTA flag and a map from document GUIDs to strings, which starts empty
 * and is filled through the getter.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal class TasksAndCostsReportInfo
    {
        public Dictionary<Guid, string> DocumentInfoList { get; } = new Dictionary<Guid, string>();
        public bool IsPTA;
        public Guid Id;

        public TasksAndCostsReportInfo(Guid id, bool isPTA)
        {
            this.Id = id;
            this.IsPTA = isPTA;
        }
    }
}
