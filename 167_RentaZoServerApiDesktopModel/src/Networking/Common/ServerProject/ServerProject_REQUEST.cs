/*
 * Positional records that each bundle the parameters of one server-project request; each also has
 * a parameterless constructor that chains to the positional one with null, Guid.Empty, zero or the
 * enum's default, so an instance can be created without arguments.
 */
using RentaZo.Common.ResFx;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.ServerProject.ContentProvider;
using System;
using System.Collections.Generic;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    public record SaveDefaultServerResources_REQUEST(string resourceTypeName, Dictionary<string, List<ResourceRef>> resList)
    {
        /// <summary>
        /// Both values start null here, not as an empty dictionary.
        /// </summary>
        public SaveDefaultServerResources_REQUEST() : this(null, null)
        {
        }
    }

    public record SetServerProjectClosedStatus_REQUEST(Guid serverProjectGuid, ServerProjectStatus status)
    {
        /// <summary>
        /// default(ServerProjectStatus) is the enum value 0.
        /// </summary>
        public SetServerProjectClosedStatus_REQUEST() : this(default(Guid), default(ServerProjectStatus))
        {
        }
    }

    public record SetServerProjectViewMode_REQUEST(Guid projectGuid, ServerProjectViewMode viewMode)
    {
        public SetServerProjectViewMode_REQUEST() : this(default(Guid), default(ServerProjectViewMode))
        {
        }
    }

    public record UnlinkProjectFromQuote_REQUEST(Guid projectGuid, int quoteId)
    {
        public UnlinkProjectFromQuote_REQUEST() : this(default(Guid), 0)
        {
        }
    }

    /// <summary>
    /// Unlike UpdateCCConnectionInfo_REQUEST, this names no project Guid and carries the old info
    /// beside the updated one.
    /// </summary>
    public record UpdateCCConnectionInfoInEveryProject_REQUEST(CCConnectionInfo oldInfo, CCConnectionInfo updatedInfo)
    {
        public UpdateCCConnectionInfoInEveryProject_REQUEST() : this(null, null)
        {
        }
    }

    public record UpdateCCConnectionInfo_REQUEST(Guid serverProjectGuid, CCConnectionInfo updatedInfo)
    {
        public UpdateCCConnectionInfo_REQUEST() : this(default(Guid), null)
        {
        }
    }

    public record UserIsLastUserInRole_REQUEST(Guid serverProjectGuid, Guid documentGuid, UInt16 roleId)
    {
        /// <summary>
        /// roleId is unsigned 16-bit, ranging 0 to 65535; here it starts at 0 and both Guids at
        /// Guid.Empty.
        /// </summary>
        public UserIsLastUserInRole_REQUEST() : this(default(Guid), default(Guid), 0)
        {
        }
    }
}
