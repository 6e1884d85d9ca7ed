/*
 * Converts between the wrapper enums and the interop enums by plain numeric casts. Tri-state,
 * feature-install and save-as types convert in both directions; shape types convert only toward
 * the wrapper. Each conversion relies on wrapper members having the same numbers as the interop
 * members. A cast never checks this, so an unmatched number passes through as an unnamed value.
 * For example, msoTrue (-1) maps to the interop value -1.
 */
using MsPPT9.Interop;

namespace RentaZo.DocConverters.PowerPointInteropWrappers
{
    static class InteropWrappersExtensions
    {
        public static MsoShapeTypeWrapper ToWrapper(this Office.MsoShapeType msoShapeType)
        {
            return (MsoShapeTypeWrapper)msoShapeType;
        }

        public static MsoTriStateWrapper ToWrapper(this Office.MsoTriState msoTriState)
        {
            return (MsoTriStateWrapper)msoTriState;
        }

        public static MsoFeatureInstallWrapper ToWrapper(this Office.MsoFeatureInstall msoFeatureInstall)
        {
            return (MsoFeatureInstallWrapper)msoFeatureInstall;
        }

        public static PpSaveAsFileTypeWrapper ToWrapper(this PpSaveAsFileType ppSaveAsFileType)
        {
            return (PpSaveAsFileTypeWrapper)ppSaveAsFileType;
        }

        public static Office.MsoTriState ToOriginal(this MsoTriStateWrapper msoTriStateWrapper)
        {
            return (Office.MsoTriState)msoTriStateWrapper;
        }

        public static Office.MsoFeatureInstall ToOriginal(this MsoFeatureInstallWrapper msoFeatureInstallWrapper)
        {
            return (Office.MsoFeatureInstall)msoFeatureInstallWrapper;
        }

        public static PpSaveAsFileType ToOriginal(this PpSaveAsFileTypeWrapper ppSaveAsFileTypeWrapper)
        {
            return (PpSaveAsFileType)ppSaveAsFileTypeWrapper;
        }
    }
}
