/*
 * Describes a persisted work unit that runs one automated action on a project, optionally limited
 * to a list of documents. It marks its kind with the fixed id "AutomatedAction" and names its
 * executor by an assembly-qualified type string. GetDiagnosticInfo wraps the instance in
 * AutomatedActionPersistentWorkUnitDiagnosticInfo, and Clone returns a shallow copy.
 */
using RentaZo.Common.AsyncWorkUnit;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    public class AutomatedActionPersistentWorkUnitInfo : PersistentWorkUnitInfo
    {
        [XmlIgnore]
        public override string WorkUnitTypeId => "AutomatedAction";

        /// <summary>
        /// The string holds a type name and an assembly name separated by a comma. Nothing checks
        /// it at compile time, so renaming or moving that executor class means editing this string
        /// by hand.
        /// </summary>
        [XmlIgnore]
        public override string ExecutorTypeString => 
            "RentaZo.Networking.BLL.ServerProject.WorkflowAutomation.ServerAutomatedActionWorkUnitExecutor, RentaZo.Networking.BLL";

        /// <summary>
        /// These are public fields, so XmlSerializer writes and reads them; it builds the object
        /// through the parameterless constructor below.
        /// </summary>
        public Guid? InitiatorUserGuid;
        public List<Guid> DocumentGuids;
        public byte ExecutionAttempts;
        public AutomatedActionTriggers ActionTrigger;
        public Guid ActionId;

        public AutomatedActionPersistentWorkUnitInfo()
        {
        }

        /// <summary>
        /// The project GUID is stored in the base ConnectedObjectId and the initiator name in
        /// OwnerUser. ExecutionAttempts is not set here, so it starts at 0.
        /// </summary>
        public AutomatedActionPersistentWorkUnitInfo(Guid projectGuid,
                                                     Guid? initiatorUserGuid,
                                                     List<Guid> documentGuids,
                                                     AutomatedActionTriggers actionTrigger,
                                                     Guid actionId,
                                                     string initiatorUserName,
                                                     string projectName)
        {
            ConnectedObjectId = projectGuid;
            InitiatorUserGuid = initiatorUserGuid;
            DocumentGuids = documentGuids;
            ActionTrigger = actionTrigger;
            ActionId = actionId;
            OwnerUser = initiatorUserName;
            ProjectName = projectName;
        }

        public override PersistentWorkUnitDiagnosticInfo GetDiagnosticInfo()
        {
            return new AutomatedActionPersistentWorkUnitDiagnosticInfo(this);
        }
        /// <summary>
        /// MemberwiseClone copies field values, so the clone and the original share the same
        /// DocumentGuids list, and a change to the list through one is seen through the other.
        /// </summary>
        public override PersistentWorkUnitInfo Clone()
        {
            return (AutomatedActionPersistentWorkUnitInfo)MemberwiseClone();
        }

        public override void CleanupResources()
        {
            // Nothing to do here
        }
    }
}
