/*
 * Declares a lookup that returns a TMRankInfo for a given TM Guid.
 */
namespace RentaZo.TranslationEnvironment.FuzzyHitComparer
{
    using System;

    public interface ITMRankInfoProvider
    {
        TMRankInfo GetTMRankInfo(Guid tmGuid);
    }
}
