/*
 * Names and describes a project and records when it was created.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class ProjectDescription
    {
        [DataMember]
        public readonly string Name;
        /// <summary>
        /// Stored as given with no time zone conversion, so its DateTimeKind decides how the
        /// serializer writes the offset.
        /// </summary>
        [DataMember]
        public readonly DateTime CreatedAt;
        [DataMember]
        public readonly string Description;

        public ProjectDescription(string name, DateTime createdAt, string description)
        {
            Name = name;
            CreatedAt = createdAt;
            Description = description;
        }
    }
}
