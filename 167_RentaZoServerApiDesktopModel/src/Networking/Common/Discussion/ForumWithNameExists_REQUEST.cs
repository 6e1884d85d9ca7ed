/*
 * Record holding a forum name and a forum Guid named as excluded.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.Discussion
{
    public record ForumWithNameExists_REQUEST(String name, Guid excludedForumGuid)
    {
        /// <summary>
        /// With no arguments, the name is null and the Guid is Guid.Empty.
        /// </summary>
        public ForumWithNameExists_REQUEST() : this(null, default(Guid))
        {
        }
    }
}
