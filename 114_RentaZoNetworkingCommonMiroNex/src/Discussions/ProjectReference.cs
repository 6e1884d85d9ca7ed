/*
 * Refers to a project by Guid and name. It is the base that the document, row and LQA references
 * build on through their constructors.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Discussions
{
    [DataContract]
    public class ProjectReference : PrimaryRelationReference
    {
        [DataMember]
        public Guid ProjectGuid { get; private set; }

        [DataMember]
        public string ProjectName { get; private set; }

        public ProjectReference(Guid projectGuid, string projectName)
        {
            ProjectGuid = projectGuid;
            ProjectName = projectName;
        }
    }
}
