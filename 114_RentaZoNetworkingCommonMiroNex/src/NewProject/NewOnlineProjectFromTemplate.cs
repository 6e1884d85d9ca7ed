/*
 * Describes a new project built from a parent template: the project's own properties and metadata,
 * whether to prefer the template's naming rule, and two user-removal flags.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.NewProject
{
	[DataContract]
	public class NewOnlineProjectFromTemplate
	{
		[DataMember]
		public Guid ParentTemplateGuid { get; set; }

		[DataMember]
		public bool PreferTemplateNamingRule { get; set; }

		[DataMember]
		public ProjectProperties Properties { get; set; }

		[DataMember]
		public ProjectMetadata Metadata { get; set; }

		/// <summary>
		/// IsRequired = false lets a message lacking this member still deserialize; since
		/// constructors do not run then, the flag keeps its default of false.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool RemoveAllUsers { get; set; }

		[DataMember(IsRequired = false)]
		public bool RemoveUsersWithoutLanguages { get; set; }

		public NewOnlineProjectFromTemplate(
			Guid parentTemplateGuid,
			bool preferTemplateNamingRule,
			ProjectProperties properties,
			ProjectMetadata metadata,
			bool removeAllUsers,
			bool removeUsersWithoutLanguages)
		{
			ParentTemplateGuid = parentTemplateGuid;
			PreferTemplateNamingRule = preferTemplateNamingRule;
			Properties = properties;
			Metadata = metadata;
			RemoveAllUsers = removeAllUsers;
			RemoveUsersWithoutLanguages = removeUsersWithoutLanguages;
		}
	}
}
