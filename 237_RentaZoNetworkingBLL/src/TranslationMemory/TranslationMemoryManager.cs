using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.BLL.TranslationMemory
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, ServerProjectModificationJob, which fills in the target language of
    /// a project TM sent without one.) The server's list of its memories, as 237's ServerTermbaseManager reads its termbases from
    /// TermbaseManager.GetLocalList: the memories registered on the server's machine (169's TMFunctions registry).
    /// </summary>
    public static class TranslationMemoryManager
    {
        /// <summary>
        /// The infos of every memory registered on the server.
        /// </summary>
        public static TMGlobalInfoCollection getGlobalList()
        {
            TMGlobalInfoCollection result = new TMGlobalInfoCollection();
            foreach (TMGlobalInfo info in TMFunctions.Registry.GetAllInfos())
            {
                result.Add(info);
            }

            return result;
        }
    }
}
