/*
 * Reports pre-translation problems from a work unit. Each problem has a description and a nullable
 * DocumentGuid, so a problem need not be tied to one document.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.PreTranslateTaskResult
{
	[ProtoContract()]
	public class PreTranslateProblemDto
	{
		[ProtoMember(1)]
		public Guid? DocumentGuid { get; set; }

		[ProtoMember(2)]
		public string ProblemDescription { get; set; }
	}

	[ProtoContract()]
	public class PreTranslateTaskResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public PreTranslateProblemDto[] Problems { get; set; }
	}
}
