/*
 * Result of a TBX export work unit: error text, Guids of the exported file and the log file, and
 * warnings.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.HeavyResources.TermBases
{
	[ProtoContract]
	public class TbxExportTaskResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public string ErrorMessage { get; init; }

		[ProtoMember(2)]
		public Guid ExportedFileId { get; init; }

		[ProtoMember(3)]
		public Guid LogFileId { get; init; }

		/// <summary>
		/// Defaults to an empty array, so readers see no warnings rather than null when none are
		/// set.
		/// </summary>
		[ProtoMember(4)]
		public string[] Warnings { get; init; } = Array.Empty<string>();
	}
}
