/*
 * Describes one project template as read-only data: its identity, languages, naming rules, whether
 * it has automatic assignment, and its users. Every value is set in the constructor and stored as
 * passed. ProjectUser replaces a null language list with an empty one, but null arrays stay null
 * here.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
    [DataContract]
    public class ProjectTemplateInfo
    {
        [DataMember]
        public readonly Guid TemplateGuid;

        [DataMember]
        public readonly string TemplateName;

        [DataMember]
        public readonly string SourceLanguage;

        [DataMember]
        public readonly string[] TargetLanguages;

        [DataMember]
        public readonly string NamingRule;

        [DataMember]
        public readonly string[] ResourceNamingRules;

        [DataMember]
        public readonly bool HasAutoAssignment;

        /// <summary>
        /// Each user's Languages array is non-null when the user was made through its constructor.
        /// </summary>
        [DataMember]
        public readonly ProjectUser[] ProjectUsers;

        public ProjectTemplateInfo(Guid templateGuid,
            string templateName,
            string sourceLanguage,
            string[] targetLanguages,
            string namingRule,
            string[] resourceNamingRules,
            bool hasAutoAssignment,
            ProjectUser[] projectUsers)
        {
            TemplateGuid = templateGuid;
            TemplateName = templateName;
            SourceLanguage = sourceLanguage;
            TargetLanguages = targetLanguages;
            NamingRule = namingRule;
            ResourceNamingRules = resourceNamingRules;
            HasAutoAssignment = hasAutoAssignment;
            ProjectUsers = projectUsers;
        }
    }
}
