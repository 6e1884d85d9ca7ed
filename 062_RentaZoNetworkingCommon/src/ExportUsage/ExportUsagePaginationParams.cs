/*
 * Skip and Take counts for paging; both default to zero.
 */
namespace RentaZo.Networking.Common.ExportUsage;

public class ExportUsagePaginationParams
{
	public int Skip { get; init; }
	public int Take { get; init; }
}
