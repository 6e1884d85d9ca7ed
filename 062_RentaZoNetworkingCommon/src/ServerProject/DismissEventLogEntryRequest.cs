/*
 * Serializable message with a project Guid and a list of event ids; both fields are readonly and
 * set only by the constructor.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Model;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    [Obsolete]
    public class DismissEventLogEntryRequest
    {
        public readonly Guid ProjectGuid;
        public readonly List<Guid> EventIds;

        /// <summary>
        /// Leaves ProjectGuid at its default value and EventIds null.
        /// </summary>
        public DismissEventLogEntryRequest() { }

        public DismissEventLogEntryRequest(Guid projectGuid, List<Guid> eventIds)
        {
            this.ProjectGuid = projectGuid;
            this.EventIds = eventIds;
        }
    }
}
