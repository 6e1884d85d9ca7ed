namespace RentaZo.Common.WCFCommunication
{
    /// <summary>
    /// Helper class for consistent server address handling
    /// </summary>
    public static class AddressHelper
    {
        #region consts

        /// <summary>
        /// Name of rentazo product URLs
        /// </summary>
        public const string ProductName = "rentazo";

        /// <summary>
        /// Instance name to use in Url, when instanceName param is not specified
        /// </summary>
        public const string DefaultInstanceNameInUrl = "default";

        #endregion
    }
}
