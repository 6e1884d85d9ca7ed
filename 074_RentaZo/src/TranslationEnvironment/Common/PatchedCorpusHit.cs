using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// A corpus hit whose target was patched.
    /// </summary>
    public class PatchedCorpusHit : PatchedHit
    {
        public PatchedCorpusHit(CorpusHit originalCorpusHit, Segment patched, int patchedMatchRate, Dictionary<int, List<PatchedHit.Option>> options)
            : base(originalCorpusHit, patched, patchedMatchRate, options)
        {
        }

        public CorpusHit OriginalCorpusHit
        {
            get { return (CorpusHit)originalTMCorpusHit; }
        }
    }
}
