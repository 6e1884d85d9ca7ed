/*
 * Request to set the master and working TMs of one project for one language; both ids are
 * nullable, so either can be sent as null.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class SetMasterAndWorkingTMParams
    {
        [DataMember]
        public Guid ProjectId { get; set; }
        [DataMember]
        public Guid? MasterTM { get; set; }
        [DataMember]
        public Guid? WorkingTM { get; set; }
        [DataMember]
        public string Lang { get; set; }
    }
}
