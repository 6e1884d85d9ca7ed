/*
 * Result of an export check holding four plain counts: errors, warnings, unconfirmed and empty
 * items.
 */
using ProtoBuf;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
	[ProtoContract]
	public class ExportDocumentCheckResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public int Errors { get; init; }

		[ProtoMember(2)]
		public int Warnings { get; init; }

		[ProtoMember(3)]
		public int Unconfirmed { get; init; }

		[ProtoMember(4)]
		public int Empty { get; init; }
	}
}
