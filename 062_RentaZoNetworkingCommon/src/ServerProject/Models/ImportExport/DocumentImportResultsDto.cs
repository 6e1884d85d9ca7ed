/*
 * Result of a document import job. It holds one entry per source file carrying the action, a
 * success flag, an exception, an import report, group ids and a target-language-to-guid mapping.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using RentaZo.Networking.Common.Models;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common.ServerProject.Models.DocumentImport;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
    [ProtoContract]
    public class DocumentImportResultsDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public ServerDocumentImportResultDto[] ImportResults { get; init; }
    }

    [ProtoContract]
    public class ServerDocumentImportResultDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public string SourceFile { get; init; }

        [ProtoMember(2)]
        public DocumentImportActionDto Action { get; init; }

        [ProtoMember(3)]
        public bool Success { get; init; }

        [ProtoMember(4)]
        public ExceptionInfo Exception { get; init; }

        [ProtoMember(5)]
        public ImportReportDto ImportReport { get; init; }

        [ProtoMember(6)]
        public Guid LanguageIndependentGroupId { get; init; }

        /// <summary>
        /// Nullable, so a missing group id stays null.
        /// </summary>
        [ProtoMember(7)]
        public Guid? MultiDocGroupId { get; init; }

        /// <summary>
        /// A list of pairs, not a dictionary, so duplicate keys and entry order survive; two pairs
        /// with the same language code both arrive.
        /// </summary>
        [ProtoMember(8)]
        public List<KeyValuePair<string, Guid>> TargetLangGuidMapping { get; init; }
    }
}
