/*
 * Bundles the general project settings: description, languages, language options, metadata and a
 * separate array of target language strings. Each value is stored by reference as passed into a
 * readonly field.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
    [DataContract]
    public class GeneralProjectSettings
    {
        [DataMember]
        public readonly ProjectDescription Description;

        [DataMember]
        public readonly ProjectLanguages Languages;

        [DataMember]
        public readonly ProjectLanguageOptions LanguageOptions;

        [DataMember]
        public readonly ProjectMetadata Metadata;

        /// <summary>
        /// Independent of Languages.TargetLanguages, because the constructor neither copies nor
        /// compares them, so the two arrays can disagree and callers must keep them in step.
        /// </summary>
        [DataMember]
        public readonly string[] TargetLanguages;

        public GeneralProjectSettings(ProjectDescription description, ProjectLanguages languages, ProjectLanguageOptions languageOptions, ProjectMetadata metadata, string[] targetLanguages)
        {
            Description = description;
            Languages = languages;
            LanguageOptions = languageOptions;
            Metadata = metadata;
            TargetLanguages = targetLanguages;
        }
    }
}
