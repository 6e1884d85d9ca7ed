/*
 * Request payload naming the TMs in TMIds to add to project ProjectId for language Lang; the
 * parameterless constructor leaves every field at its default.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Resources
{
    [DataContract]
    public class AddTMParams
    {
        [DataMember] public Guid ProjectId;
        [DataMember] public Guid[] TMIds;
        [DataMember] public string Lang;

        public AddTMParams() { }
    }
}
