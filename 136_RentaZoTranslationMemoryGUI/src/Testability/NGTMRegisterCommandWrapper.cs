/*
 * Registers a chosen NGTM folder with the engine and then as a local TM. If the local registration
 * finds the resource already exists, the engine registration is undone.
 */
using RentaZo.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.Utils;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory.GUI.Testability
{
    class NGTMRegisterCommandWrapper
    {
        
        internal static void handleNGTMRegisterLocal(IFileDialog ofd, ITMOperationsHelper tmOperationsWrapper)
        {
            // The TM name is the last segment of the selected file's folder, so a file in a folder
            // named Sales registers as Sales with that folder's path.
            var directoryFilename = ofd.GetDirectoryFilename();
            tmOperationsWrapper.Register(TMEngineType.NGTM, directoryFilename, ofd.GetDirectoryName());
            var tmInfo = tmOperationsWrapper.GetInfoFromEngineBasedOnDir(ofd.GetDirectoryName(), true);
            try
            {
                TMFunctions.RegisterLocal(TMGlobalInfo.CreateFromTMInfo(tmInfo, TMType.Local, ""));
            }
            catch (ResouceAlreadyExistsException resEx)
            {
                try
                {
                    tmOperationsWrapper.UnRegister(TMEngineType.NGTM, directoryFilename);
                }
                catch (ResourceNotFoundException ex)
                {
                    Log.WriteError("Best effort restore failed.", ex);
                }
                finally
                {
                    throw resEx;
                }
            }
        }
    }
}
