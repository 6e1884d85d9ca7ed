using System;

namespace RentaZo.Networking.Common.MiroNex.Admin.Users
{
    // Used with UserInfo's FlagsFull
    public static class UserFlags
    {
        /// <summary>
        /// Bit values combined with bitwise OR. For example, 1 | 16 = 17 means the user can edit
        /// their information and must change their password.
        /// </summary>
        public const Int16 UserCanEditInformationFlag = 1;   // user can change his own name and e-mail address (FlagsFull)
        public const Int16 UserCanEditLanguagePropertiesFlag = 2;   // user can change his own workflow and UI languages (FlagsFull)
        public const Int16 OnlineWorkflowDisabledFlag = 4;   // online workflow is disabled for the user
        public const Int16 PackageWorkflowEnabledFlag = 8;   // package workflow is enabled
        public const Int16 PasswordPendingFlag = 16;  // user has to change his password at next login (FlagsFull)
        /// <summary>
        /// 32 is the highest bit defined here; the values are Int16, so at most 16 bits are
        /// available.
        /// </summary>
        public const Int16 UserIsServer2ServerConnectionChildUserFlag = 32;
    }
}
