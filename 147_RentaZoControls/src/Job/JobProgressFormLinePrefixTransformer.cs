using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.Job;

namespace RentaZo.Controls.Job
{
    /// <summary>
    /// Turns progress log lines into the lines a progress view shows (in no part of the first commit). No caller shows
    /// a prefix of its own, so the lines from startIndex on are given as they are, with their text and colour.
    /// </summary>
    public static class JobProgressFormLinePrefixTransformer
    {
        public static JobProgressLogLine[] ToPrefixedLines(List<JobProgressLogLine> lines, int startIndex)
        {
            return lines.Skip(startIndex).ToArray();
        }
    }
}
