using System;
using RentaZo.Project.ProjectOperations.Assignment;
using Xunit;

namespace RentaZo.Tests
{
    // The deadline that auto-assignment gives an assignment in working hours from its start (business hours 9 to 17 on
    // weekdays).
    public class AutoAssignDeadlineTests
    {
        [Fact]
        public void Working_hours_skip_the_weekend_and_a_full_day_ends_at_its_close()
        {
            // Saturday 10:00, two hours: Monday 11:00.
            Assert.Equal(new DateTime(2026, 12, 21, 11, 0, 0), AutoAssignDeadline.CreateWorkingHoursFromNow(2).Evaluate(new DateTime(2026, 12, 19, 10, 0, 0)));
            // Monday 10:00, fifteen hours: seven that day and eight on Tuesday, so Tuesday 17:00.
            Assert.Equal(new DateTime(2026, 12, 22, 17, 0, 0), AutoAssignDeadline.CreateWorkingHoursFromNow(15).Evaluate(new DateTime(2026, 12, 21, 10, 0, 0)));
        }
    }
}
