using System;
using System.Linq;
using RentaZo.Common;
using RentaZo.Security;

namespace RentaZo.Networking.Common.Security
{
    /// <summary>
    /// IAccountInfo is used to list group and user info
    /// </summary>
    public interface IAccountInfo
    {
        /// <summary>
        /// Security identifier
        /// </summary>
        Sid Sid { get; }

        /// <summary>
        /// Type of the account (eg. windows or rentazo account)
        /// </summary>
        OriginType OriginType { get; }

        /// <summary>
        /// The name of the server where the user was fetched from
        /// </summary>
        string OriginDescription { get; }

        /// <summary>
        /// If this is true, the user cannot log in.
        /// The account can be made active again by setting this member to false.
        /// </summary>
        bool Disabled { get; }

        /// <summary>
        /// If this is true, the user has been deactivated earlier.
        /// The user CAN be reactivated on the GUIs.
        /// </summary>
        bool Deactivated { get; }

        /// <summary>
        /// User or group
        /// </summary>
        UserOrGroup UserOrGroup { get; }
    }
}
