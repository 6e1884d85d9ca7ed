/*
 * Serializable containers holding one ICR configuration for each of the two reviewers. Each class
 * keeps unrecognized XML elements through an XmlAnyElement array. Each also offers Clone, which
 * copies Id and Name only, and HasChanges for comparing against an earlier snapshot.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Online
{
    [Serializable]
    public class TemplateOnlineProjectIcrSettings
    {
        [NonSerialized]
        [XmlAnyElement]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public TemplateOnlineProjectIcrConfig Reviewer1Config { get; set; } = new TemplateOnlineProjectIcrConfig();

        public TemplateOnlineProjectIcrConfig Reviewer2Config { get; set; } = new TemplateOnlineProjectIcrConfig();

        public TemplateOnlineProjectIcrSettings Clone()
        {
            return new TemplateOnlineProjectIcrSettings()
            {
                Reviewer1Config = Reviewer1Config.Clone(),
                Reviewer2Config = Reviewer2Config.Clone()
            };
        }

        /// <summary>
        /// Returns true if either reviewer's Id or Name differs. originalData and its two configs
        /// are dereferenced, so they must be non-null.
        /// </summary>
        public bool HasChanges(TemplateOnlineProjectIcrSettings originalData)
        {
            return Reviewer1Config.HasChanges(originalData.Reviewer1Config) || Reviewer2Config.HasChanges(originalData.Reviewer2Config);
        }
    }

    [Serializable]
    public class TemplateOnlineProjectIcrConfig
    {
        private const string defaultConfigName = "Default";

        [NonSerialized]
        [XmlAnyElement]
        public System.Xml.XmlElement[] forwardCompatibleElements;

        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public Guid Id { get; set; } = Guid.Empty;

        /// <summary>
        /// A new config is named with the fixed default string.
        /// </summary>
        public string Name { get; set; } = defaultConfigName;

        public TemplateOnlineProjectIcrConfig Clone()
        {
            return new TemplateOnlineProjectIcrConfig()
            {
                Id = Id,
                Name = Name
            };
        }

        public bool HasChanges(TemplateOnlineProjectIcrConfig originalData)
        {
            // Name uses ordinary string equality, so "default" and "Default" count as a change.
            return Id != originalData.Id || Name != originalData.Name;
        }
    }
}
