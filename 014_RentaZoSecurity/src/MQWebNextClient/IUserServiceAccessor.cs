namespace RentaZo.Security.MQWebNextClient
{
    /// <summary>
    /// This interface enables the user services to be accessed without direct dependency
    /// </summary>
    public interface IUserServiceAccessor
    {
        /// <summary>
        /// Lets callers reach the user service without depending on it directly.
        /// </summary>
        IUserService GetUserService();
    }
}
