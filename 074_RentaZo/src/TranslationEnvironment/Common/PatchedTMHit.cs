using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// A TM hit whose target was patched.
    /// </summary>
    public class PatchedTMHit : PatchedHit
    {
        public PatchedTMHit(TMHit originalTMHit, Segment patched, int patchedMatchRate, Dictionary<int, List<PatchedHit.Option>> options)
            : base(originalTMHit, patched, patchedMatchRate, options)
        {
        }

        public TMHit OriginalTMHit
        {
            get { return (TMHit)originalTMCorpusHit; }
        }
    }
}
