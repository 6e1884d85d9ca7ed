/*
 * Groups a template's resource entries of one kind with a naming rule, a metadata match type and a
 * QA exclusion flag. Clone copies each entry through the entry's own Clone. HasChanges compares
 * the settings and uses each entry's IsTheSame to match entries against a saved copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateHeavyResources<T> where T : TemplateHeavyResourceInfo
    {
        public XmlElement[] __forwardCompatibleElements;
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] forwardCompatibleElements;

        #region Fields
        protected string namingRule;
        protected TemplateResourceMetaMatchType metaMatchType;
        protected List<T> resources = new List<T>();
        #endregion

        #region Properties
        public string NamingRule
        {
            get { return namingRule; }
            set { namingRule = value; }
        }

        public TemplateResourceMetaMatchType MetaMatchType
        {
            get { return metaMatchType; }
            set { metaMatchType = value; }
        }

        public List<T> Resources
        {
            get { return resources; }
            set { resources = value; }
        }
        #endregion

        /// <summary>
        /// OptionalField lets binary deserialization succeed when the data has no value for this
        /// field, which then stays false.
        /// </summary>
        [OptionalField]
        protected bool excludeAutomaticallyAddedTBsFromQA;
        public bool ExcludeAutomaticallyAddedTBsFromQA
        {
            get { return excludeAutomaticallyAddedTBsFromQA; }
            set { excludeAutomaticallyAddedTBsFromQA = value; }
        }


        public TemplateHeavyResources<T> Clone()
        {
            TemplateHeavyResources<T> clone = new TemplateHeavyResources<T>();
            clone.namingRule = this.namingRule;
            clone.metaMatchType = this.metaMatchType;

            // Cast<T> works because each entry's Clone returns its own type; an entry whose Clone
            // returned a different subclass would make it throw InvalidCastException.
            clone.resources = this.resources.Select(r => r.Clone()).Cast<T>().ToList();
            clone.excludeAutomaticallyAddedTBsFromQA = excludeAutomaticallyAddedTBsFromQA;
            return clone;
        }

        /// <summary>
        /// Entries match through IsTheSame regardless of position. With original [A, B] and current
        /// [B, A], the counts are equal and each current entry finds a match, so no change is
        /// reported.
        /// </summary>
        public bool HasChanges(TemplateHeavyResources<T> originalData)
        {
            return namingRule != originalData.namingRule
                || metaMatchType != originalData.metaMatchType
                || resources.Count != originalData.resources.Count
                || excludeAutomaticallyAddedTBsFromQA != originalData.excludeAutomaticallyAddedTBsFromQA
                || resources.Any(r => !originalData.resources.Any(or => r.IsTheSame(or)));
        }


    }


}
