/*
 * Record pairing a topic Guid with the Guid of a related topic.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
    public record DeleteTopicRelation_REQUEST(Guid topicGuid, Guid relatedTopicGuid)
    {
        /// <summary>
        /// With no arguments, both Guids are Guid.Empty.
        /// </summary>
        public DeleteTopicRelation_REQUEST() : this(default(Guid), default(Guid))
        {
        }
    }
}
