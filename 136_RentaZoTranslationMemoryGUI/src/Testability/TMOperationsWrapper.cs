/*
 * Exposes the static TMOperationsHelper calls through ITMOperationsHelper, forwarding every
 * argument unchanged and returning the helper's results.
 */
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.Testability
{
    class TMOperationsWrapper : ITMOperationsHelper
    {
        
        /// <summary>
        /// These default values apply only to calls made on this class; calls through the interface
        /// use the interface's own defaults.
        /// </summary>
        public TMInfo GetInfoFromEngineBasedOnDir(string directory, bool throwIfNotFound = true)
        {
            return TMOperationsHelper.GetInfoFromEngineBasedOnDir(directory, throwIfNotFound);
        }

        public TMEngineType GetTMEngineTypeBasedOnDir(string directory)
        {
            return TMOperationsHelper.GetTMEngineTypeBasedOnDir(directory);
        }

        public void Register(TMEngineType tmEngineType, string tmName, string tmPath = null)
        {
            TMOperationsHelper.Register(tmEngineType, tmName, tmPath);
        }

        public void UnRegister(TMEngineType tmEngineType, string tmName)
        {
            TMOperationsHelper.UnRegister(tmEngineType, tmName);
        }
    }
}
