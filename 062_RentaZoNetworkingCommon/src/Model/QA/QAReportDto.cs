/*
 * Carries the result of a QA run work unit: a report with per-document counts of errors, warnings
 * and unignored warnings, plus the whole report as one string. Every type here is a protobuf-net
 * contract, so its member numbers fix the wire layout.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.QA
{
	[ProtoContract()]
	public class QAReportDto
	{
		/// <summary>
		/// Reports by document
		/// </summary>
		[ProtoMember(1)]
		public QAReportForDocumentDto[] ReportsPerDocument { get; set; }

		/// <summary>
		/// Massive string containing the whole report
		/// </summary>
		[ProtoMember(2)]
		public string DetailedReport { get; set; }
	}

	[ProtoContract()]
	public class QAReportForDocumentDto
	{
		[ProtoMember(1)]
		public string DocumentName { get; set; }

		[ProtoMember(2)]
		public string TargetLanguage { get; set; }

		[ProtoMember(3)]
		public Guid DocumentGuid { get; set; }

		[ProtoMember(4)]
		public int NumberOfErrors { get; set; }

		[ProtoMember(5)]
		public int NumberOfWarnings { get; set; }

		[ProtoMember(6)]
		public int NumberOfUnignoredWarnings { get; set; }
	}

	[ProtoContract()]
	public class RunQATaskResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public QAReportDto Report { get; set; }
	}
}
