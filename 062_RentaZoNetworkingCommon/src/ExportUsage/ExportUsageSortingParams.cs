/*
 * Pairs a sort key with a sort order, both set at initialization.
 */
namespace RentaZo.Networking.Common.ExportUsage;

public class ExportUsageSortingParams
{
	public ExportUsageSortingKey Key { get; init; }
	public ExportUsageSortingOrder Order { get; init; }
}
