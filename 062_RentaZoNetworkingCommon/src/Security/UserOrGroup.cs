namespace RentaZo.Networking.Common.Security
{
    /// <summary>
    /// User or group
    /// </summary>
    public enum UserOrGroup
    {
        /// <summary>
        /// Non-group user account
        /// </summary>
        User,
        /// <summary>
        /// User group
        /// </summary>
        Group
    }
}
