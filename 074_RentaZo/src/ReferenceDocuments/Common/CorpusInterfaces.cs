/*
 * Callback signatures for corpus lookups: hits for a segment, lookup errors, and the end of a
 * numbered session.
 */
using RentaZo.CoreStructures;
using System;

namespace RentaZo.ReferenceDocuments.Common
{
    public delegate void CorpusHitDelegate(Segment text, CorpusHit[] corphits, LSCHit[] lschits, int lookupSessionId);

    public delegate void CorpusLookupEndedDelegate(int lookupSessionId);
    public delegate void CorpusLookupErrorDelegate(Exception e);
}
