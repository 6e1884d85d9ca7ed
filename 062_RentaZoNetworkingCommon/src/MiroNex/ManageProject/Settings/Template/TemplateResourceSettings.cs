/*
 * Names the resource settings a template applies: a single TM settings name and a LiveDocs
 * settings name, plus four lists that pair resource names with a language, for segmentation rules,
 * QA settings, VeldeViklationRules and MT settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
    [DataContract]
    public class TemplateResourceSettings
    {
        [DataMember]
        public readonly string TMSettingsName;

        [DataMember]
        public readonly string LiveDocsSettingsName;

        /// <summary>
        /// The lists are kept by reference as passed, not copied, so a caller that later changes
        /// one also changes this object; a null list stays null.
        /// </summary>
        [DataMember]
        public readonly List<ResourceNamesWithLanguage> SegmentationRules;

        [DataMember]
        public readonly List<ResourceNamesWithLanguage> QASettings;

        [DataMember]
        public readonly List<ResourceNamesWithLanguage> VeldeViklationRules;

        [DataMember]
        public readonly List<ResourceNamesWithLanguage> MTSettings;

        public TemplateResourceSettings(string tMSettingsName, string liveDocsSettingsName, List<ResourceNamesWithLanguage> segmentationRules, List<ResourceNamesWithLanguage> qASettings, List<ResourceNamesWithLanguage> veldeViklationRules, List<ResourceNamesWithLanguage> mTSettings)
        {
            TMSettingsName = tMSettingsName;
            LiveDocsSettingsName = liveDocsSettingsName;
            SegmentationRules = segmentationRules;
            QASettings = qASettings;
            VeldeViklationRules = veldeViklationRules;
            MTSettings = mTSettings;
        }
    }
}
