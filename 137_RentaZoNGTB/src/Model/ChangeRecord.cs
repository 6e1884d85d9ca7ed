using System;

namespace RentaZo.NGTB.Model;

// One change-history row.
public sealed record ChangeRecord(long Sequence, EntryId EntryId, DateTime ModifTimeUtc,
    string Modifier, ChangeAction Action, ChangeTarget? Target);
