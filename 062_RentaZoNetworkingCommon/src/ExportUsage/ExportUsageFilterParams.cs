/*
 * Optional from and to export dates; either may be null.
 */
using System;

namespace RentaZo.Networking.Common.ExportUsage;

public class ExportUsageFilterParams
{
	public DateTime? ExportDateFrom { get; init; }
	public DateTime? ExportDateTo { get; init; }
}
