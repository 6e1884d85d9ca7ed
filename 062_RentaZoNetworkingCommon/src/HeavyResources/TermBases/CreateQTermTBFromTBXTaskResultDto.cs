/*
 * Result payload of an asynchronous work unit, serialized with protobuf-net, that reports the
 * import outcome type, warnings, removed filter names, an error message, and the ids of a log file
 * and of the created term base.
 */
using System;
using ProtoBuf;

using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.HeavyResources.TermBases
{
	[ProtoContract]
	public class CreateQTermTBFromTBXTaskResultDto : WorkUnitResultDtoBase
	{
#pragma warning disable CS8618
        /// <summary>
        /// The ProtoMember numbers are the wire tags, so renumbering a property breaks reading data
        /// written with the old numbers.
        /// </summary>
        [ProtoMember(1)]
        public TbxImportResultTypeDto ResultType { get; init; } = default!;
        [ProtoMember(2)]
        public string[] RemovedFilterNames { get; init; } = default!;
        [ProtoMember(3)]
        public string[] Warnings { get; init; } = default!;
        [ProtoMember(4)]
        public Guid LogFileId { get; init; } = default!;
        [ProtoMember(5)]
        public string ErrorMessage { get; init; } = default!;
        [ProtoMember(6)]
        public Guid CreatedTBGuid { get; init; } = default!;
#pragma warning restore CS8618
    }
}
