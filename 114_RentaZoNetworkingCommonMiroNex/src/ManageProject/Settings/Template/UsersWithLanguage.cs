/*
 * Ties a language string to an optional auto assign mode and a list of user strings; this is the
 * entry type TemplateUsers holds.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
	[DataContract]
	public class UsersWithLanguage
	{
		[DataMember]
		public string Language { get; private set; }

		/// <summary>
		/// Nullable, so the absence of a mode can be stored as null, distinct from every
		/// ProjectMemberAutoAssignMode value.
		/// </summary>
		[DataMember]
		public ProjectMemberAutoAssignMode? AutoAssignMode { get; private set; }

		[DataMember]
		public List<string> Users { get; private set; }

		public UsersWithLanguage(string language, ProjectMemberAutoAssignMode? autoAssignMode, List<string> users)
		{
			Language = language;
			AutoAssignMode = autoAssignMode;
			Users = users;
		}
	}
}
