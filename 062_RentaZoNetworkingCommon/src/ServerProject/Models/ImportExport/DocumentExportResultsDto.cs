/*
 * Result of a document export job: a download file id plus one entry per document. Each entry
 * holds a success flag, exception info, export path and warnings.
 */
using System;
using ProtoBuf;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.Exceptions;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
    [ProtoContract]
    public class DocumentExportResultsDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public Guid DownloadFileId { get; init; }

        [ProtoMember(2)]
        public ServerDocumentExportResultDto[] ExportResults { get; init; }
    }

    [ProtoContract]
    public class ServerDocumentExportResultDto
    {
        [ProtoMember(1)]
        public Guid DocumentGuid { get; init; }

        /// <summary>
        /// Success and Exception are separate fields; nothing in this type forces them to agree.
        /// </summary>
        [ProtoMember(2)]
        public bool Success { get; init; }

        [ProtoMember(3)]
        public ExceptionInfo Exception { get; init; }

        [ProtoMember(4)]
        public string ExportPath { get; init; }

        [ProtoMember(5)]
        public string[] Warnings { get; init; }
    }
}
