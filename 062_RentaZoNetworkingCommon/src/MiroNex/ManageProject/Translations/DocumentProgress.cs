/*
 * Holds the counts for one unit, such as words: the total, the confirmed count for each role and
 * the locked count. DocumentProgressInfo fills one instance per unit.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations
{
    [DataContract]
    public class DocumentProgress
    {
        [DataMember]
        public int All;

        [DataMember]
        public int TranslatorConfirmed;

        [DataMember]
        public int Reviewer1Confirmed;

        [DataMember]
        public int Reviewer2Confirmed;

        [DataMember]
        public int Locked;
    }
}
