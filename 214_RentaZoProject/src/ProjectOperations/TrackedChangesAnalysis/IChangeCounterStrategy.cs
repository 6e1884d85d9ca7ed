/*
 * Counts word changes in one segment under given word count options. The
 * includeWhitespacesInCharCount flag defaults to true when the caller leaves it out.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Statistics;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    public interface IChangeCounterStrategy
    {
        WordChangeCounts Count(
            Segment segment,
            WordCountOptions options,
            bool includeWhitespacesInCharCount = true);
    }
}
