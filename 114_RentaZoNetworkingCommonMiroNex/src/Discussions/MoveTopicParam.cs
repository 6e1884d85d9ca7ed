/*
 * Says how a topic is to be moved, through a MoveTopicOption, and optionally gives the forum or
 * relation Guid it is moved to.
 */
using System;
using System.Runtime.Serialization;

using RentaZo.Networking.Common.MiroNex.Discussions.Enums;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class MoveTopicParam
    {
        [DataMember]
        public MoveTopicOption Option { get; private set; }

        /// <summary>
        /// IsRequired = false lets a message without this member still deserialize, and the value
        /// is then left null.
        /// </summary>
        [DataMember(IsRequired = false)]
        public Guid? ForumOrRelationGuid { get; private set; }

        public MoveTopicParam(MoveTopicOption option, Guid? forumOrRelationGuid)
        {
            this.Option = option;
            this.ForumOrRelationGuid = forumOrRelationGuid;
        }
    }
}
