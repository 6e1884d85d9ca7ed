/*
 * Holds one role's progress as completed and total counts plus a percent, fixed at construction
 * because the setters are private.
 */
namespace RentaZo.Project
{
    internal class RoleProgressInfo
    {
        /// <summary>
        /// Percent is stored as given, not computed from the counts; the parameterless constructor
        /// leaves all three at zero.
        /// </summary>
        public RoleProgressInfo(int completed, int all, int percent)
        {
            this.Completed = completed;
            this.All = all;
            this.Percent = percent;
        }

        public RoleProgressInfo() { }

        /// <summary>
        /// Completed progress
        /// </summary>
        public int Completed { get; private set; }

        /// <summary>
        /// All progress
        /// </summary>
        public int All { get; private set; }

        /// <summary>
        /// Percent
        /// </summary>
        public int Percent { get; private set; }
    }
}
