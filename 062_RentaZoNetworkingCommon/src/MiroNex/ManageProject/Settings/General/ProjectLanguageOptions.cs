/*
 * Holds two language matching switches, StrictSublangMatching and OmitHitsWithNoTargetTerm, fixed
 * at construction in readonly fields; both are plain bool, so neither can be left unset.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectLanguageOptions
    {
        [DataMember]
        public readonly bool StrictSublangMatching;
        [DataMember]
        public readonly bool OmitHitsWithNoTargetTerm;

        public ProjectLanguageOptions(bool strictSublangMatching, bool omitHitsWithNoTargetTerm)
        {
            StrictSublangMatching = strictSublangMatching;
            OmitHitsWithNoTargetTerm = omitHitsWithNoTargetTerm;
        }
    }
}
