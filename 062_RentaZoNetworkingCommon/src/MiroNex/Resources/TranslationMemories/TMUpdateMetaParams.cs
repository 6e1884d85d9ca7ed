using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Datacontract that is used in calls of <see cref="ResourceWeb.Execute"/> or <see cref="ResourceWeb.BeginExecute"/>
    /// where only LTM metadata needs to be defined:
    /// UpdateTmMeta
    /// </summary>
    [DataContract]
    public class TMUpdateMetaParams
    {
        /// <summary>
        /// Default value for the "project" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Project;


        /// <summary>
        /// Default value for the "client" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Client;


        /// <summary>
        /// Default value for the "domain" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Domain;


        /// <summary>
        /// Default value for the "subject" field of entries.
        /// </summary>
        [DataMember]
        public readonly String Subject;


        /// <summary>
        /// Default value for the "description" value of the target LTM.
        /// </summary>
        [DataMember]
        public readonly String Description;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="project">Default value for the "project" field of entries.</param>
        /// <param name="client">Default value for the "client" field of entries.</param>
        /// <param name="domain">Default value for the "domain" field of entries.</param>
        /// <param name="subject">Default value for the "subject" field of entries.</param>
        /// <param name="description">Default value for the "description" field of the target LTM.</param>
        public TMUpdateMetaParams(String project, String client, String domain, String subject, String description)
        {
            // These replace only metadata defaults. Name and settings are changed through other
            // parameter types.
            Project = project;
            Client = client;
            Domain = domain;
            Subject = subject;
            // A null value is sent as null; it is not turned into an empty string.
            Description = description;
        }
    }
}
