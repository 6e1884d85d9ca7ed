using System;

namespace RentaZo.Security
{
    /// <summary>
    /// Values are implicit, and None is 0, the default for an unset field.
    /// </summary>
    [Serializable]
    public enum SubVendorType
    {
        /// <summary>
        /// No SubVendor
        /// </summary>
        None,

        /// <summary>
        /// Manager SubVendor, only know usernames of its SubUsers
        /// </summary>
        Manager,

        /// <summary>
        /// User SubVendor, only visible to its Main Vendor User and SubVendor Manager
        /// </summary>
        User
    }
}
