/*
 * Access to translation memories: listing all or only backupable ones, getting NGTM info by memory
 * name as a ResultElement, registering, unregistering or detaching one, and reloading.
 */
using RentaZo.TranslationMemory.Common;
using static NGTM.Model.Commands.ListResult.ResultObject;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public interface ITranslationMemoryRegistry
    {
        IEnumerable<TMGlobalInfo> GetAllTranslationMemories();
        IEnumerable<TMGlobalInfo> GetAllBackupableTranslationMemories();
        ResultElement GetNGTMInfo(string tmName);
        void RegisterTranslationMemory(TMGlobalInfo tm);
        void UnregisterTranslationMemory(TMGlobalInfo tm);
        void DetachTranslationMemory(TMGlobalInfo tm);
        void Reload();
    }
}
