/*
 * Carries aggregated LQA statistics for one model, identified by ModelGuid, as a protobuf-net
 * contract. The member numbers 1 to 13 fix the wire layout, so renumbering breaks exchange with
 * peers built against the current numbers. Error counts and penalty points are sent both as totals
 * and split by severity and by category.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.Model.LQA
{
	[ProtoContract()]
	public class AggregatedLqaStatisticsDto
	{
		[ProtoMember(1)]
		public Guid ModelGuid { get; init; }
		[ProtoMember(2)]
		public int NumberOfWords { get; init; }
		[ProtoMember(3)]
		public int NumberOfSegments { get; init; }
		[ProtoMember(4)]
		public int NumberOfRejectedSegments { get; init; }
		[ProtoMember(5)]
		public int TotalNumberOfErrors { get; init; }

		[ProtoMember(6)]
		public List<NumberOfErrorsPerSeveritiesForCategoryDto> TotalsOfCategoriesPerSeverities { get; init; }
		
		[ProtoMember(7)]
		public Dictionary<string, int> TotalNumberOfErrorsBySeverities { get; init; }
		[ProtoMember(8)]
		public Dictionary<string, int> TotalNumberOfErrorsByCategories { get; init; }

		[ProtoMember(9)]
		public int TotalPenaltyPoints { get; init; }

		[ProtoMember(10)]
		public List<PenaltyPointsForCategoryDto> PenaltyPointsPerCategories { get; init; }

		/// <summary>
		/// These normalized values are doubles, unlike the integer raw penalty totals above, so
		/// they can carry fractions.
		/// </summary>
		[ProtoMember(11)]
		public Dictionary<string, double> NormalizedPenaltyPointsBySeverities { get; init; }
		[ProtoMember(12)]
		public double NormalizedPenaltyPoint { get; init; }
		[ProtoMember(13)]
		public List<double> NormalizedValuesForRuleList { get; init; }
	}
}
