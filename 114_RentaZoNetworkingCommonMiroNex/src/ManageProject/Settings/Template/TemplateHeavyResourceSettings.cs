/*
 * Gathers the four per-resource template objects, TemplateTMSettings, TemplateTBSettings,
 * TemplateLiveDocsSettings and TemplateMuseSettings, into the single HeavyResources member of
 * TemplateSettings.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateHeavyResourceSettings
	{
		[DataMember]
		public TemplateTMSettings TMSettings { get; private set; }
		[DataMember]
		public TemplateTBSettings TBSettings { get; private set; }
		[DataMember]
		public TemplateLiveDocsSettings LiveDocsSettings { get; private set; }
		[DataMember]
		public TemplateMuseSettings MuseSettings { get; private set; }

		/// <summary>
		/// References are stored as passed; a missing group stays null rather than being replaced
		/// by an empty settings object.
		/// </summary>
		public TemplateHeavyResourceSettings(TemplateTMSettings tMSettings, TemplateTBSettings tBSettings, TemplateLiveDocsSettings liveDocsSettings, TemplateMuseSettings museSettings)
		{
			TMSettings = tMSettings;
			TBSettings = tBSettings;
			LiveDocsSettings = liveDocsSettings;
			MuseSettings = museSettings;
		}
	}
}
