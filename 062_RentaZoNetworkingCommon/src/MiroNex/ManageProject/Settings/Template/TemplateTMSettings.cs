/*
 * Describes how a template sets up translation memories. There is a working TM and a master TM,
 * each with a naming rule, a context type and a multiple-translations switch. These are followed
 * by four switches for adding reference TMs on a matching client, domain, project and subject, and
 * an explicit list of individual reference TMs. All eleven fields are readonly and only the
 * constructor sets them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    [DataContract]
    public class TemplateTMSettings
    {
        [DataMember]
        public readonly string WorkingTMNamingRule;

        /// <summary>
        /// Written fully qualified because the file imports only System.Collections.Generic and
        /// System.Runtime.Serialization, not the namespace that declares TMContextType.
        /// </summary>
        [DataMember]
        public readonly RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.TMContextType WorkingTMContextType; 

        [DataMember]
        public readonly bool WorkingTMAllowMultipleTranslations;

        [DataMember]
        public readonly string MasterTMNamingRule;

        [DataMember]
        public readonly RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.TMContextType MasterTMContextType;

        [DataMember]
        public readonly bool MasterTMAllowMultipleTranslations;

        [DataMember]
        public readonly bool AddReferenceTMsOnMatchingClient;

        [DataMember]
        public readonly bool AddReferenceTMsOnMatchingDomain;

        [DataMember]
        public readonly bool AddReferenceTMsOnMatchingProject;

        [DataMember]
        public readonly bool AddReferenceTMsOnMatchingSubject;

        /// <summary>
        /// Kept by reference as passed; the serializer writes the list in its own element order,
        /// and the list may be null.
        /// </summary>
        [DataMember]
        public readonly List<string> IndividualReferenceTMs;

        /// <summary>
        /// The working and master groups take identical parameter types in the same order, so
        /// swapping the two groups compiles and silently exchanges their settings.
        /// </summary>
        public TemplateTMSettings(string workingTMNamingRule, RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.TMContextType workingTMContextType, bool workingTMAllowMultipleTranslations, string masterTMNamingRule, RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories.TMContextType masterTMContextType, bool masterTMAllowMultipleTranslations, bool addReferenceTMsOnMatchingClient, bool addReferenceTMsOnMatchingDomain, bool addReferenceTMsOnMatchingProject, bool addReferenceTMsOnMatchingSubject, List<string> individualReferenceTMs)
        {
            WorkingTMNamingRule = workingTMNamingRule;
            WorkingTMContextType = workingTMContextType;
            WorkingTMAllowMultipleTranslations = workingTMAllowMultipleTranslations;
            MasterTMNamingRule = masterTMNamingRule;
            MasterTMContextType = masterTMContextType;
            MasterTMAllowMultipleTranslations = masterTMAllowMultipleTranslations;
            AddReferenceTMsOnMatchingClient = addReferenceTMsOnMatchingClient;
            AddReferenceTMsOnMatchingDomain = addReferenceTMsOnMatchingDomain;
            AddReferenceTMsOnMatchingProject = addReferenceTMsOnMatchingProject;
            AddReferenceTMsOnMatchingSubject = addReferenceTMsOnMatchingSubject;
            IndividualReferenceTMs = individualReferenceTMs;
        }
    }
}
