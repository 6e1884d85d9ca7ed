/*
 * Record holding a list of topic Guids and one forum Guid.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
    public record MoveTopics_REQUEST(List<Guid> topicGuids, Guid forumGuid)
    {
        /// <summary>
        /// With no arguments, the list is null rather than empty, so enumerate it only after a null
        /// check.
        /// </summary>
        public MoveTopics_REQUEST() : this(null, default(Guid))
        {
        }
    }
}
