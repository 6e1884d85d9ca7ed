/*
 * Records that each pair a server project Guid with the arguments of one document-manager call.
 * Each has a parameterless constructor filling in defaults, so serializers that need a no-argument
 * constructor can build them.
 */
using System;
using RentaZo.Networking.Common.ServerProject;
using System.Runtime.InteropServices;

namespace RentaZo.Server.Api.Desktop.Model.NetworkingCommon.ServerDocumentManager
{
    public record BeginGetDocuments(Guid ServerProjectGuid, DownloadDocumentsRequest Request)
    {
        public BeginGetDocuments() : this(default(Guid), null) { }
    }
    public record BeginGetDocumentsForCheckout(Guid ServerProjectGuid, GetDocumentsForCheckoutRequest Request)
    {
        public BeginGetDocumentsForCheckout() : this(default(Guid), null) { }
    }

    public record BeginGetDocumentSkeletonsForExport(Guid ServerProjectGuid, GetDocumentSkeletonsForExportRequest Request)
    {
        public BeginGetDocumentSkeletonsForExport() : this(default(Guid), null) { }
    }
    public record ListMajorVersions(Guid ServerProjectGuid, Guid DocumentGuid)
    {
        public ListMajorVersions() : this(Guid.Empty, Guid.Empty) { }
    }

    /// <summary>
    /// Unlike the request-object records, the payload defaults to an empty array rather than null,
    /// and the id property is spelled ServerProjectID.
    /// </summary>
    public record QuickSynchronize(Guid ServerProjectID, byte[] RequestBytes)
    {
        public QuickSynchronize() : this(Guid.Empty, Array.Empty<byte>()) { }
    }
}
