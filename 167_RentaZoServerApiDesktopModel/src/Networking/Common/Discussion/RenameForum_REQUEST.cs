/*
 * Record pairing a forum Guid with a name string.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
    public record RenameForum_REQUEST(Guid forumGuid, String name)
    {
        /// <summary>
        /// With no arguments, the Guid is Guid.Empty and the name null.
        /// </summary>
        public RenameForum_REQUEST() : this(default(Guid), null)
        {
        }
    }
}
