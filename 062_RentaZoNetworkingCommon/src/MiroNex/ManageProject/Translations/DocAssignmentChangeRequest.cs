/*
 * Pairs a set of documents or divisions with the role assignment changes to apply to all of them.
 * Both sequences are copied into arrays at construction, so a null sequence throws there.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DocAssignmentChangeRequest
    {
        [DataMember]
        public readonly DocumentOrDivisionId[] DocumentOrDivisionIds;

        [DataMember]
        public readonly RoleAssignmentChange[] RoleAssignmentChanges;

        public DocAssignmentChangeRequest(IEnumerable<DocumentOrDivisionId> documentOrDivisionIds,
            IEnumerable<RoleAssignmentChange> roleAssignmentChanges)
        {
            DocumentOrDivisionIds = documentOrDivisionIds.ToArray();
            RoleAssignmentChanges = roleAssignmentChanges.ToArray();
        }
    }
}
