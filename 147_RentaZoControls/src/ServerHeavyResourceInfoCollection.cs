using System.Collections.Generic;
using RentaZo.Networking.Common;

namespace RentaZo.Controls
{
    /// <summary>
    /// (In no part of the first commit; written from its callers: 120's ClientServerProjectDetailedInfo and
    /// ServerProjectDocument, 147's HeavyResourceControl, 158's CorpusManipulatorControl.) The ranked resources
    /// (TMs, TBs, corpora, Muses) of an online project, as the server sends them. Only the members that built
    /// callers use are here so far; the master/primary and change-tracking members its resource-console callers
    /// name come with them.
    /// </summary>
    public class ServerHeavyResourceInfoCollection : HeavyResourceInfoCollection
    {
        public ServerHeavyResourceInfoCollection()
        {
        }

        public ServerHeavyResourceInfoCollection(IEnumerable<HeavyResourceInfo> src)
            : base(src)
        {
        }
    }
}
