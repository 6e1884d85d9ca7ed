using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Request body of the desktop API call (missing from the model; written from ServerProjectManagerService's call).
    /// </summary>
    public record BeginLQAExportRejectedSegments_REQUEST(Guid serverProjectGuid, Guid[] documentGuids, RentaZo.Networking.Common.ServerProject.LQAServerExportRejectedSegmentsOptions options)
    {
        public BeginLQAExportRejectedSegments_REQUEST() : this(default(Guid), default(Guid[]), default(RentaZo.Networking.Common.ServerProject.LQAServerExportRejectedSegmentsOptions))
        {
        }

        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        public Guid[] documentGuids { get; init; } = documentGuids;
        public RentaZo.Networking.Common.ServerProject.LQAServerExportRejectedSegmentsOptions options { get; init; } = options;
    }
}
