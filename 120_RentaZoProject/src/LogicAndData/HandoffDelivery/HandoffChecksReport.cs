using System;

namespace RentaZo.Project.LogicAndData.HandoffDelivery
{
    /// <summary>
    /// The report is serializable, so it can be stored by StoreNewHandoffCheckReport.
    /// </summary>
    [Serializable]
    public class HandoffChecksReport
    {
        /// <summary>
        /// Local time of when the report object was created.
        /// </summary>
        private DateTime date;
        public DateTime Date
        {
            get { return date; }
            private set { date = value; }
        }

        /// <summary>
        /// A null value means the role had no work when the check ran.
        /// </summary>
        public HandoffChecksStateForRole Translator;
        public HandoffChecksStateForRole Reviewer1;
        public HandoffChecksStateForRole Reviewer2;

        public HandoffChecksReport()
        {
            this.Date = DateTime.Now;
        }

        /// <summary>
        /// Whether or not the given role is in a state when the handoff is potentically consistent/consequient
        /// </summary>
        /// <param name="role">one of the role codes defined in HandoffInfo</param>
        /// <returns>true if the role currently has conflicts</returns>
        public bool HasConflicts(ushort role)
        {
            // True if the given role, or for AllRoles any role, has at least one overlap. A role
            // with no report counts as free of conflicts. Other codes throw.
            switch (role)
            {
                case HandoffRoles.Translator:
                    return Translator != null && Translator.Conflicts.Count > 0;
                case HandoffRoles.Reviewer1:
                    return Reviewer1 != null && Reviewer1.Conflicts.Count > 0;
                case HandoffRoles.Reviewer2:
                    return Reviewer2 != null && Reviewer2.Conflicts.Count > 0;
                case HandoffRoles.AllRoles:
                    return (Translator != null && Translator.Conflicts.Count > 0) ||
                        (Reviewer1 != null && Reviewer1.Conflicts.Count > 0) ||
                        (Reviewer2 != null && Reviewer2.Conflicts.Count > 0);
                default:
                    throw new ArgumentException("role");
            }
        }
    }
}
