/*
 * Describes a template resource with a source and a target language. IsTheSame is inherited, so
 * HasChanges ignores both languages when it matches entries.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class TemplateMuseResourceInfo : TemplateHeavyResourceInfo
    {
        private string sourceLanguage;
        private string targetLanguage;

        public string SourceLanguage
        {
            get { return sourceLanguage; }
            set { sourceLanguage = value; }
        }

        public string TargetLanguage
        {
            get { return targetLanguage; }
            set { targetLanguage = value; }
        }

        /// <summary>
        /// Strings are immutable, so copying the references makes the clone independent of the
        /// original.
        /// </summary>
        public override TemplateHeavyResourceInfo Clone()
        {
            TemplateMuseResourceInfo clone = new TemplateMuseResourceInfo();
            clone.url = this.url;
            clone.resourceId = this.resourceId;
            clone.resourceName = this.resourceName;
            clone.sourceLanguage = this.sourceLanguage;
            clone.targetLanguage = this.targetLanguage;
            return clone;
        }

    }
}
