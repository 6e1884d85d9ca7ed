/*
 * Holds five counts for one measure: All plus the translator-confirmed, reviewer1-confirmed,
 * reviewer2-confirmed and locked counts, each set once. No relation among them is enforced, for
 * example that each stays within All.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
	[DataContract]
	public class UserProgress
	{
		[DataMember]
		public int All { get; private set; }
		[DataMember]
		public int TranslatorConfirmed { get; private set; }
		[DataMember]
		public int Reviewer1Confirmed { get; private set; }
		[DataMember]
		public int Reviewer2Confirmed { get; private set; }
		[DataMember]
		public int Locked { get; private set; }

		public UserProgress(int all, int translatorConfirmed, int reviewer1Confirmed, int reviewer2Confirmed, int locked)
		{
			All = all;
			TranslatorConfirmed = translatorConfirmed;
			Reviewer1Confirmed = reviewer1Confirmed;
			Reviewer2Confirmed = reviewer2Confirmed;
			Locked = locked;
		}
	}
}
