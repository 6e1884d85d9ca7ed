using System;

namespace RentaZo.Server.Api.Desktop.Model.Networking.Common.ServerProject
{
    /// <summary>
    /// Request body of the desktop API call (missing from the model; written from ServerProjectManagerService's call).
    /// </summary>
    public record BeginGetFilteredDocumentHistory_guid_documenthistoryitemfilter_REQUEST(Guid serverProjectGuid, RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter filter)
    {
        public BeginGetFilteredDocumentHistory_guid_documenthistoryitemfilter_REQUEST() : this(default(Guid), default(RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter))
        {
        }

        public Guid serverProjectGuid { get; init; } = serverProjectGuid;
        public RentaZo.Networking.Common.ServerProject.DocumentHistoryItemFilter filter { get; init; } = filter;
    }
}
