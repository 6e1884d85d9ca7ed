/*
 * Converts between Office/Word interop enums and the local wrapper enums using plain casts. The
 * underlying integer passes through unchanged, so a value the wrapper does not name still
 * round-trips intact.
 */
using RentaZo.DocConverterFramework.Sdk;
using Office = Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.DocConverters.WordInteropWrappers
{
    public static class InteropWrappersExtensions
    {
        public static MsoFeatureInstallWrapper ToWrapper(this Office.MsoFeatureInstall msoFeatureInstall) { return (MsoFeatureInstallWrapper)msoFeatureInstall; }
        /// <summary>
        /// For example, an alert level of -2 becomes wdAlertsMessageBox here and casts back to -2
        /// in ToOriginal.
        /// </summary>
        public static WdAlertLevelWrapper ToWrapper(this Word.WdAlertLevel wdAlertLevel) { return (WdAlertLevelWrapper)wdAlertLevel; }
        public static WdLanguageIDWrapper ToWrapper(this Word.WdLanguageID wdLanguageID) { return (WdLanguageIDWrapper)wdLanguageID; }

        /// <summary>
        /// Each ToOriginal reverses the matching ToWrapper. Both directions depend on the member
        /// numbers agreeing on each side.
        /// </summary>
        public static Office.MsoFeatureInstall ToOriginal(this MsoFeatureInstallWrapper msoFeatureInstallWrapper) { return (Office.MsoFeatureInstall)msoFeatureInstallWrapper; }
        public static Word.WdAlertLevel ToOriginal(this WdAlertLevelWrapper wdAlertLevelWrapper) { return (Word.WdAlertLevel)wdAlertLevelWrapper; }
        public static Word.WdLanguageID ToOriginal(this WdLanguageIDWrapper wdLanguageIDWrapper) { return (Word.WdLanguageID)wdLanguageIDWrapper; }
    }
}
