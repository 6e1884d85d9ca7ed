/*
 * Holds three discussion-visibility flags for a user. The constructor sets each flag once, and the
 * readonly fields keep it fixed afterwards. The class is marked Serializable, so binary
 * serialization can carry it.
 */
using System;

namespace RentaZo.Security.AuthContract
{
    [Serializable]
    public class UserDiscussionVisibility
    {
        public readonly bool IsDiscussionEnabled;
        public readonly bool IsGenericDiscussionEnabled;
        public readonly bool IsQTermDiscussionEnabled;

        public UserDiscussionVisibility(
            bool isDiscussionEnabled, 
            bool isGenericDiscussionEnabled, 
            bool isQTermDiscussionEnabled)
        {
            this.IsDiscussionEnabled = isDiscussionEnabled;
            this.IsGenericDiscussionEnabled = isGenericDiscussionEnabled;
            this.IsQTermDiscussionEnabled = isQTermDiscussionEnabled;
        }
    }
}
