/*
 * Serializable filter for listing projects that pairs a ProjectType with a sequence of project
 * GUIDs. Both have public setters, and the sequence stays null until assigned.
 */
using RentaZo.Networking.Common.MiroNex.Projects.Enums;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Projects
{
    [DataContract]
    public class ProjectListFilter
    {
        [DataMember]
        public ProjectType Type { get; set; }
        [DataMember]
        public IEnumerable<Guid> ProjectGuids { get; set; }
    }
}
