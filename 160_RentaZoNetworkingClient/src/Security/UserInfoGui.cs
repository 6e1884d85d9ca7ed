using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls.Security;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Read-only wrapper exposing a user's fields as bindable properties for the user grid.
    /// </summary>
    public class UserInfoGui
    {
        private UserInfo userInfo;

        public UserInfoGui(UserInfo userInfo)
        {
            this.userInfo = userInfo;
        }

        /// <summary>
        /// A method rather than a property, so grid binding does not show the wrapped object as a
        /// column.
        /// </summary>
        public UserInfo GetUserInfo()
        {
            return userInfo;
        }

        /// <summary>
        /// The name of the user.
        /// </summary>
        public string UserName { get { return userInfo.UserName; } }

        /// <summary>
        /// The name of the user as it should be displayed in GUI.
        /// </summary>
        public string DisplayedUserName
        {
            get
            {
                // Turns a null name into an empty string so the grid never shows a null.
                if (string.IsNullOrEmpty(UserName))
                {
                    return string.Empty;
                }
                return UserName;
            }
        }

        /// <summary>
        /// Icon for status
        /// </summary>
        public Image Status
        {
            get
            {
                return userInfo.GetStatusImage();
            }
        }

        /// <summary>
        /// Icon for status
        /// </summary>
        public Image MultipleColumnStatus
        {
            get
            {
                return userInfo.GetMultipleColumnStatusImage();
            }
        }

        /// <summary>
        /// The user's name.
        /// </summary>
        public string FullName { get { return userInfo.FullName; } }

        /// <summary>
        /// The language pairs in source->target format.
        /// </summary>
        public string LanguagePairs
        {
            get
            {
                if (!string.IsNullOrEmpty(userInfo.LanguagePairs))
                {
                    // Stored form is "src#tgt;src#tgt"; for example "en#fr;de#it" becomes "en->fr,
                    // de->it".
                    return userInfo.LanguagePairs.Replace("#", "->").Replace(";", ", ");
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// The email address of this user.
        /// </summary>
        public string EmailAddress { get { return userInfo.EmailAddress; } }

        /// <summary>
        /// If true, the user is disabled.
        /// </summary>
        public bool Disabled { get { return userInfo.Disabled; } }

        /// <summary>
        /// If true, the user is deactivated.
        /// </summary>
        public bool Deactivated { get { return userInfo.Deactivated; } }

        /// <summary>
        /// The phone number of this user.
        /// </summary>
        public string PhoneNumber { get { return userInfo.PhoneNumber; } }

        /// <summary>
        /// The mobile phone number of this user.
        /// </summary>
        public string MobilePhoneNumber { get { return userInfo.MobilePhoneNumber; } }

        /// <summary>
        /// The address of this user.
        /// </summary>
        public string Address { get { return userInfo.Address; } }

        /// <summary>
        /// The tooltip to display if the mouse hovers over the icon displayed in the row representing this user.
        /// </summary>
        public string StatusTooltip
        {
            get
            {
                return userInfo.GetStatusString();
            }
        }

        /// <summary>
        /// The tooltip to display if the mouse hovers over the status icon displayed in the "ADLogin" user type of the row representing this user.
        /// </summary>
        public string MultipleColumnStatusTooltip
        {
            get
            {
                // Always null, so no tooltip is shown for the multiple-column status icon.
                return null;
            }
        }

        /// <summary>
        /// Icon for package workflow type and AD workflow type
        /// </summary>
        public Image PackageWorkflowType
        {
            get
            {
                return userInfo.GetPackageWorkflowImage();
            }
        }

        /// <summary>
        /// Tooltip for package workflow type and AD workflow type
        /// </summary>
        public string PackageWorkflowTypeTooltip
        {
            get
            {
                return userInfo.GetPackageWorkflowString();
            }
        }

        /// <summary>
        /// Icon for "User account configured in AD and RentaZo too" warning
        /// </summary>
        public Image UserAccountWarningImage
        {
            get
            {
                return userInfo.GetUserAccountWarningImage();
            }
        }

        public string UserAccountWarningTooltip
        {
            get
            {
                return userInfo.GetUserAccountWarningTooltipext();
            }
        }
    }

        /// <summary>
        /// Orders users by user type; SortOrder flips the result for a descending sort.
        /// </summary>
        public class UserInfoGuiUserTypeComparer : IComparer<UserInfoGui>
        {
            public ListSortDirection SortOrder { get; set; }

            public int Compare(UserInfoGui x, UserInfoGui y)
            {
                int order = compare(x, y);
                // Negating rather than swapping arguments keeps ties at zero in both directions.
                return SortOrder == ListSortDirection.Ascending ? order : -1 * order;
            }

            /// <summary>
            /// Comparison method for sorting of the grid by user type
            /// </summary>
            /// <param name="x">first UserInfoGui object</param>
            /// <param name="y">second UserInfoGui object</param>
            /// <returns>ordering of the two values</returns>
            private static int compare(UserInfoGui x, UserInfoGui y)
            {
                // Both arguments must be non-null; a null would throw here.
                UserInfo userX = x.GetUserInfo();
                UserInfo userY = y.GetUserInfo();

                // Sort by deactivated
                if (userX.Deactivated != userY.Deactivated)
                {
                    // Keys in priority order: deactivated, disabled, vendor type, origin type,
                    // then name. Active users come before deactivated ones.
                    return userX.Deactivated ? 1 : -1;
                }

                // Sort by disabled
                if (userX.Disabled != userY.Disabled)
                {
                    return userX.Disabled ? 1 : -1;
                }

                // Sort by vendor
                if (userX.SubVendorType != userY.SubVendorType)
                {
                    // Compares the enum values numerically, so the order follows their declared
                    // values, not their names.
                    return userX.SubVendorType > userY.SubVendorType ? 1 : -1;
                }

                // Sort by type
                if (userX.OriginType != userY.OriginType)
                {
                    return userX.OriginType > userY.OriginType ? 1 : -1;
                }

                // Sort by name
                return String.Compare(userX.UserName, userY.UserName);
            }
        }
}
