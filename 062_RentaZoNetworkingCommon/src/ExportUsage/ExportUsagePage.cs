/*
 * One page of records with a total count; Records defaults to empty rather than null.
 */
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ExportUsage;

public class ExportUsagePage
{
	public int TotalCount { get; init; }
	public IReadOnlyList<ExportUsageRecord> Records { get; init; } = [];
}
