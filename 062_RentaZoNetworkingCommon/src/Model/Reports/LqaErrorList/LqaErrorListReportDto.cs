/*
 * Carries an LQA error list report as a raw byte payload in Data, with one header per document
 * giving its name and target language. DocumentHeaderDto is a record, so headers with equal fields
 * compare equal.
 */
using ProtoBuf;
using System;
using System.Buffers.Text;

namespace RentaZo.Networking.Common.Model.Reports.LqaErrorList
{
	[ProtoContract()]
	public record DocumentHeaderDto
	{
		[ProtoMember(1)]
		public Guid DocumentGuid { get; init; }

		[ProtoMember(2)]
		public string DocumentName { get; init; }

		[ProtoMember(3)]
		public string TargetLanguageCode { get; init; }
	}

	[ProtoContract()]
	public class LqaErrorListReportDto : ReportObjectDto
	{
		[ProtoMember(1)]
		public byte[] Data { get; init; }

		[ProtoMember(2)]
		public DocumentHeaderDto[] DocumentHeaders { get; init; }
	}
}
