using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Request body of the desktop API call (missing from the model; written from ServerProjectManagerService's call).
    /// </summary>
    public record BeginGetPendingChangesForUser_REQUEST(Guid projectGuid, Guid userGuid)
    {
        public BeginGetPendingChangesForUser_REQUEST() : this(default(Guid), default(Guid))
        {
        }

        public Guid projectGuid { get; init; } = projectGuid;
        public Guid userGuid { get; init; } = userGuid;
    }
}
