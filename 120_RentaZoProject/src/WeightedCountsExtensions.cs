using System.Collections.Generic;
using RentaZo.CoreStructures;
using System.Linq;

namespace RentaZo.Project
{
    /// <summary>
    /// Some extensions on <see cref="WeightedCounts"/> object,
    /// to aggregate data from multiple translation unit / documents.
    /// </summary>
    static class WeightedCountsExtensions
    {
        /// <summary>
        /// Computes total weighted counts from the given local items.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static WeightedCountsAccumulator SumWeightedCounts(this IEnumerable<LocalTranslationItemViewModelBase> items)
        {
            // An empty sequence yields a fresh accumulator, so callers always get a non-null
            // total.
            WeightedCountsAccumulator accumulator = new WeightedCountsAccumulator();
            // Items are folded in enumeration order with the accumulator's + operator; the
            // sequence is enumerated exactly once.
            foreach (var item in items)
                accumulator += item.GetWeightedCounts();

            return accumulator;
        }

        /// <summary>
        /// Computes total weighted counts from the given server items.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static WeightedCountsAccumulator SumWeightedCounts(this IEnumerable<ServerTranslationItemViewModelBase> items)
        {
            // Same fold as the local overload; an empty sequence returns the zero accumulator.
            WeightedCountsAccumulator accumulator = new WeightedCountsAccumulator();
            foreach (var item in items)
                accumulator += item.GetWeightedCounts();

            return accumulator;
        }

        /// <summary>
        /// Computes total weighted counts from the given project admin infos, used on Packages.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static WeightedCountsAccumulator SumWeightedCounts(this IEnumerable<ProjectAdminInfoBlock> items)
        {
            // Package totals are built from the already computed WeightedCounts of each admin info
            // block rather than from item view models.
            WeightedCountsAccumulator accumulator = new WeightedCountsAccumulator();
            foreach (var item in items)
                accumulator += item.WeightedCounts;

            return accumulator;
        }
    }
}
