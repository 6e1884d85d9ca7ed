namespace RentaZo.Common.ResFx.Heavy
{
    /// <summary>
    /// Holds the process-wide disposal conditions. Both stay null until something in a derived type
    /// assigns them during initialization.
    /// </summary>
    public abstract class ResourceDisposalConditions
    {
        #region Static fields

        #region Protected static fields
        // Values must be assigned at application initialization.
        // Do not access these fields directly, use the following properties instead.

        protected static IResourceDisposalCondition conditionForSessions;
        protected static IResourceDisposalCondition conditionForHeavyResources;
        #endregion
        #endregion

        #region Static properties
        public static IResourceDisposalCondition ConditionForSessions
        {
            get { return conditionForSessions; }
        }

        public static IResourceDisposalCondition ConditionForHeavyResources
        {
            get { return conditionForHeavyResources; }
        }
        #endregion
    }
}
