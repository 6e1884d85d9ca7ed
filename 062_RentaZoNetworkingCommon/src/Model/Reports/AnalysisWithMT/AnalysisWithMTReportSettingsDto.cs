/*
 * Extends the analysis report settings with MT options: hit acceptance rules, an
 * OnlyUnambiguousMatches flag and the translation memories to use. Each memory has its own
 * good-match threshold or a flag to use its default settings.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.AnalysisWithMT
{
	[ProtoContract()]
	public class AnalysisWithMTReportSettingsDto : AnalysisReportSettingsDto
	{
		[ProtoMember(1)]
		public PreTranslateAcceptanceDto HitAcceptance { get; set; }

		[ProtoMember(2)]
		public bool OnlyUnambiguousMatches { get; set; }

		[ProtoMember(3)]
		public List<TmInfoForAnalysisWithMtDto> TranslationMemories { get; set; }
	}

	[ProtoContract()]
	public class TmInfoForAnalysisWithMtDto
	{
		[ProtoMember(1)]
		public Guid Id { get; set; }

		[ProtoMember(2)]
		public string Name { get; set; }

		[ProtoMember(3)]
		public bool UseDefaultTmSettings { get; set; }

		[ProtoMember(4)]
		public int GoodMatchThreshold { get; set; }
	}
}
