/*
 * Adapts translation memory functions to the backup registry interface. Beyond listing and
 * registering, it handles engine-specific steps: it queries the NGTM engine for a TM by name,
 * detaches NGTM memories, and unregisters only after the TM can be unloaded.
 */
namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    using System.Collections.Generic;
    using System.Linq;

    using global::RentaZo.TranslationMemory;
    using global::RentaZo.TranslationMemory.Common;

    public class TranslationMemoryRegistry : ITranslationMemoryRegistry
    {
        public IEnumerable<TMGlobalInfo> GetAllTranslationMemories() => TMFunctions.Registry.GetResourceList();

        public IEnumerable<TMGlobalInfo> GetAllBackupableTranslationMemories() =>
            this.GetAllTranslationMemories().Where(tm => tm.IsLocal());

        public NGTM.Model.Commands.ListResult.ResultObject.ResultElement GetNGTMInfo(string tmName)
        {
            var ngtmEngine = TMEngineCollection.GetTMEngine(TMEngineType.NGTM) as NGTMEngine;
            if (ngtmEngine == null)
            {
                return null;
            }

            // Result blocks until the engine lists matches for the name; the exact-name check then
            // picks one or null.
            return ngtmEngine.ListTMs(tmName).Result.List.FirstOrDefault(i => i.Name == tmName);
        }

        public void RegisterTranslationMemory(TMGlobalInfo tm)
        {
            // Only NGTM memories pass their directory on registration; all others pass null.
            TMFunctions.RegisterLocal(tm, tm.TMEngineType == TMEngineType.NGTM ? tm.Directory : null);
        }

        public void DetachTranslationMemory(TMGlobalInfo tm)
        {
            // Detaching is skipped for non-NGTM memories and for NGTM ones the engine does not
            // currently list.
            if (tm.TMEngineType != TMEngineType.NGTM ||
                GetNGTMInfo(tm.Name) == null)
            {
                return;
            }

            TMOperationsHelper.UnRegister(tm.TMEngineType, tm.Name);
        }

        public void UnregisterTranslationMemory(TMGlobalInfo tm)
        {
            // If the TM stays loaded, the unregister step is not reached and a
            // TMExclusionException names the memory.
            if (!TMFunctions.TryToUnloadTM(tm.Guid))
            {
                throw new TMExclusionException("The translation memory '" + tm.Name + "' is in use and cannot be released.");
            }

            TMFunctions.Registry.UnregisterResource(tm.Guid, true);
        }

        public void Reload() => TMFunctions.Registry.InitCollection();
    }
}
