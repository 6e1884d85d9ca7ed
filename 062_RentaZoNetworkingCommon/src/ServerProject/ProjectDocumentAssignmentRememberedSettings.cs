/*
 * Plain settings object that holds a chosen calculation method and, for each method, one integer
 * each for the translator and two reviewer roles.
 */
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    public class ProjectDocumentAssignmentRememberedSettings
    {
        public const string Key = "RentaZo.Project.AutoAssign.DeadlineRememberedSettings";

        public enum CalculationMethods
        {
            WorkingHours,
            Weekdays,
            Weeks,
            Capacity
        }
        /// <summary>
        /// Defaults to working hours; each group of fields below matches one enum member by name.
        /// </summary>
        public CalculationMethods CalculationMethod = CalculationMethods.WorkingHours;

        public int WorkingHoursTranslator;
        public int WorkingHoursReviewer1;
        public int WorkingHoursReviewer2;

        public int WeekdaysTranslator;
        public int WeekdaysReviewer1;
        public int WeekdaysReviewer2;

        public int WeeksTranslator;
        public int WeeksReviewer1;
        public int WeeksReviewer2;

        public int CapacityTranslator;
        public int CapacityReviewer1;
        public int CapacityReviewer2;
        /// <summary>
        /// This is the only field in the Capacity group that is not tied to a role.
        /// </summary>
        public bool CapacityUseWeightedWordCounts;

    }
}
