/*
 * One candidate in an auto-assign list, identified by MemberId, with a flag set when the entry is
 * a subvendor group.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix {

    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class AutoAssignMember {
        [DataMember]
        public Guid MemberId { get; set; }

        [DataMember]
        public string MemberName { get; set; }

        [DataMember]
        public bool MemberIsSubvendorGroup { get; set; }
    }
}
