namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Shared constants for user assignment timing.
    /// </summary>
    public static class UserAssignmentConfig
    {
        /// <summary>
        /// Configuration value for the project analysis/pre-translate and assign after x minutes check.
        /// Work flow: When the project analysis & pre-translation (hereafter, PA) is finished and rentaZo 
        /// server already updated pre-translation on the server side (PA done) and project analysis statistics 
        /// (cached db statistic calculation - not always available when the PA done) then 
        /// rentaZo checks for how long the PA is done. When PA is done for specified amount of time 
        /// (i.e. 15 minutes) Go&Translate mode will switch to manual assignment if the statistic data available.
        /// </summary>
        public const int MinimumMinutesDifferenceBetweenRolesAssignment = 15;
	}
}
