/*
 * Carries four on/off switches for discussions as a serializable data contract; the constructor
 * sets every value, and the private setters keep callers from changing them afterwards.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Admin.Discussion
{
	[DataContract]
	public class DiscussionConfiguration
	{
		[DataMember]
		public bool EnableDiscussions { get; private set; }

		[DataMember]
		public bool EnableGenericDiscussions { get; private set; }

		[DataMember]
		public bool EnableQTermDiscussions { get; private set; }

		[DataMember]
		public bool EnableEmailNotifications { get; private set; }

		/// <summary>
		/// Deserialization fills the properties directly through their private setters without
		/// running this constructor.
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
