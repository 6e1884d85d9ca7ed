/*
 * Result of a TBX import work unit: a result type, removed filter names, warnings, the log file
 * Guid and error text. Unlike the export result, Warnings has no default and may be null.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.HeavyResources.TermBases
{
	[ProtoContract]
	public class TbxImportTaskResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public TbxImportResultTypeDto ResultType { get; init; }

		[ProtoMember(2)]
		public string[] RemovedFilterNames { get; init; }

		[ProtoMember(3)]
		public string[] Warnings { get; init; }

		[ProtoMember(4)]
		public Guid LogFileId { get; init; }

		[ProtoMember(5)]
		public string ErrorMessage { get; init; }
	}
}
