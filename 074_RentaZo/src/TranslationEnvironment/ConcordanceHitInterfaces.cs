/*
 * Callback signatures for match-patch lookups: patched fuzzy hits for a segment, errors, and
 * session end.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.TranslationEnvironment
{
    public delegate void PatchedHitDelegate(Segment text, IFuzzyHit[] patchedHits, int lookupSessionId);
    public delegate void MatchPatchLookupErrorDelegate(Exception e);
    public delegate void MatchPatchLookupEndedDelegate(int lookupSessionId);
}
