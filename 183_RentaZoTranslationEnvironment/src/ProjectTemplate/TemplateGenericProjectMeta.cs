using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// SDK definition of the project meta fields in the Project Templates (.mqres files). This must be kept in sync with the manually written code of the RentaZo Core project.
    /// Must be serializable.
    /// </summary>
    /// <seealso cref="RentaZo.DesktopAPI.AutomatedActionInfo"/>
    [Serializable]
    public class TemplateGenericProjectMeta
    {
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [System.Xml.Serialization.XmlAnyElement()]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        private string namingRule;
        private string projectId;
        private string domain;
        private string client;
        private string subject;
        private string description;
        /// <summary>
        /// Optional so older serialized data without this flag still loads; it then reads as false.
        /// </summary>
        [OptionalField]
        private bool createLTProject;

        /// <summary>
        /// Field initializers do not run during binary deserialization, so after reading old data
        /// these lists can be null.
        /// </summary>
        [OptionalField]
        private List<string> predefinedValuesForProjectId = new List<string>();
        [OptionalField]
        private List<string> predefinedValuesForDomain = new List<string>();
        [OptionalField]
        private List<string> predefinedValuesForClient = new List<string>();
        [OptionalField]
        private List<string> predefinedValuesForSubject = new List<string>();

        /// <summary>
        /// There is no setter; callers change the lists in place, and only constructors or Clone
        /// replace them.
        /// </summary>
        public List<string> PredefinedValuesForProjectId { get { return this.predefinedValuesForProjectId; } }
        public List<string> PredefinedValuesForDomain { get { return this.predefinedValuesForDomain; } }
        public List<string> PredefinedValuesForClient { get { return this.predefinedValuesForClient; } }
        public List<string> PredefinedValuesForSubject { get { return this.predefinedValuesForSubject; } }

        /// <summary>
        /// Determines whether to create a Language Terminal project for the main project. The language terminal is not supported anymore and should not be set to true.
        /// </summary>
        [Obsolete("Language Terminal is not supported anymore, but keep it for compatibility.")]
        public bool CreateLTProject
        {
            get
            {
                return this.createLTProject;
            }
            set
            {
                this.createLTProject = value;
            }
        }

        /// <summary>
        /// Project naming rule.
        /// </summary>
        public string NamingRule
        {
            get
            {
                return namingRule;
            }
            set
            {
                namingRule = value;
            }
        }

        /// <summary>
        /// Project ID
        /// </summary>
        public string ProjectId
        {
            get
            {
                return projectId;
            }
            set
            {
                projectId = value;
            }
        }

        /// <summary>
        /// Project domain (just a string, not an ID).
        /// </summary>
        public string Domain
        {
            get
            {
                return domain;
            }
            set
            {
                domain = value;
            }
        }

        /// <summary>
        /// Project client (just a string, not an ID).
        /// </summary>
        public string Client
        {
            get
            {
                return client;
            }
            set
            {
                client = value;
            }
        }

        /// <summary>
        /// Project subject (just a string, not an ID).
        /// </summary>
        public string Subject
        {
            get
            {
                return subject;
            }
            set
            {
                subject = value;
            }
        }

        /// <summary>
        /// Project description.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Deeply clones this object.
        /// </summary>
        /// <returns>Deep clone of this project settings object.</returns>
        public TemplateGenericProjectMeta Clone()
        {
            TemplateGenericProjectMeta clone = new TemplateGenericProjectMeta();
            clone.namingRule = this.namingRule;
            clone.projectId = this.projectId;
            clone.domain = this.domain;
            clone.client = this.client;
            clone.subject = this.subject;
            clone.description = this.description;
            // Each list is copied into a new list, and a null list stays null, so the clone and
            // this object never share a list.
            clone.predefinedValuesForClient = this.predefinedValuesForClient == null ? null : new List<string>(this.predefinedValuesForClient);
            clone.predefinedValuesForDomain = this.predefinedValuesForDomain == null ? null : new List<string>(this.predefinedValuesForDomain);
            clone.predefinedValuesForProjectId = this.predefinedValuesForProjectId == null ? null : new List<string>(this.predefinedValuesForProjectId);
            clone.predefinedValuesForSubject = this.predefinedValuesForSubject == null ? null : new List<string>(this.predefinedValuesForSubject);
            return clone;
        }

        /// <summary>
        /// Two null lists count as equal; null against a list counts as a difference even when that
        /// list is empty.
        /// </summary>
        private bool listsDiffer(List<string> l1, List<string> l2)
        {
            if (l1 == null)
            {
                return l2 != null;
            }
            else if (l2 == null)
            {
                return l1 != null;
            }
            else
            {
                if (l1.Count != l2.Count)
                {
                    return true;
                }
                for (int i = 0; i < l1.Count; i++)
                {
                    // Strings are compared by value and in order, so ["a","b"] against ["b","a"]
                    // counts as a difference.
                    if (l1[i] != l2[i])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Determines whether this object has changes compared to another object.
        /// </summary>
        /// <param name="originalData">The other object to compare this object to.</param>
        /// <returns>True if this object has changes compared to another object.</returns>
        public bool HasChanges(TemplateGenericProjectMeta originalData)
        {
            return this.namingRule != originalData.namingRule
                || this.projectId != originalData.projectId
                || this.domain != originalData.domain
                || this.client != originalData.client
                || this.subject != originalData.subject
                || this.description != originalData.description
                || this.listsDiffer(this.predefinedValuesForClient, originalData.predefinedValuesForClient)
                || this.listsDiffer(this.predefinedValuesForDomain, originalData.predefinedValuesForDomain)
                || this.listsDiffer(this.predefinedValuesForProjectId, originalData.predefinedValuesForProjectId)
                || this.listsDiffer(this.predefinedValuesForSubject, originalData.predefinedValuesForSubject)
            ;
        }

        /// <summary>
        /// All strings start null and the predefined lists start empty because of the field
        /// initializers.
        /// </summary>
        public TemplateGenericProjectMeta()
        {
        }

        public TemplateGenericProjectMeta(
            List<string> predefinedValuesForProjectId,
            List<string> predefinedValuesForDomain,
            List<string> predefinedValuesForClient,
            List<string> predefinedValuesForSubject,
            string namingRule,
            string projectId,
            string domain,
            string client,
            string subject,
            string description)
        {
            this.namingRule = namingRule;
            this.projectId = projectId;
            this.domain = domain;
            this.client = client;
            this.subject = subject;
            this.description = description;

            // The lists are stored by reference and may be null; listsDiffer and Clone both handle
            // null.
            this.predefinedValuesForClient = predefinedValuesForClient;
            this.predefinedValuesForDomain = predefinedValuesForDomain;
            this.predefinedValuesForProjectId = predefinedValuesForProjectId;
            this.predefinedValuesForSubject = predefinedValuesForSubject;
        }
    }
}
