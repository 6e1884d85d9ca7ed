/*
 * Work-unit result holding one entry per processed document; the array starts empty rather than
 * null.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.XTranslate
{
	[ProtoContract]
	public class XTranslateTaskResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember( 1 )]
		public XTranslateDocumentResultDto[] DocumentResults { get; init; } = Array.Empty<XTranslateDocumentResultDto>();
	}
}
