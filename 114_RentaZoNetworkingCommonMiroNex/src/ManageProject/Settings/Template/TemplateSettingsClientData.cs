/*
 * Packs a template's name, its TemplateSettings and a ProjectSettings object into one data
 * contract, so both settings trees travel together under the template name.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Common.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums;
using RentaZo.Networking.Common.MiroNex.Resources.Termbases.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateSettingsClientData
	{
		[DataMember]
		public string TemplateName { get; private set; }
		[DataMember]
		public TemplateSettings TemplateSettings { get; private set; }
		[DataMember]
		public ProjectSettings ProjectSettings { get; private set; }

		/// <summary>
		/// The name is not compared with anything inside the settings objects; a null or empty name
		/// is stored as given.
		/// </summary>
		public TemplateSettingsClientData(string templateName, TemplateSettings templateSettings, ProjectSettings projectSettings)
		{
			TemplateName = templateName;
			TemplateSettings = templateSettings;
			ProjectSettings = projectSettings;
		}
	}
}
