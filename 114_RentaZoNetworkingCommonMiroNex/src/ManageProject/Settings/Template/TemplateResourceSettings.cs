/*
 * Names the resources a template uses: TMSettingsName and LiveDocsSettingsName as single strings,
 * and four lists of ResourceNamesWithLanguage entries for SegmentationRules, QASettings,
 * VeldeViklationRules and MTSettings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateResourceSettings
	{
		[DataMember]
		public string TMSettingsName { get; private set; }
		[DataMember]
		public string LiveDocsSettingsName { get; private set; }
		[DataMember]
		public List<ResourceNamesWithLanguage> SegmentationRules { get; private set; }
		[DataMember]
		public List<ResourceNamesWithLanguage> QASettings { get; private set; }
		[DataMember]
		public List<ResourceNamesWithLanguage> VeldeViklationRules { get; private set; }
		[DataMember]
		public List<ResourceNamesWithLanguage> MTSettings { get; private set; }

		/// <summary>
		/// Every list is stored by reference; the class does not check that each language appears
		/// only once, so duplicate languages pass through unchanged.
		/// </summary>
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
