/*
 * Options for moving a topic, values 0 to 7; RelatedSegment, at 0, is the default.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions.Enums
{
	[DataContract]
	public enum MoveTopicOption
	{
		[EnumMember]
		RelatedSegment	 = 0,
		[EnumMember]
		RelatedDocument	 = 1,
		[EnumMember]
		RelatedProject	 = 2,
		[EnumMember]
		RelatedEntry	 = 3,
		[EnumMember]
		RelatedTermBase	 = 4,
		[EnumMember]
		Project			 = 5,
		[EnumMember]
		TermBase		 = 6,
		[EnumMember]
		CustomBoard		 = 7,
	}

}
