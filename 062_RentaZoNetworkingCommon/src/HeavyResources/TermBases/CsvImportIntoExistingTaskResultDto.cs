/*
 * Result payload of an asynchronous import work unit, serialized with protobuf-net, that reports
 * row and entry counts, entries with errors, imported and failed entries, error and warning
 * totals, an error message and a report file id.
 */
using System;

using ProtoBuf;

using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.HeavyResources.TermBases
{
	[ProtoContract]
	public class CsvImportIntoExistingTaskResultDto : WorkUnitResultDtoBase
	{
#pragma warning disable CS8618
        /// <summary>
        /// All counts are plain ints that default to zero, so a count the sender never set reads
        /// back as zero.
        /// </summary>
        [ProtoMember(1)]
        public int RowNum { get; init; } = default!;
        [ProtoMember(2)]
        public int EntryNum { get; init; } = default!;
        [ProtoMember(3)]
        public int EntryWithErrorNum { get; init; } = default!;
        [ProtoMember(4)]
        public int ImportedEntryNum { get; init; } = default!;
        [ProtoMember(5)]
        public int FailedToImportEntryNum { get; init; } = default!;
        [ProtoMember(6)]
        public int NumberOfErrors { get; init; } = default!;
        [ProtoMember(7)]
        public int NumberOfWarnings { get; init; } = default!;
        [ProtoMember(8)]
        public string ErrorMessage { get; init; } = default!;
        [ProtoMember(9)]
        public Guid ReportFileId { get; init; } = default!;
#pragma warning restore CS8618
    }
}
