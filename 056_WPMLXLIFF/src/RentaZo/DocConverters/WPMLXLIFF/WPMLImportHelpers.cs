/*
 * Scales a progress ratio into a percent band and clamps it there.
 */
using System;

namespace RentaZo.DocConverters.WPMLXLIFF {
    public static class WPMLImportHelpers {
        public static int ProgressToPercent(long currentProgress, long maxProgress, int minPercent, int maxPercent) {
            double percentageFloat = ((double)currentProgress / (double)maxProgress) * 100;
            // Example: 120 of 250 in the band 70 to 95 is 48 percent, so the result is 70 +
            // (int)(48 x 0.25) = 82.
            int index = minPercent + (int)(percentageFloat * ((maxPercent - minPercent) / 100d));
            return Math.Min(100, Math.Min(maxPercent, Math.Max(0, Math.Max(minPercent, index))));
        }
    }
}
