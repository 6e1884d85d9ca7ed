/*
 * Holds the three analysis settings that the converter extensions copy between layers; they are
 * set only at initialization.
 */
using RentaZo.Common.Project;

namespace RentaZo.Project.ProjectOperations.AnalysisWithMT
{
    public class AnalysisWithMTOptions
    {
        public Common.PreTranslateAcceptance HitAcceptance { get; init; }
        public bool OnlyUnambiguousMatches { get; init; }
        public PreTransFilter ResourceFilter { get; init; }
    }
}
