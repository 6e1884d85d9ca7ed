/*
 * Describes a workflow change for one assignment role: the auto-assign mode to use and an optional
 * first-accept deadline in hours.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.People {
    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

    using MatrixEnums = RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix.Enums;

    [DataContract]
    public class WorkflowChangeInfo {

        [DataMember]
        public AssignmentRole AssignmentRole { get; private set; }

        [DataMember]
        public MatrixEnums.AutoAssignMode AutoAssignMode { get; private set; }

        [DataMember]
        public ushort? FirstAcceptDeadlineInHours { get; private set; }

        /// <summary>
        /// The deadline parameter defaults to null, so callers may pass only role and mode. The
        /// values are stored as given, with no check that the deadline fits the mode.
        /// </summary>
        public WorkflowChangeInfo(AssignmentRole role, MatrixEnums.AutoAssignMode mode, ushort? firstAcceptDeadlineInHours = null) {
            this.AssignmentRole = role;
            this.AutoAssignMode = mode;
            this.FirstAcceptDeadlineInHours = firstAcceptDeadlineInHours;
        }
    }
}
