/*
 * Builds a RentaZo TMHit from an NGTM lookup hit. It combines the converted entry and the hit's
 * score, freckles and unambiguity result with the caller's TM guid, name, lookup direction and
 * fragment ranges.
 */
using System;
using System.Collections.Generic;
using static NGTM.Model.Commands.LookupResult.Result;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;

namespace NGTM.Model.Extensions
{
    public static class HitExtensions
    {
        public static TMHit ToMemoQTMHit(this Hit hit, Guid guid, bool reverseLookup, string tmName, List<RangeInfo> ranges)
        {
            var entry = hit.ToRentaZoEntry();
            // The converted entry's Key is overwritten with the hit's RootID, so whatever key
            // ToRentaZoEntry set is not kept.
            entry.Key = Convert.ToInt32(hit.RootID);

            UnambiguityCheckResult unambiguityCheckResult;
            // Each of the three unambiguity outcomes maps to the same-named RentaZo value;
            // anything else throws InvalidEnumArgumentException.
            switch (hit.Unambiguity)
            {
                case Hit.UnambiguityCheckResult.Passed:
                    unambiguityCheckResult = UnambiguityCheckResult.Passed;
                    break;
                case Hit.UnambiguityCheckResult.Skipped:
                    unambiguityCheckResult = UnambiguityCheckResult.Skipped;
                    break;
                case Hit.UnambiguityCheckResult.NotPassed:
                    unambiguityCheckResult = UnambiguityCheckResult.NotPassed;
                    break;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }

            // The score is cast to int. The caller's ranges are attached only for fragment hits;
            // other hits get null ranges.
            var tmHit = new TMHit(
                guid,
                reverseLookup,
                tmName,
                entry,
                (int)hit.Score,
                false,
                hit.Freckles.ToRentaZoFreckles(),
                unambiguityCheckResult,
                hit.FragmentHit ? ranges : null,
                false);

            return tmHit;
        }
    }
}
