/*
 * Five integer counters for one unit of measure, the way ProgressInfo uses it for words,
 * characters or segments. All default to zero, and nothing bounds the confirmed or locked counts
 * by All.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ProjectProgress
    {
        [DataMember]
        public int All { get; set; }
        [DataMember]
        public int TranslatorConfirmed { get; set; }
        [DataMember]
        public int Reviewer1Confirmed { get; set; }
        [DataMember]
        public int Reviewer2Confirmed { get; set; }
        [DataMember]
        public int Locked { get; set; }
    }
}
