/*
 * Lookup callbacks: hits and lookup end carry the lookup session ID, while errors carry only the
 * exception.
 */
using System;

namespace RentaZo.Termbase.Common;

public delegate void TBHitDelegate(TBHitWithTopics[] tbhits, int lookupSessionId);
public delegate void TBLookupEndedDelegate(int lookupSessionId);
public delegate void TBLookupErrorDelegate(Exception e);
