/*
 * Serializable wrapper for a UserFilterOptions_UserTypes value that defaults to AllNonDeleted in
 * both the field initializer and the constructor's optional parameter.
 */
using System;

namespace RentaZo.Networking.Common.Security
{
    [Serializable]
    public class UserFilterOptions
    {
        [System.Runtime.Serialization.OptionalField]
        public readonly UserFilterOptions_UserTypes UserTypes = UserFilterOptions_UserTypes.AllNonDeleted;

        public UserFilterOptions(UserFilterOptions_UserTypes userTypes = UserFilterOptions_UserTypes.AllNonDeleted)
        {
            UserTypes = userTypes;
        }
    }
}
