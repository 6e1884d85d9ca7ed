/*
 * Describes a corpus resource of a template by adding a list of languages to the shared resource
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateCorpusResourceInfo : TemplateHeavyResourceInfo
    {
        private List<string> languages;

        public List<string> Languages
        {
            get { return languages; }
            set { languages = value; }
        }


        public override TemplateHeavyResourceInfo Clone()
        {
            TemplateCorpusResourceInfo clone = new TemplateCorpusResourceInfo();
            clone.url = this.url;
            clone.resourceId = this.resourceId;
            clone.resourceName = this.resourceName;
            // The clone shares the same languages list instance. IsTheSame is not overridden, so
            // languages play no part in change detection.
            clone.languages = this.languages;
            return clone;
        }

    }
}
