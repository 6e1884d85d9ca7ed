using System;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Byte-backed and serializable, so the declaration order fixes the stored values: Unambiguous
    /// is 0, Ambiguous 1, Undefined 2.
    /// </summary>
    [Serializable] public enum UnambiguityCheckResult : byte { Unambiguous, Ambiguous, Undefined,
        // The names the NGTM engine gives to the same results.
        Passed = Unambiguous, NotPassed = Ambiguous, Skipped = Undefined,
        // 022's SegmentCompareControl: the dummy TM hit it builds for an assembled (united) hit.
        SegmentInTMHit = 3,
        // 120's concordance window: the hit it builds for a concordance entry to show its details.
        OK = Unambiguous };
}
