/*
 * Carries the four on/off switches of the discussion feature across the service boundary as an
 * immutable data contract, set once by the constructor and read-only afterwards.
 */
namespace RentaZo.Networking.Common.MiroNex.Admin.Discussion
{
    using System.Runtime.Serialization;

    

    [DataContract]
    public class DiscussionConfiguration
    { 
        [DataMember]
        public readonly bool EnableDiscussions;

        [DataMember]
        public readonly bool EnableGenericDiscussions;

        [DataMember]
        public readonly bool EnableQTermDiscussions;

        [DataMember]
        public readonly bool EnableEmailNotifications;

        /// <summary>
        /// Arguments map one to one onto the fields in the same order, and swapping two booleans
        /// still compiles, so keep the order when adding a switch.
        /// </summary>
        public DiscussionConfiguration(bool enableDiscussions, bool enableGenericDiscussions, bool enableQTermDiscussions, bool enableEmailNotifications)
        {
            EnableDiscussions = enableDiscussions;
            EnableGenericDiscussions = enableGenericDiscussions;
            EnableQTermDiscussions = enableQTermDiscussions;
            EnableEmailNotifications = enableEmailNotifications;
        }
    }
}
