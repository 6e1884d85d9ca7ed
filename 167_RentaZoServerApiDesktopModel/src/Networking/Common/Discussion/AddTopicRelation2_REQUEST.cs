/*
 * Record pairing a topic Guid with a related topic's string identifier.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
    public record AddTopicRelation2_REQUEST(Guid topicGuid, String relatedTopicUniqueID)
    {
        /// <summary>
        /// With no arguments, the Guid is Guid.Empty and the identifier null.
        /// </summary>
        public AddTopicRelation2_REQUEST() : this(default(Guid), null)
        {
        }
    }
}
