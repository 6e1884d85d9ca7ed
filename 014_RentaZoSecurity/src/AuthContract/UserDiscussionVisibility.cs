using System;

namespace RentaZo.Security.AuthContract
{
    /// <summary>
    /// Determines the enabled and visible forums for the client
    /// </summary>
    [Serializable]
    public class UserDiscussionVisibility
    {
        /// <summary>
        /// Determines whether the user can see enabled forums
        /// </summary>
        public readonly bool IsDiscussionEnabled;

        /// <summary>
        /// Determines whether the Generic forum is enabled for the user
        /// </summary>
        public readonly bool IsGenericDiscussionEnabled;

        /// <summary>
        /// Determines whether the QTerm forum is enabled for the user
        /// </summary>
        public readonly bool IsQTermDiscussionEnabled;

        /// <summary>
        /// All three flags are stored exactly as passed. Nothing here enforces that the forum flags
        /// imply IsDiscussionEnabled.
        /// </summary>
        public UserDiscussionVisibility(bool isDiscussionEnabled, bool isGenericDiscussionEnabled, bool isQTermDiscussionEnabled)
        {
            this.IsDiscussionEnabled = isDiscussionEnabled;
            this.IsGenericDiscussionEnabled = isGenericDiscussionEnabled;
            this.IsQTermDiscussionEnabled = isQTermDiscussionEnabled;
        }
    }
}
