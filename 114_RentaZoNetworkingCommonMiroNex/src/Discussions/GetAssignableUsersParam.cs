/*
 * Asks for the users that a topic can be assigned to, scoped by forum type and an optional
 * relation Guid.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class GetAssignableUsersParam
    {
        [DataMember]
        public ForumType Type { get; private set; }

        /// <summary>
        /// Null sends the request with no relation Guid.
        /// </summary>
        [DataMember]
        public Guid? RelationGuid { get; private set; }

        public GetAssignableUsersParam(ForumType type, Guid? relationGuid)
        {
            this.Type = type;
            this.RelationGuid = relationGuid;
        }
    }
}
