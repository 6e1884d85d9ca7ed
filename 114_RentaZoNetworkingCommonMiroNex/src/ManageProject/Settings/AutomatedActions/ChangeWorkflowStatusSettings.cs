using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Settings for the ChangeWorkflowStatus action
    /// </summary>
    [DataContract]
    public class ChangeWorkflowStatusSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Gets or sets the criteria by which to change the workflow status
        /// </summary>
        [DataMember]
        public ChangeCriteria Criteria { get; private set; }

        /// <summary>
        /// Gets or sets the workflow status to which the target document file should be changed
        /// </summary>
        [DataMember]
        public NextWorkflowStatus WorkflowStatus { get; private set; }


        /// <summary>
        /// Both enums are copied as they are. A value not defined in the enum is not rejected here.
        /// </summary>
        public ChangeWorkflowStatusSettings(AutomatedActionScope scope, ChangeCriteria criteria, NextWorkflowStatus workflowStatus) : base(scope)
        {
            this.Criteria = criteria;
            this.WorkflowStatus = workflowStatus;
        }
    }
}
