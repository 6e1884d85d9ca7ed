/*
 * Configures a workflow status change with a ChangeCriteria value and a NextWorkflowStatus value
 * alongside the inherited Scope.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ChangeWorkflowStatusSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly ChangeCriteria Criteria;
        [DataMember] public readonly NextWorkflowStatus WorkflowStatus;

        /// <summary>
        /// Passes scope to the base, then stores both values as given.
        /// </summary>
        public ChangeWorkflowStatusSettings(AutomatedActionScope scope, ChangeCriteria criteria, NextWorkflowStatus workflowStatus)
            : base(scope)
        {
            Criteria = criteria;
            WorkflowStatus = workflowStatus;
        }
    }
}
