/*
 * Records the resources attached to a project for one target language: the primary TB, the added
 * TBs and TMs, and the working and master TMs.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddedResourcesForLang
    {
        [DataMember]
        public string TargetLang { get; private set; }
        [DataMember]
        public Guid? PrimaryTBId { get; set; }
        [DataMember]
        public AddedTB[] AddedTBs { get; set; }
        [DataMember]
        public Guid[] AddedTMs { get; set; }
        [DataMember]
        public Guid? WorkingTM { get; set; }
        [DataMember]
        public Guid? MasterTM { get; set; }

        /// <summary>
        /// Only TargetLang is fixed here; AddedTBs and AddedTMs stay null until a caller assigns
        /// them, so readers must handle null arrays.
        /// </summary>
        public AddedResourcesForLang(string targetLang)
        {
            TargetLang = targetLang;
            PrimaryTBId = null;
            WorkingTM = null;
            MasterTM = null;
        }
    }
}
