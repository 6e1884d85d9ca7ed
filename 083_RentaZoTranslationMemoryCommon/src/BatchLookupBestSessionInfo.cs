/*
 * Groups a query session with its TM query and project information.
 */
using RentaZo.Common;

namespace RentaZo.TranslationMemory.Common
{
    public struct BatchLookupBestSessionInfo
    {
        public IQuerySession QuerySession;
        public TMQueryInfo QueryInfo;
        public TMProjectInfo TMProjectInfo;
    }
}
