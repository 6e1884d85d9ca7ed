using System;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.DataProvider
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, the calendar's TaskScheduler,
    /// UserCapacity and UserAvailabilityDataContext.) How much of the default unit a user does in an
    /// hour in each assignment role, from the daily throughputs of the Language Terminal settings.
    /// </summary>
    public class UserThroughput
    {
        private readonly double translatorPerHour;
        private readonly double reviewer1PerHour;
        private readonly double reviewer2PerHour;

        public UserThroughput(UC3DefaultUnit defaultUnit, int dailyTranslator, int dailyReviewer1, int dailyReviewer2, double workingHoursPerDay)
        {
            if (workingHoursPerDay <= 0)
                throw new ArgumentOutOfRangeException(nameof(workingHoursPerDay));

            DefaultUnit = defaultUnit;
            translatorPerHour = dailyTranslator / workingHoursPerDay;
            reviewer1PerHour = dailyReviewer1 / workingHoursPerDay;
            reviewer2PerHour = dailyReviewer2 / workingHoursPerDay;
        }

        /// <summary>
        /// The unit the throughputs are counted in.
        /// </summary>
        public UC3DefaultUnit DefaultUnit { get; private set; }

        /// <summary>
        /// The amount done in an hour in the given assignment role (DocumentAssignmentRoles).
        /// </summary>
        public double GetHourlyAmountOfRole(ushort role)
        {
            switch (role)
            {
                case DocumentAssignmentRoles.Translator:
                    return translatorPerHour;
                case DocumentAssignmentRoles.Reviewer1:
                    return reviewer1PerHour;
                case DocumentAssignmentRoles.Reviewer2:
                    return reviewer2PerHour;
                default:
                    throw new ArgumentOutOfRangeException(nameof(role));
            }
        }
    }
}
