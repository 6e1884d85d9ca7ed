/*
 * Shapes the result of a post-translation analysis work unit for protobuf-net transfer. The task
 * result holds an optional report ID and one entry per target language. Each language entry has a
 * summary, per-user items and per-document items, and each document splits again into a summary
 * and per-user items. Every item carries the same count blocks, one for all segments and one for
 * each match category, each with segment, character, word and tag counts.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Common.Models.Date;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.PostTransTaskResult
{
	#region Post Translation Analysis

	/// <summary>
	/// ProtoInclude tag 101 lets a field typed as this class carry a
	/// PostTransAnalysisReportForUserDto and read back as that subtype. Tag 101 must not be reused
	/// for a member or for another subtype of this class.
	/// </summary>
	[ProtoContract()]
	[ProtoInclude(101, typeof(PostTransAnalysisReportForUserDto))]
	public class PostTransAnalysisReportItemDto
	{
		[ProtoMember(1)]
		public PostTranslationReportCountsDto All { get; set; }

		[ProtoMember(2)]
		public PostTranslationReportCountsDto XTranslated { get; set; }

		[ProtoMember(3)]
		public PostTranslationReportCountsDto AutoPropagated { get; set; }

		[ProtoMember(4)]
		public PostTranslationReportCountsDto Hit101 { get; set; }

		[ProtoMember(5)]
		public PostTranslationReportCountsDto Hit100 { get; set; }

		[ProtoMember(6)]
		public PostTranslationReportCountsDto Hit95_99 { get; set; }

		[ProtoMember(7)]
		public PostTranslationReportCountsDto Hit85_94 { get; set; }

		[ProtoMember(8)]
		public PostTranslationReportCountsDto Hit75_84 { get; set; }

		[ProtoMember(9)]
		public PostTranslationReportCountsDto Hit50_74 { get; set; }

		[ProtoMember(10)]
		public PostTranslationReportCountsDto Fragments { get; set; }

		[ProtoMember(11)]
		public PostTranslationReportCountsDto NoMatch { get; set; }
	}

	[ProtoContract()]
	public class PostTransAnalysisReportForUserDto : PostTransAnalysisReportItemDto
	{
		/// <summary>
		/// Tag 1 does not clash with the base's All member, because protobuf-net writes the
		/// subtype's members inside their own nested message under tag 101.
		/// </summary>
		[ProtoMember(1)]
		public string Username { get; set; }
	}

	[ProtoContract()]
	public class PostTransAnalysisReportForDocumentDto
	{
		[ProtoMember(1)]
		public Guid DocumentGuid { get; set; }

		[ProtoMember(2)]
		public PostTransAnalysisReportItemDto Summary { get; set; }

		/// <summary>
		/// Report items By user
		/// </summary>
		[ProtoMember(3)]
		public PostTransAnalysisReportForUserDto[] ByUser { get; set; }
	}

	[ProtoContract()]
	public class PostTranslationResultForLangDto
	{
		[ProtoMember(1)]
		public string TargetLangCode { get; set; }

		[ProtoMember(2)]
		public PostTransAnalysisReportItemDto Summary { get; set; }

		/// <summary>
		/// Report items By user
		/// </summary>
		[ProtoMember(3)]
		public PostTransAnalysisReportForUserDto[] ByUser { get; set; }

		/// <summary>
		/// Report result by Document
		/// </summary>
		[ProtoMember(4)]
		public PostTransAnalysisReportForDocumentDto[] ByDocument { get; set; }
	}

	[ProtoContract()]
	public class PostTranslationAnalysisTaskResultDto : WorkUnitResultDtoBase
	{
		/// <summary>
		/// Contains the ID of the report that was created during the execution of the async work unit.
		/// </summary>
		[ProtoMember(1)]
		public Guid? PtaReportId { get; set; }

		/// <summary>
		/// Report results for each target language inside the document set
		/// </summary>
		[ProtoMember(2)]
		public PostTranslationResultForLangDto[] ResultsForTargetLangs { get; set; }
	}

	#endregion

	#region Common

	/// <summary>
	/// Counts are plain ints with no range checks. Asian character and non-Asian word counts are
	/// sent separately from the total word count.
	/// </summary>
	[ProtoContract()]
	public class PostTranslationReportCountsDto
	{
		[ProtoMember(1)]
		public int SegmentCount { get; set; }

		[ProtoMember(2)]
		public int SourceCharCount { get; set; }

		[ProtoMember(3)]
		public int SourceWordCount { get; set; }

		[ProtoMember(4)]
		public int SourceTagCount { get; set; }

		[ProtoMember(5)]
		public int SourceNonAsianWordCount { get; set; }

		[ProtoMember(6)]
		public int SourceAsianCharCount { get; set; }
	}
	#endregion
}
