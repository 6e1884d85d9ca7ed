using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Request body of the desktop API call (missing from the model; written from ServerProjectManagerService's call).
    /// </summary>
    public record BeginGetFilteredDocumentHistory_guid_getfiltereddocumenthistoryrequest_REQUEST(Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.GetFilteredDocumentHistoryRequest filter)
    {
        public BeginGetFilteredDocumentHistory_guid_getfiltereddocumenthistoryrequest_REQUEST() : this(default(Guid), default(RentaZo.Networking.Common.ServerProject.GetFilteredDocumentHistoryRequest))
        {
        }

        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        public RentaZo.Networking.Common.ServerProject.GetFilteredDocumentHistoryRequest filter { get; init; } = filter;
    }
}
