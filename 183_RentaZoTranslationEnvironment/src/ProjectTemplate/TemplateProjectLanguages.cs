using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// SDK definition of the project languages in the Project Templates (.mqres files). This must be kept in sync with the manually written code of the RentaZo Core project.
    /// Must be serializable.
    /// </summary>
    /// <seealso cref="RentaZo.DesktopAPI.AutomatedActionInfo"/>
    [Serializable]
    public class TemplateProjectLanguages
    {
        public System.Xml.XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [System.Xml.Serialization.XmlAnyElement()]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        private string sourceLanguage;
        /// <summary>
        /// Field initializers do not run during binary deserialization, so this list can be null
        /// after reading stored data.
        /// </summary>
        private List<string> targetLanguages = new List<string>();

        private bool strictSubLangMatching;
        /// <summary>
        /// These optional fields read as false when the stored data does not contain them.
        /// </summary>
        [OptionalField]
        private bool strictSubLangMatchingTM;
        [OptionalField]
        private bool strictSubLangMatchingLiveDocs;
        [OptionalField]
        private bool omitHitsWithNoTargetTerm;

        /// <summary>
        /// The source language code of the project.
        /// </summary>
        public string SourceLanguage
        {
            get
            {
                return sourceLanguage;
            }
            set
            {
                sourceLanguage = value;
            }
        }

        /// <summary>
        /// Target language codes of the project.
        /// </summary>
        public List<string> TargetLanguages
        {
            get
            {
                return targetLanguages;
            }
            set
            {
                targetLanguages = value;
            }
        }

        /// <summary>
        /// Whether full locale match (e.g. en-US) of the languages is required.
        /// </summary>
        public bool StrictSubLangMatching
        {
            get
            {
                return this.strictSubLangMatching;
            }
            set
            {
                this.strictSubLangMatching = value;
            }
        }

        public bool StrictSubLangMatchingTM
        {
            get
            {
                return this.strictSubLangMatchingTM;
            }
            set
            {
                this.strictSubLangMatchingTM = value;
            }
        }

        public bool StrictSubLangMatchingLiveDocs
        {
            get
            {
                return this.strictSubLangMatchingLiveDocs;
            }
            set
            {
                this.strictSubLangMatchingLiveDocs = value;
            }
        }

        /// <summary>
        /// Whether the user should not see the concordance hits that don't include a term
        /// in any of the target languages.
        /// </summary>
        public bool OmitHitsWithNoTargetTerm
        {
            get
            {
                return this.omitHitsWithNoTargetTerm;
            }
            set
            {
                this.omitHitsWithNoTargetTerm = value;
            }
        }

        /// <summary>
        /// Deeply clones this object.
        /// </summary>
        /// <returns>Deep clone of this project settings object.</returns>
        public TemplateProjectLanguages Clone()
        {
            TemplateProjectLanguages clone = new TemplateProjectLanguages();
            clone.sourceLanguage = this.sourceLanguage;
            // The strings are copied into a new list, so the clone's list can be edited without
            // changing this one.
            clone.targetLanguages = this.targetLanguages.Select(l => l).ToList();
            clone.strictSubLangMatching = this.strictSubLangMatching;
            clone.strictSubLangMatchingTM = this.strictSubLangMatchingTM;
            clone.strictSubLangMatchingLiveDocs = this.strictSubLangMatchingLiveDocs;
            clone.omitHitsWithNoTargetTerm = this.omitHitsWithNoTargetTerm;
            return clone;
        }

        /// <summary>
        /// Determines whether this object has changes compared to another object.
        /// </summary>
        /// <param name="originalData">The other object to compare this object to.</param>
        /// <returns>True if this object has changes compared to another object.</returns>
        public bool HasChanges(TemplateProjectLanguages originalData)
        {
            // Throws NullReferenceException if either targetLanguages list is null.
            return
                this.sourceLanguage != originalData.sourceLanguage
                || this.targetLanguages.Count != originalData.targetLanguages.Count
                || this.targetLanguages.Any(l => !originalData.targetLanguages.Contains(l))
                || this.strictSubLangMatching != originalData.strictSubLangMatching
                || this.strictSubLangMatchingTM != originalData.strictSubLangMatchingTM
                || this.strictSubLangMatchingLiveDocs != originalData.strictSubLangMatchingLiveDocs
                || this.omitHitsWithNoTargetTerm != originalData.omitHitsWithNoTargetTerm;
        }
    }
}
