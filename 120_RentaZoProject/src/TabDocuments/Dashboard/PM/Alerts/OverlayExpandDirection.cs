/*
 * Lists the four diagonal directions in which an overlay can expand.
 */
#nullable disable
namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public enum OverlayExpandDirection
    { 
        BottomRight,

        TopRight,

        BottomLeft,

        TopLeft
    }
}
