/*
 * Immutable progress counts for one user in one unit of size: a total, the counts confirmed by
 * translator, first reviewer and second reviewer, and the locked count. The constructor stores the
 * five values as given, with no check that the parts stay within All; UserProgressInfo holds one
 * per unit.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
    [DataContract]
    public class UserProgress
    {
        [DataMember]
        public readonly int All;

        [DataMember]
        public readonly int TranslatorConfirmed;

        [DataMember]
        public readonly int Reviewer1Confirmed;

        [DataMember]
        public readonly int Reviewer2Confirmed;

        [DataMember]
        public readonly int Locked;

        public UserProgress(int all, int translatorConfirmed, int reviewer1Confirmed, int reviewer2Confirmed, int locked)
        {
            this.All = all;
            this.TranslatorConfirmed = translatorConfirmed;
            this.Reviewer1Confirmed = reviewer1Confirmed;
            this.Reviewer2Confirmed = reviewer2Confirmed;
            this.Locked = locked;
        }
    }
}
