/*
 * Sort keys and sort directions for an export usage list, with explicit values 0 to 2 and 0 to 1.
 */
using RentaZo.Common;
using System.ServiceModel;

namespace RentaZo.Networking.Common.ExportUsage
{
    public enum ExportUsageSortingKey
    {
        DocumentName = 0,
        ExportDate = 1,
        TargetWordCount = 2
    }

    public enum ExportUsageSortingOrder
    {
        Ascending = 0,
        Descending = 1
    }

}
