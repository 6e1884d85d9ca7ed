/*
 * Auto-assignment setup for one language and assignment role: the candidate members, the
 * assignment mode, and an optional first-accept deadline.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix {
    using System.Runtime.Serialization;

    using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

    [DataContract]
    public class AutoAssignInfoForLangAndRole {

        [DataMember]
        public string LanguageCode { get; set; }

        [DataMember]
        public AssignmentRole Role { get; set; }

        [DataMember]
        public AutoAssignMember[] Members { get; set; }

        [DataMember]
        public Enums.AutoAssignMode AutoAssignMode { get; set; }

        /// <summary>
        /// Nullable, so null means no first-accept deadline is set.
        /// </summary>
        [DataMember]
        public ushort? FirstAcceptDeadline { get; set; }
    }
}
