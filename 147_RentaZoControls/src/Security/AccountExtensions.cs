/*
 * Extension methods that turn an account object into localized display strings and images for the
 * account UI. They branch first on the runtime type (UserInfo, GroupInfo or UserAndGroupBaseInfo),
 * then on origin, sub-vendor kind and the Deactivated, Disabled and Locked flags. Strings come
 * from RentaZoResourceManager keys and images from ImageProviderProxy.
 * GetMultipleColumnStatusImage builds on GetStatusImage: it sets the image to the screen DPI
 * cached in currentScreenResolution and pads it with blank space. Deactivated is always tested
 * before Disabled, so an account that is both shows the "deleted" variant.
 */
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace RentaZo.Controls.Security
{
    /// <summary>
    /// contains some Account UI logic
    /// </summary>
    public static class AccountExtensions
    {
        /// <summary>
        /// Status string contain information only.
        /// It isn't displayed by some components.
        /// Then you can't use this method.
        /// </summary>
        public static string GetStatusString(this IAccountInfo au)
        {
            // Accounts of Client origin, whether user or group, get only the desktop-origin text
            // and no flags. Other users show type and status, and any other account is treated as
            // a group and shows type, active and disabled.
            if (au is UserInfo)
            {
                var user = au as UserInfo;
                if (au.OriginType == OriginType.Client)
                {
                    // A short form for client-origin users, returned before the caption string is
                    // built.
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountOrigin.Desktop");
                }
                else
                {
                    // Yields "Type: X; Status: Y;". The status text is looked up with the enum
                    // member's name as the resource key, so each UserStatus member needs a
                    // matching resource entry.
                    return
                        string.Format("{0}: {1}; {2}: {3};",
                        /*0*/RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountTypeCaption"), au.GetAccountOriginDisplayString(),
                        /*1*/RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountStatusCaption"), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString(user.Status.ToString())
                    );
                }
            }
            else// is group
            {
                if (au.OriginType == OriginType.Client)
                {
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountOrigin.Desktop");
                }

                // Active is the negation of Deactivated, so a deactivated group reads "Active:
                // false" whatever its Disabled flag is.
                return
                    string.Format("{0}: {1}; {2}: {3}; {4}: {5}",
                    /*0*/RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountTypeCaption"), au.GetAccountOriginDisplayString(),
                    /*1*/RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountActiveCaption"), RentaZo.Common.RentaZoResourceManager.Instance.CachedData.GetTrueFalse(!au.Deactivated),
                    /*2*/RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountDisabledCaption"), RentaZo.Common.RentaZoResourceManager.Instance.CachedData.GetTrueFalse(au.Disabled)
                );
            }
        }

        #region Account Status Image
        /// <summary>
        /// returns proper image from origin types
        /// </summary>
        public static Image GetStatusImage(this IAccountInfo au)
        {
            // Sub-vendor groups and special users get their own icon sets and return early. Every
            // other account, including a group that is not a sub-vendor, falls through to the
            // origin switch below.
            if (au is GroupInfo)
            {
                var groupItem = au as GroupInfo;
                if (groupItem.IsSubVendor) //subVendor image
                {
                    // The casts to UserGroupBaseInfo read the flags through that base type rather
                    // than through the IAccountInfo members used elsewhere.
                    if (((UserGroupBaseInfo)groupItem).Deactivated)
                    {
                        return ImageProviderProxy.GetImage(ImageName.AccountSubVendorGroupDeleted);
                    }
                    else if (((UserGroupBaseInfo)groupItem).Disabled)
                    {
                        return ImageProviderProxy.GetImage(ImageName.AccountSubVendorGroupDisabled);
                    }
                    else
                    {
                        return ImageProviderProxy.GetImage(ImageName.AccountSubVendorGroupEnabled);
                    }
                }
            }
            else if (au is UserInfo)
            {
                var userItem = au as UserInfo;
                if (userItem.SubVendorType == SubVendorType.Client) //subVendor image
                {
                    // The nested conditional picks Deleted if Deactivated, else Disabled if
                    // Disabled, else Enabled. For example, Deactivated=false and Disabled=true
                    // gives AccountSubVendorClientDisabled.
                    ImageName img = (userItem.Deactivated ? ImageName.AccountSubVendorClientDeleted : userItem.Disabled ? ImageName.AccountSubVendorClientDisabled : ImageName.AccountSubVendorClientEnabled);
                    return ImageProviderProxy.GetImage(img);
                }
                else if (userItem.SubVendorType == SubVendorType.Resource) //subVendor image
                {
                    ImageName img = (userItem.Deactivated ? ImageName.AccountSubVendorResourceDeleted : userItem.Disabled ? ImageName.AccountSubVendorResourceDisabled : ImageName.AccountSubVendorResourceEnabled);
                    return ImageProviderProxy.GetImage(img);
                }
                else if (userItem.IsServer2ServerConnectionUser)
                {
                    // Server-to-server connection users have only enabled and disabled icons, so
                    // Deactivated is not consulted on this branch.
                    return ImageProviderProxy.GetImage(userItem.Disabled ? ImageName.AccountClientServer2ServerConnectionUserDisabled : ImageName.AccountClientServer2ServerConnectionUserEnabled);
                }
            }

            // OriginType.Client shares the local account images, as in GetAccountOriginDisplayString.
            switch (au.OriginType)
            {
                case OriginType.Local:
                case OriginType.Client:
                    return ImageProviderProxy.GetImage(au.Deactivated ? ImageName.AccountClientDeleted : au.Disabled ? ImageName.AccountClientDisabled : ImageName.AccountClientEnabled);
                case OriginType.WindowsUser:
                    return ImageProviderProxy.GetImage(au.Deactivated ? ImageName.AccountWinUserDeleted : au.Disabled ? ImageName.AccountWinUserDisabled : ImageName.AccountWinUserEnabled);
                case OriginType.WindowsGroup:
                    return ImageProviderProxy.GetImage(au.Deactivated ? ImageName.AccountWinGroupDeleted : au.Disabled ? ImageName.AccountWinGroupDisabled : ImageName.AccountWinGroupEnabled);
                case OriginType.OpenIDConnect:
                    return ImageProviderProxy.GetImage(au.Deactivated ? ImageName.AccountOpenIdDeleted : au.Disabled ? ImageName.AccountOpenIdDisabled : ImageName.AccountOpenIdEnabled);
                // Any OriginType not listed here throws, so a new origin value needs an image case
                // added here.
                default:
                    throw new ArgumentException("unexpected OriginType case");
            }
        }

        /// <summary>
        /// Groups get the plain status image, users get it widened, and any other account type
        /// returns null, so callers must handle a null image.
        /// </summary>
        public static Image GetMultipleColumnStatusImage(this IAccountInfo au)
        {
            if (au is GroupInfo)
            {
                return GetStatusImage(au);
            }
            if (!(au is UserInfo))
            {
                return null;
            }

            var user = au as UserInfo;

            var statusImage = GetStatusImage(user);
            // Sets the resolution on the image ImageProviderProxy returned, then uses that same
            // object as the left half.
            statusImage = statusImage.AdjustImageResolutionToScreensResolution();

            // The blank 32bpp ARGB bitmap only adds a right-hand column of the same size. The
            // using block disposes it once CombineImagesHorizontally has drawn it into the new
            // bitmap. For a 16x16 icon the result is 16 + 16 + 8 = 40 pixels wide and 16 high.
            using (var image = new Bitmap(statusImage.Width, statusImage.Height, PixelFormat.Format32bppArgb))
            {
                var combinedImage = CombineImagesHorizontally(statusImage, image);
                return combinedImage;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the image is not a Bitmap. SetResolution changes
        /// the resolution on the passed object itself and returns that same object. DrawImage at a
        /// point sizes the drawing by this resolution, so matching the screen DPI keeps the drawn
        /// size tied to the pixel size.
        /// </summary>
        private static Image AdjustImageResolutionToScreensResolution(this Image image)
        {
            var bitmap = (Bitmap)image;
            bitmap.SetResolution(currentScreenResolution, currentScreenResolution);
            return bitmap;
        }

   

        /// <summary>
        /// The canvas height comes from the left image alone, so a taller right image would be cut
        /// off at the bottom. The gap of separatorPixels between the two images is left undrawn.
        /// </summary>
        private static Bitmap CombineImagesHorizontally(Image imageLeft, Image imageRight, int separatorPixels = 8)
        {
            var combinedImage = new Bitmap(imageLeft.Width + imageRight.Width + separatorPixels, imageLeft.Height);

            using (var g = Graphics.FromImage(combinedImage))
            {
                g.DrawImage(imageLeft, 0, 0);
                // The right image starts right after the gap, at 24 for a 16 px left image.
                g.DrawImage(imageRight, imageLeft.Width + separatorPixels, 0);
            }

            return combinedImage;
        }

        #endregion

        /// <summary>
        /// Windows user and group share one label, and Local and Client share the local label. Only
        /// OpenID Connect puts the description into its format string as {0}, and a null
        /// description shows as "---". Any other origin throws ArgumentException.
        /// </summary>
        public static string GetAccountOriginDisplayString(OriginType originType, string originDescription)
        {
            if (originDescription == null) originDescription = "---";
            switch (originType)
            {
                case OriginType.WindowsGroup:
                case OriginType.WindowsUser:
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountType.Win");
                case OriginType.Local:
                case OriginType.Client:
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountType.Local");
                case OriginType.OpenIDConnect:
                    return string.Format(RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("AccountOrigin.Oidc")
                        , originDescription);
                default:
                    throw new ArgumentException("unexpected case");
            }
        }

        /// <summary>
        /// Passes the account's own origin and description to the overload above.
        /// </summary>
        public static string GetAccountOriginDisplayString(this IAccountInfo au)
        {
            return GetAccountOriginDisplayString(au.OriginType, au.OriginDescription);
        }



        #region Workflow Type image and string

        /// <summary>
        /// UserInfo always maps its workflow type to text. A UserAndGroupBaseInfo yields text only
        /// when it is a user with a value set, and an empty string otherwise. Any other account
        /// type throws. UserInfo is checked first, so it never reaches the second branch.
        /// </summary>
        public static string GetPackageWorkflowString(this IAccountInfo au)
        {
            if (au is UserInfo)
            {
                var u = au as UserInfo;
                switch (u.PackageWorkflowType)
                {
                    case UserPackageWorkflowType.Online:
                        return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PackageWorkflowType.Online");
                    case UserPackageWorkflowType.Both:
                        return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PackageWorkflowType.Both");
                    case UserPackageWorkflowType.PackagesOnly:
                        return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PackageWorkflowType.PackagesOnly");
                    default:
                        throw new ArgumentException("unexpected case");
                }
            }
            else if (au is UserAndGroupBaseInfo)
            {
                var ug = au as UserAndGroupBaseInfo;
                if (ug.UserOrGroup == UserOrGroup.User)
                {
                    if (ug.PackageWorkflowType.HasValue)
                    {
                        // Inside the HasValue check, so the switch never sees null.
                        switch (ug.PackageWorkflowType)
                        {
                            case UserPackageWorkflowType.Online:
                                return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PackageWorkflowType.Online");
                            case UserPackageWorkflowType.Both:
                                return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PackageWorkflowType.Both");
                            case UserPackageWorkflowType.PackagesOnly:
                                return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("PackageWorkflowType.PackagesOnly");
                            default:
                                throw new ArgumentException("unexpected case");
                        }
                    }
                }
                return string.Empty;
            }
            else
            {
                throw new ArgumentException("unexpected case");
            }
        }

        /// <summary>
        /// Mirrors GetPackageWorkflowString for images: where that method returns an empty string,
        /// this one returns the Docs_AS_Empty placeholder image, so a column always gets an image.
        /// </summary>
        public static Image GetPackageWorkflowImage(this IAccountInfo au)
        {
            if (au is UserInfo)
            {
                var u = au as UserInfo;
                return GetWorkFlowImage(u.PackageWorkflowType);
            }
            else if (au is UserAndGroupBaseInfo)
            {
                var ug = au as UserAndGroupBaseInfo;
                if (ug.UserOrGroup == UserOrGroup.User)
                {
                    if (ug.PackageWorkflowType.HasValue)
                    {
                        return GetWorkFlowImage(ug.PackageWorkflowType.Value);
                    }
                }
                return ImageProviderProxy.GetImage(ImageName.Docs_AS_Empty);
            }
            else
            {
                throw new ArgumentException("unexpected case");
            }
        }

        /// <summary>
        /// The one workflow-to-image mapping shared by both branches above. An unlisted workflow
        /// value throws ArgumentException.
        /// </summary>
        public static Image GetWorkFlowImage(UserPackageWorkflowType packageWorkflowType)
        {
            switch (packageWorkflowType)
            {
                case UserPackageWorkflowType.Online:
                    return ImageProviderProxy.GetImage(ImageName.AccountPackageWFOnline);
                case UserPackageWorkflowType.Both:
                    return ImageProviderProxy.GetImage(ImageName.AccountPackageWFBoth);
                case UserPackageWorkflowType.PackagesOnly:
                    return ImageProviderProxy.GetImage(ImageName.AccountPackageWFPackagesOnly);
                default:
                    throw new ArgumentException("unexpected case");
            }
        }
        #endregion

        /// <summary>
        /// Only a locked UserInfo gets the warning image. Every other account, including groups,
        /// gets the AccountNoImg placeholder rather than null.
        /// </summary>
        public static Image GetUserAccountWarningImage(this IAccountInfo au)
        {
            if (au is UserInfo)
            {
                var user = au as UserInfo;

                if (user.Locked)
                    return ImageProviderProxy.GetImage(ImageName.AccountWarningLocked);
                else
                    return ImageProviderProxy.GetImage(ImageName.AccountNoImg);
            }
            else
                return ImageProviderProxy.GetImage(ImageName.AccountNoImg);
        }

        /// <summary>
        /// Text paired with GetUserAccountWarningImage: the locked message for locked users,
        /// otherwise an empty string.
        /// </summary>
        public static string GetUserAccountWarningTooltipext(this IAccountInfo au)
        {
            if (au is UserInfo)
            {
                var user = au as UserInfo;

                if (user.Locked)
                    return RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("Security.Users.AccountLocked");
                else
                    return "";
            }
            else
                return "";
        }

        /// <summary>
        /// Read once when the class is first used. A DPI change while the process runs is not
        /// picked up.
        /// </summary>
        private static readonly int currentScreenResolution = DPIHelper.GetCurrentDPI();
    }
}
