/*
 * Flags enum of report kinds, one bit each, so several kinds combine with bitwise OR; the item
 * class is empty.
 */
using System;
using RentaZo.CoreStructures;
using System.Resources;

namespace RentaZo.Project.POVReports
{
    [Flags]
    public enum Reports
    {
        Progress = 1,
        Analysis = 1 << 1,
        PostTranslation = 1 << 2,
        EditDistance = 1 << 3,
        EditingTime = 1 << 4
    }

    public class EditDistanceReportItem
    {
    }    
}
