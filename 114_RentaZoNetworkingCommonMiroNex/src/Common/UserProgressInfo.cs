/*
 * Groups three UserProgress values, one each for characters, words and segments, with three role
 * flags. The constructor parameters isTr, isR1 and isR2 map in that order to IsTranslator,
 * IsReviewer1 and IsReviewer2.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
	[DataContract]
	public class UserProgressInfo
	{
		[DataMember]
		public UserProgress Characters { get; private set; }

		[DataMember]
		public UserProgress Words { get; private set; }

		[DataMember]
		public UserProgress Segments { get; private set; }

		[DataMember]
		public bool IsTranslator { get; private set; }

		[DataMember]
		public bool IsReviewer1 { get; private set; }

		[DataMember]
		public bool IsReviewer2 { get; private set; }

		public UserProgressInfo(UserProgress characters, UserProgress words, UserProgress segments,
			bool isTr, bool isR1, bool isR2)
		{
			Characters = characters;
			Words = words;
			Segments = segments;

			IsTranslator = isTr;
			IsReviewer1 = isR1;
			IsReviewer2 = isR2;
		}
	}
}
