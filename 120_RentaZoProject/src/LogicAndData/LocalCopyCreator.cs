using System;
using RentaZo.Security;
using RentaZo.Security.Client.Login;

namespace RentaZo.Project.LogicAndData
{
    public class LocalCopyCreator : IForcedLoginUserData
    {
        public LocalCopyCreator() { }

        public LocalCopyCreator(ServerInfo serverInfo) {
            // A null ServerInfo leaves every property null, so HasAllInformation is false.
            if (serverInfo == null) {
                UserOriginType = null;
                return;
            }

            Username = serverInfo.Username;
            OriginDescription = serverInfo.UserOriginDescription;
            UserOriginType = serverInfo.UserOriginType;
        }

        public LocalCopyCreator(string createdBy, OriginType? originType = null)
        {
            Username = createdBy;
            UserOriginType = originType;
        }

        public string Username { get; set; }

        public string OriginDescription { get; set; }

        public OriginType? UserOriginType { get; set; }

        public bool HasAllInformation
        {
            // The user name is not part of this check; either an origin type or an origin
            // description is enough.
            get { return UserOriginType != null || OriginDescription != null; }
        }

        public string DisplayedName
        {
            get{
                if ( !String.IsNullOrEmpty( OriginDescription ) ) {
                    // For example, origin "D" and user "U" give "D\U"; with no description only
                    // "U" is returned.
                    return String.Format( "{0}\\{1}", OriginDescription, Username );
                }

                return Username;
            }
        }
    }
}
