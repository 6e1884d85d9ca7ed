/*
 * Picks one role code from the roles a user holds on a document. A single role wins outright;
 * otherwise Reviewer2 (3000) is dropped unless review 2 has started, then Reviewer1 (2000) is
 * dropped unless review 1 has started, and the highest remaining code is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.LTTimeLogging
{
    internal static class TimeLoggingRoleCalculator
    {
        public static ushort CalculateFromWorkflow(Boolean isTranslator, Boolean isReviewer1, Boolean isReviewer2, Boolean review1Started, Boolean review2Started)
        {
            var possibleRoles = new List<ushort>();
            if (isTranslator) possibleRoles.Add(1000);
            if (isReviewer1) possibleRoles.Add(2000);
            if (isReviewer2) possibleRoles.Add(3000);

            if (possibleRoles.Count == 0) throw new ArgumentException("TR, R1 or R2 - at least one has to be true");
            if (possibleRoles.Count() == 1) return possibleRoles.Single();

            if (!review2Started) possibleRoles.Remove(3000);
            // Because of this early return, Reviewer1 and Reviewer2 with neither review started
            // yield 2000, even though review 1 has not started.
            if (possibleRoles.Count() == 1) return possibleRoles.Single();

            if (!review1Started) possibleRoles.Remove(2000);
            return possibleRoles.Max();
        }
    }
}
