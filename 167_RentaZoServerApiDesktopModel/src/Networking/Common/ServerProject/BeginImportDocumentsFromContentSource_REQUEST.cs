using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Request body of the desktop API call (missing from the model; written from ServerProjectManagerService's call).
    /// </summary>
    public record BeginImportDocumentsFromContentSource_REQUEST(Guid serverProjectGuid, bool simulateGetChanges)
    {
        public BeginImportDocumentsFromContentSource_REQUEST() : this(default(Guid), default(bool))
        {
        }

        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        public bool simulateGetChanges { get; init; } = simulateGetChanges;
    }
}
