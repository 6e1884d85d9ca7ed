/*
 * Extension helpers that turn byte counts into whole percentages and into gibibytes with two
 * decimals, both rounding midpoints away from zero.
 */
using System;

namespace RentaZo.Networking.Client.StorageSpaceStatistics
{
    internal static class NumberConversionExtensions
    {
        public static double CalculatePercentage(this long size, long principal)
        {
            // 250 of 1000 gives 25; a principal of zero gives NaN or Infinity.
            return Math.Round(size / (double)principal * 100, 0, MidpointRounding.AwayFromZero);
        }

        public static double ConvertToGbs(this long size)
        {
            // 1024³ still fits in an int, so 1610612736 bytes gives 1.5.
            return Math.Round(size / (double)(1024 * 1024 * 1024), 2, MidpointRounding.AwayFromZero);
        }
    }
}
