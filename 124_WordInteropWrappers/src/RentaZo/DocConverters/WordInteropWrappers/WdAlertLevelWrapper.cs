/*
 * Alert levels whose numbers must equal Word's, because conversion is a cast.
 */
namespace RentaZo.DocConverters.WordInteropWrappers;

public enum WdAlertLevelWrapper
{
    wdAlertsNone = 0,
    wdAlertsMessageBox = -2,
    wdAlertsAll = -1
}
