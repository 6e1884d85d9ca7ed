using System;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Callback for TMHits generated
    /// </summary>
    public delegate void TMHitDelegate(Segment text, TMHitClient[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId);

    /// <summary>
    /// Callback for when the lookup ends.
    /// </summary>
    public delegate void TMLookupEndedDelegate(int lookupSessionId);

    /// <summary>
    /// Callback for when an error is generated during the lookup process.
    /// </summary>
    public delegate void TMLookupErrorDelegate(Exception e);
}
