/*
 * Describes a term base resource of a template with its languages, a rank and a QA exclusion flag.
 * Its IsTheSame also requires an equal rank and flag, so changing either one counts as a change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;


namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateTBResourceInfo : TemplateHeavyResourceInfo
    {
        private List<string> languages;
        private int rank;
        /// <summary>
        /// Binary deserialization leaves this false when the data has no value for it.
        /// </summary>
        [OptionalField]
        private bool excludeFromQA;

        public List<string> Languages
        {
            get { return languages; }
            set { languages = value; }
        }

        public int Rank
        {
            get { return rank; }
            set { rank = value; }
        }

        public bool ExcludeFromQA
        {
            get { return excludeFromQA; }
            set { excludeFromQA = value; }
        }

        public override TemplateHeavyResourceInfo Clone()
        {
            TemplateTBResourceInfo clone = new TemplateTBResourceInfo();
            clone.url = this.url;
            clone.resourceId = this.resourceId;
            clone.resourceName = this.resourceName;
            clone.rank = this.rank;
            // The clone gets its own copy of the languages list, so changing the list
            // through one does not show in the other.
            clone.languages = this.languages == null ? null : new List<string>(this.languages); // elements are not mutable
            clone.excludeFromQA = excludeFromQA;
            return clone;
        }

        public override bool IsTheSame(TemplateHeavyResourceInfo originalData)
        {
            // The base check runs first and short-circuits. If it passes and originalData is not a
            // TemplateTBResourceInfo, the as cast yields null and reading Rank throws
            // NullReferenceException. Languages are not compared.
            return base.IsTheSame(originalData) && ((originalData as TemplateTBResourceInfo).Rank == rank && (originalData as TemplateTBResourceInfo).ExcludeFromQA == excludeFromQA);
        }

    }
}
