namespace RentaZo.Security.Common
{
    /// <summary>
	/// To avoid introducing new dependency between Security.Server and MultiUser.
    /// </summary>
    public interface IMethodAuthHelperDAL
    {
        /// <summary>
        /// True if the TS database is running in multi-user mode, and 
        /// therefore we will have missing data of our users.
        /// </summary>
        bool IsMultiUserDeploymentMode { get; }
    }
}
