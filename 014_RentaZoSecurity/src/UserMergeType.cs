using System;

namespace RentaZo.Security
{
    /// <summary>
    /// Describes whether the user is a rentaZo User and/or a rentaZo.com
    /// </summary>
    [Flags]
    [Serializable]
    public enum UserMergeType
    {
        /// <summary>
        /// Neither rentaZo User nor rentaZo.com
        /// </summary>
        None = 0x01,

        /// <summary>
        /// Only rentaZo User
        /// </summary>
        RentaZoOnly = 0x02,

        /// <summary>
        /// Only rentaZo.com
        /// </summary>
        LTOnly = 0x04,

        /// <summary>
        /// Both
        /// </summary>
        Merged = 0x08
    }
}
