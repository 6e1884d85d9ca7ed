/*
 * Builds a diagnostic snapshot of an automated-action work unit. It copies the action id,
 * initiator, trigger and attempt count, and keeps at most the first 20 document GUIDs along with
 * the full count and a flag saying whether the list was cut short.
 */
using RentaZo.Common.AsyncWorkUnit;
using System.Collections.Generic;
using System.Linq;
using System;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class AutomatedActionPersistentWorkUnitDiagnosticInfo : PersistentWorkUnitDiagnosticInfo
    {
        const int MaxDocumentNumberIncluded = 20;

        public Guid ActionId { get; }
        public Guid ? InitiatorUserGuid { get; }
        public List<Guid> First20DocumentGuids { get; }
        public bool AllDocumentGuidsIncluded { get; }
        public int TotalDocuments { get; }
        public byte ExecutionAttempts { get; }
        public AutomatedActionTriggers ActionTrigger { get; }

        public AutomatedActionPersistentWorkUnitDiagnosticInfo(AutomatedActionPersistentWorkUnitInfo workUnitInfo)
            : base(workUnitInfo)
        {
            ActionId = workUnitInfo.ActionId;
            InitiatorUserGuid = workUnitInfo.InitiatorUserGuid;
            // If DocumentGuids is null, First20DocumentGuids stays null, AllDocumentGuidsIncluded
            // stays false and TotalDocuments stays 0. For 35 documents, 20 GUIDs are kept, the
            // flag is false and TotalDocuments is 35. For exactly 20 documents, the flag is true.
            if (workUnitInfo.DocumentGuids != null)
            {
                First20DocumentGuids = workUnitInfo.DocumentGuids.Take(MaxDocumentNumberIncluded).ToList();
                AllDocumentGuidsIncluded = workUnitInfo.DocumentGuids.Count <= MaxDocumentNumberIncluded;
                TotalDocuments = workUnitInfo.DocumentGuids.Count;
            }
            ExecutionAttempts = workUnitInfo.ExecutionAttempts;
            ActionTrigger = workUnitInfo.ActionTrigger;
        }

    }
}
