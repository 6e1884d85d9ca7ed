using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Request body of the desktop API call (missing from the model; written from ServerProjectManagerService's call).
    /// </summary>
    public record BeginImportImageLocalizationPack_REQUEST(Guid projectGuid, RentaZo.Networking.Common.ServerProject.ImportImageLocalizationPackRequest req)
    {
        public BeginImportImageLocalizationPack_REQUEST() : this(default(Guid), default(RentaZo.Networking.Common.ServerProject.ImportImageLocalizationPackRequest))
        {
        }

        public Guid projectGuid { get; init; } = projectGuid;
        public RentaZo.Networking.Common.ServerProject.ImportImageLocalizationPackRequest req { get; init; } = req;
    }
}
