/*
 * Holds the output of an analysis-with-MT work unit: an optional report ID and a report. The
 * report records its settings, note, creation time and author, plus one entry per target language.
 * Each language entry has a summary item and per-document items. Each item holds a ReportItemDto
 * per match category, including repetitions and machine-translated segments.
 */
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Models.Date;
using System;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.AnalysisWithMT.TaskResult
{
	[ProtoContract()]
	public class AnalysisWithMTReportDto
	{
		[ProtoMember(1)]
		public string LangCode { get; set; }

		[ProtoMember(2)]
		public AnalysisWithMTReportItemDto Summary { get; set; }

		/// <summary>
		/// Starts as an empty array, so a report built with no per-document items yields an empty
		/// array instead of null.
		/// </summary>
		[ProtoMember(3)]
		public AnalysisWithMTReportItemDto[] ReportsByDocument { get; set; } = Array.Empty<AnalysisWithMTReportItemDto>();
	}

	[ProtoContract()]
	public class AnalysisWithMTReportItemDto
	{
		/// <summary>
		/// Nullable, so an item can be sent with no document attached.
		/// </summary>
		[ProtoMember(1)]
		public Guid? DocumentGuid { get; set; }

		[ProtoMember(2)]
		public ReportItemDto All { get; set; }

		[ProtoMember(3)]
		public ReportItemDto XTranslated { get; set; }

		[ProtoMember(4)]
		public ReportItemDto Hit101 { get; set; }

		[ProtoMember(5)]
		public ReportItemDto Hit100 { get; set; }

		[ProtoMember(6)]
		public ReportItemDto Hit95_99 { get; set; }

		[ProtoMember(7)]
		public ReportItemDto Hit85_94 { get; set; }

		[ProtoMember(8)]
		public ReportItemDto Hit75_84 { get; set; }

		[ProtoMember(9)]
		public ReportItemDto Hit50_74 { get; set; }

		[ProtoMember(10)]
		public ReportItemDto Fragments { get; set; }

		[ProtoMember(11)]
		public ReportItemDto NoMatch { get; set; }

		[ProtoMember(12)]
		public ReportItemDto Repetition { get; set; }

		[ProtoMember(13)]
		public ReportItemDto MachineTranslated { get; set; }
	}

	[ProtoContract()]
	public class AnalysisWithMTReportsDto
	{
		/// <summary>
		/// Tags start at 2 here because ReportsByLang, declared last, owns tag 1. protobuf-net keys
		/// members by tag, not by declaration order.
		/// </summary>
		[ProtoMember(2)]
		public AnalysisWithMTReportSettingsDto Settings { get; set; }

		[ProtoMember(3)]
		public string Note { get; set; }

		[ProtoMember(4)]
		public DateTimeDto Created { get; set; }

		[ProtoMember(5)]
		public string CreatedBy { get; set; }

		/// <summary>
		/// Reports by target language
		/// </summary>
		[ProtoMember(1)]
		public AnalysisWithMTReportDto[] ReportsByLang { get; set; } = Array.Empty<AnalysisWithMTReportDto>();
	}

	[ProtoContract()]
	public class AnalysisWithMTTaskResultDto : WorkUnitResultDtoBase
	{
		[ProtoMember(1)]
		public Guid? ReportId { get; set; }

		[ProtoMember(2)]
		public AnalysisWithMTReportsDto Report { get; set; }
	}
}
