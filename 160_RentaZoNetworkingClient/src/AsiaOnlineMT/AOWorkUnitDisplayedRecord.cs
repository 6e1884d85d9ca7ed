namespace RentaZo.Networking.Client.AsiaOnlineMT {
    using System;
    using System.Collections.Generic;
    using RentaZo.Common.AsyncWorkUnit;
    using RentaZo.Networking.Common.AsiaOnlineMT;

    /// <summary>
    /// Displayed record of one machine translation work unit and its documents. No part held it: written from its callers
    /// (AOWorkUnitsControl, AOWorkUnitDisplayedRecordComparer).
    /// </summary>
    public class AOWorkUnitDisplayedRecord {
#pragma warning disable CS1591
        /// <summary>
        /// Takes the unit's submission time, languages, owner, deadline, domain and state, and one record per document.
        /// </summary>
        public AOWorkUnitDisplayedRecord(AOPersistentWorkUnitInfo workUnit) {
            this.WorkUnitId = workUnit.WorkUnitId;
            this.JobStarted = workUnit.Submitted;
            this.Status = workUnit.Status.ToString();
            this.SourceLangCode = workUnit.SourceLangCode;
            this.TargetLangCode = workUnit.TargetLangCode;
            this.UserName = workUnit.UserName;
            this.Deadline = workUnit.Deadline;
            this.Domain = workUnit.Domain;
            this.Documents = new List<AOWorkUnitDocumentDisplayedRecord>();
            if (workUnit.Documents != null) {
                foreach (AODocumentInfo doc in workUnit.Documents) {
                    XMLSerializableException error = string.IsNullOrEmpty(doc.Exception) ? null : new XMLSerializableException(doc.Exception);
                    this.Documents.Add(new AOWorkUnitDocumentDisplayedRecord(doc.DocumentName, doc.RentaZoStatus, doc.AOLStatus, error));
                }
            }
        }

        public Guid WorkUnitId;
        public DateTime JobStarted;
        public string Status;
        public string SourceLangCode;
        public string TargetLangCode;
        public string UserName;
        public DateTime Deadline;
        public string Domain;
        public List<AOWorkUnitDocumentDisplayedRecord> Documents;
#pragma warning restore CS1591
    }
}
