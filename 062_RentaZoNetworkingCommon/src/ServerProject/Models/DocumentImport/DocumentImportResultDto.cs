/*
 * Reports the result of importing documents into a server project. It holds one report per source
 * file with an optional error and a wrong-source-language flag. It also carries the
 * DocumentsAttachedNewLqaModel guid list and the project's guid.
 */
using System;

using ProtoBuf;
using RentaZo.Networking.Common.Exceptions;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Networking.Common.ServerProject.Models.DocumentImport
{
	[ProtoContract]
	public class DocumentImportResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)] public ImportReportDto[] Reports { get; set; }
		
		[ProtoMember(2)] public Guid[] DocumentsAttachedNewLqaModel { get; set; }
		
		[ProtoMember(3)] public Guid ServerProjectGuid { get; set; }
	}

	[ProtoContract]
	public class ImportReportDto
	{
		[ProtoMember(1)] public string SourceFile { get; set; }
		[ProtoMember(2)] public ExceptionInfo Error { get; set; }
		[ProtoMember(3)] public bool WrongSourceLanguage { get; set; }
	}
}
