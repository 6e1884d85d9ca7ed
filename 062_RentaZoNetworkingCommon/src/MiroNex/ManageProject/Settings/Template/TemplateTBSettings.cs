/*
 * Describes how a template picks TBs: a naming rule, four matching switches on client, domain,
 * project and subject, a ranked list of TB names and a switch for adding missing languages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    [DataContract]
    public class TemplateTBSettings
    {
        [DataMember]
        public readonly string NamingRule;

        [DataMember]
        public readonly bool AddTMsOnMatchingClient;

        [DataMember]
        public readonly bool AddTBsOnMatchingDomain;

        [DataMember]
        public readonly bool AddTBsOnMatchingProject;

        [DataMember]
        public readonly bool AddTBsOnMatchingSubject;

        /// <summary>
        /// The list keeps its element order through serialization, so any rank carried by position
        /// survives; it is stored by reference and may be null.
        /// </summary>
        [DataMember]
        public readonly List<string> TBsOrderedByRank;

        [DataMember]
        public readonly bool AddMissingLanguages;

        /// <summary>
        /// Four bool parameters in a row come before the list, so their order must follow the field
        /// order exactly.
        /// </summary>
        public TemplateTBSettings(string namingRule, bool addTMsOnMatchingClient, bool addTBsOnMatchingDomain, bool addTBsOnMatchingProject, bool addTBsOnMatchingSubject, List<string> tbsOrderedByRank, bool addMissingLanguages)
        {
            NamingRule = namingRule;
            AddTMsOnMatchingClient = addTMsOnMatchingClient;
            AddTBsOnMatchingDomain = addTBsOnMatchingDomain;
            AddTBsOnMatchingProject = addTBsOnMatchingProject;
            AddTBsOnMatchingSubject = addTBsOnMatchingSubject;
            TBsOrderedByRank = tbsOrderedByRank;
            AddMissingLanguages = addMissingLanguages;
        }
    }
}
