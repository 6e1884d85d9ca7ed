/*
 * Two language matching switches for a project. The constructor sets them once through private
 * setters, and they are serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectLanguageOptions
    {
        [DataMember]
        public bool StrictSublangMatching { get; private set; }

        [DataMember]
        public bool OmitHitsWithNoTargetTerm { get; private set; }

        public ProjectLanguageOptions(bool strictSublangMatching, bool omitHitsWithNoTargetTerm)
        {
            StrictSublangMatching = strictSublangMatching;
            OmitHitsWithNoTargetTerm = omitHitsWithNoTargetTerm;
        }
    }
}
