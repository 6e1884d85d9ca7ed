/*
 * Interface for memory operations: finding the engine type or TMInfo for a directory, and
 * registering or unregistering a named memory for an engine type.
 */
using RentaZo.TranslationMemory.Common;
using System.Windows.Forms;

namespace RentaZo.TranslationMemory.GUI.Testability
{
    internal interface ITMOperationsHelper
    {
        TMEngineType GetTMEngineTypeBasedOnDir(string directory);
        /// <summary>
        /// Default parameter values declared here apply only to calls made through the interface
        /// type.
        /// </summary>
        TMInfo GetInfoFromEngineBasedOnDir(string directory, bool throwIfNotFound = true);
        void Register(TMEngineType tmEngineType, string tmName, string tmPath = null);
        void UnRegister(TMEngineType tmEngineType, string tmName);
    }
}
