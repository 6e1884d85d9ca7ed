/*
 * Data contract for a user group: identity, text, language pairs, origin, member Guids and three
 * state flags, all set through one constructor.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Common {
	using System;

	using System.Runtime.Serialization;
	using RentaZo.Networking.Common.MiroNex.Admin.Users.Enums;
	using RentaZo.Networking.Common.MiroNex.Common;

	[DataContract]
	public class Group {
		[DataMember]
		public Guid Id { get; private set; }
		[DataMember]
		public String Name { get; private set; }
		[DataMember]
		public String Description { get; private set; }
		[DataMember]
		public LanguagePair[] LanguagePairs { get; private set; }
		[DataMember]
		public OriginType Origin { get; private set; }
		[DataMember]
		public Guid[] Members { get; private set; }
		[DataMember]
		public Boolean IsSubvendorGroup { get; private set; }
		/// <summary>
		/// IsDeactivated and IsDisabled are separate flags, and nothing here ties one to the other.
		/// </summary>
		[DataMember]
		public bool IsDeactivated { get; private set; }
		[DataMember]
		public bool IsDisabled { get; private set; }

		/// <summary>
		/// The arrays are stored by reference, so a caller that later changes LanguagePairs or
		/// Members also changes the group. The last three bools are positional and easy to swap.
		/// </summary>
		public Group(Guid id, String name, String description, LanguagePair[] languagePairs, OriginType origin, Guid[] members, Boolean isSubvendorGroup, bool isDeactivated, bool isDisabled) {
			Id = id;
			Name = name;
			Description = description;
			LanguagePairs = languagePairs;
			Origin = origin;
			Members = members;
			IsSubvendorGroup = isSubvendorGroup;
			IsDeactivated = isDeactivated;
			IsDisabled = isDisabled;
		}
	}
}
