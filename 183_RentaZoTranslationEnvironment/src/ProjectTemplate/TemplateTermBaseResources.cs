/*
 * Holds a template's term base resource settings and adds a flag for adding missing languages.
 * Clone and HasChanges repeat the base logic and also copy and compare that flag.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateTermBaseResources : TemplateHeavyResources<TemplateTBResourceInfo>
    {
        /// <summary>
        /// Binary deserialization does not run field initializers, so data without this field
        /// yields false rather than the true that new instances get.
        /// </summary>
        [OptionalField]
        private bool addMissingLanguages = true;

        public bool AddMissingLanguages
        {
            get { return addMissingLanguages; }
            set { addMissingLanguages = value; }
        }

        /// <summary>
        /// Declared with new instead of override, so a call through a
        /// TemplateHeavyResources&lt;TemplateTBResourceInfo&gt; reference runs the base method,
        /// which returns a plain base object without this flag.
        /// </summary>
        public new TemplateTermBaseResources Clone()
        {
            TemplateTermBaseResources clone = new TemplateTermBaseResources();
            clone.namingRule = this.namingRule;
            clone.metaMatchType = this.metaMatchType;
            clone.resources = this.resources.Select(r => r.Clone()).Cast<TemplateTBResourceInfo>().ToList();
            clone.excludeAutomaticallyAddedTBsFromQA = excludeAutomaticallyAddedTBsFromQA;
            clone.addMissingLanguages = addMissingLanguages;
            return clone;
        }

        public new bool HasChanges(TemplateTermBaseResources originalData)
        {
            return namingRule != originalData.namingRule
                || metaMatchType != originalData.metaMatchType
                || resources.Count != originalData.resources.Count
                || excludeAutomaticallyAddedTBsFromQA != originalData.excludeAutomaticallyAddedTBsFromQA
                || resources.Any(r => !originalData.resources.Any(or => r.IsTheSame(or)))
                || addMissingLanguages != originalData.addMissingLanguages;
        }


    }



}
