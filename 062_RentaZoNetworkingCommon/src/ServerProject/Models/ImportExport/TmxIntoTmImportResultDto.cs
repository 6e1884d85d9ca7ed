/*
 * Result of importing TMX files into TMs: one report per TMX file naming the TM and any error.
 */
using System;
using ProtoBuf;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.ImportExport
{
	[ProtoContract]
	public class TmxIntoTmImportResultDto : WorkUnitResultDtoBase
	{
		/// <summary>
		/// Starts as an empty array, so a result with no reports reads as empty, not null.
		/// </summary>
		[ProtoMember(1)] public TmxIntoTmImportReportDto[] Reports { get; init; } = Array.Empty<TmxIntoTmImportReportDto>();
	}

	[ProtoContract]
	public class TmxIntoTmImportReportDto
	{
		[ProtoMember(1)] public string TmxFile { get; init; }
		[ProtoMember(2)] public string TmName { get; init; }
		[ProtoMember(3)] public ExceptionInfo Error { get; init; }
	}
}
