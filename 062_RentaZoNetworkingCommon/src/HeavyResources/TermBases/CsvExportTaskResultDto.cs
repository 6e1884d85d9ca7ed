/*
 * Result payload of an asynchronous export work unit, serialized with protobuf-net, that gives an
 * error message, warnings and the id of the exported file.
 */
using System;
using ProtoBuf;

using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.HeavyResources.TermBases
{
	[ProtoContract]
	public class CsvExportTaskResultDto : WorkUnitResultDtoBase
	{
#pragma warning disable CS8618
        [ProtoMember(1)]
        public string ErrorMessage { get; init; } = default!;
        [ProtoMember(2)]
        public Guid ExportedFileId { get; init; } = default!;
        [ProtoMember(3)]
        public string[] Warnings { get; init; } = default!;
#pragma warning restore CS8618
    }
}
