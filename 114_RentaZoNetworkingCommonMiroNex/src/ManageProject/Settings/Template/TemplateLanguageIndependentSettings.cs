/*
 * Keeps template settings grouped as language independent: two settings held as strings and three
 * string lists, in one data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class TemplateLanguageIndependentSettings
	{
		[DataMember]
		public string LQASettings { get; private set; }
		[DataMember]
		public string FontSubstitutionSettings { get; private set; }
		[DataMember]
		public List<string> ExportPathRules { get; private set; }
		[DataMember]
		public List<string> NonTranslatables { get; private set; }
		[DataMember]
		public List<string> FilterConfigurations { get; private set; }

		/// <summary>
		/// The three lists are stored by reference, not copied, so the caller and this object share
		/// them; adding to a list after construction changes what a later serialization writes.
		/// </summary>
		public TemplateLanguageIndependentSettings(string lQASettings, string fontSubstitutionSettings, List<string> exportPathRules, List<string> nonTranslatables, List<string> filterConfigurations)
		{
			LQASettings = lQASettings;
			FontSubstitutionSettings = fontSubstitutionSettings;
			ExportPathRules = exportPathRules;
			NonTranslatables = nonTranslatables;
			FilterConfigurations = filterConfigurations;
		}
	}
}
