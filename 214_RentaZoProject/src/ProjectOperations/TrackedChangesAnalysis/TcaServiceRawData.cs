/*
 * Two IChangeCounterStrategy implementations, each forwarding the segment, options and whitespace
 * flag unchanged to a different static counter, WordChangeCounter or WordChangeCounter2.
 */
using System;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Statistics;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    public class OriginalTcaCounterStrategy : IChangeCounterStrategy
    {
        /// <summary>
        /// When this is called through the interface, the interface's default for the whitespace
        /// flag applies rather than this one.
        /// </summary>
        public WordChangeCounts Count(Segment segment, WordCountOptions options,
            bool includeWhitespacesInCharCount = true)
            => WordChangeCounter.Count(segment, options, includeWhitespacesInCharCount);
    }

    public class ReviewerChangeCounterStrategy : IChangeCounterStrategy
    {
        public WordChangeCounts Count(Segment segment, WordCountOptions options,
            bool includeWhitespacesInCharCount = true)
            => WordChangeCounter2.Count(segment, options, includeWhitespacesInCharCount);
    }
}
