/*
 * Converts the pre-translate acceptance enum and the analysis options between the project-logic
 * types and the networking types. ToModel maps each enum value by name and rejects any other
 * value. The two options converters copy the same three properties and cast HitAcceptance by its
 * underlying number, so they depend on the two acceptance enums keeping matching numeric values.
 * Each of them turns null into null.
 */
using System;
using RentaZo.Networking.Common.Model.Reports.AnalysisWithMT;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Common.Project;

namespace RentaZo.Project.ProjectOperations.AnalysisWithMT
{
    public static class AnalysisWithMTConverterExtensions
    {
        public static PreTranslateAcceptanceDto ToModel(this Common.PreTranslateAcceptance acceptance)
        {
            // Each value is matched case by case, so a value outside the four listed ones throws
            // ArgumentOutOfRangeException instead of passing through as a number.
            return acceptance switch
            {
                Common.PreTranslateAcceptance.ExactMatch => PreTranslateAcceptanceDto.ExactMatch,
                Common.PreTranslateAcceptance.GoodMatch => PreTranslateAcceptanceDto.GoodMatch,
                Common.PreTranslateAcceptance.AnyMatch => PreTranslateAcceptanceDto.AnyMatch,
                Common.PreTranslateAcceptance.ExactMatchWithContext => PreTranslateAcceptanceDto.ExactMatchWithContext,
                _ => throw new ArgumentOutOfRangeException(nameof(acceptance), acceptance, null),
            };
        }

        public static AnalysisWithMTOptions ToProjectLogic(this Networking.Common.ServerProject.AnalysisWithMTOptions opt)
        {
            // A missing options object is passed on as null rather than replaced by defaults.
            if (opt == null)
            {
                return null;
            }
            return new AnalysisWithMTOptions
            {
                HitAcceptance = (Common.PreTranslateAcceptance)opt.HitAcceptance,
                OnlyUnambiguousMatches = opt.OnlyUnambiguousMatches,
                ResourceFilter = opt.ResourceFilter
            };
        }

        public static Networking.Common.ServerProject.AnalysisWithMTOptions ToNetworkingCommon(this AnalysisWithMTOptions opt)
        {
            if (opt == null)
                return null;
            // HitAcceptance is converted by a numeric cast, not by name, so any numeric value goes
            // through without a check.
            return new Networking.Common.ServerProject.AnalysisWithMTOptions
            {
                HitAcceptance = (PreTranslateAcceptance)opt.HitAcceptance,
                OnlyUnambiguousMatches = opt.OnlyUnambiguousMatches,
                ResourceFilter = opt.ResourceFilter
            };
        }
    }
}
