/*
 * Keeps auto-assignment entries for a server project, one per target language and role, and copies
 * them into a project template container as auto-assign records and per-user language and role
 * lists. The entries sit in one private list; the indexers read it by language and role, by
 * language, by role or by member Guid, and the setter and removal methods change the list or the
 * member lists inside its entries in place. Binary serialization packs the compact form into one
 * byte array and unpacks it through the ByteBuffer constructor. Small serializable classes for
 * automation flags and report options follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class ServerProjectAutoAssignInfoCollection : IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang>, Bridarix.Utils.Serialization.ICompactSerializable, System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// Passes a null sequence, so the collection starts empty.
		/// </summary>
		public ServerProjectAutoAssignInfoCollection(): this((IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang>)null)
		{
		}

		/// <summary>
		/// The initializer runs for every constructor; the ByteBuffer constructor then replaces the
		/// list with the loaded entries.
		/// </summary>
		private readonly List<ProjectMemberAutoAssignInfoForRoleAndLang> items = new List<ProjectMemberAutoAssignInfoForRoleAndLang>();

		public ServerProjectAutoAssignInfoCollection(IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang> items)
		{
			if (items != null) 
			{
				foreach (ProjectMemberAutoAssignInfoForRoleAndLang ai in items) this.items.Add(ai);
			}
		}

		public ProjectMemberAutoAssignInfoForRoleAndLang this[string targetLangCode, ushort assignmentRole]
		{
			get
			{
				// Returns null when nothing matches; SingleOrDefault throws if more than one entry
				// has the same language and role.
				return items.SingleOrDefault(ai => ai.LanguageCode.Equals(targetLangCode) && ai.RoleId.Equals(assignmentRole));
			}
			set
			{
				// Any entry for the pair is dropped first, so assigning a value whose Members is
				// null removes the pair. The value is stored as given, and later lookups match on
				// its own LanguageCode and RoleId.
				items.RemoveAll(x => x.LanguageCode == targetLangCode && x.RoleId == assignmentRole);
				if (value.Members != null)
				{
					items.Add(value);
				}
			}
		}

		public IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang> this[string targetLangCode]
		{
			get
			{
				// The query is deferred, so it reflects the list when it is enumerated, not when
				// the indexer is read.
				return items.Where(ai => ai.LanguageCode.Equals(targetLangCode));
			}
		}

		public IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang> this[ushort assignmentRole]
		{
			get
			{
				return items.Where(ai => ai.RoleId == assignmentRole);
			}
		}

		public IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang> this[Guid memberGuid]
		{
			get
			{
				// Yields every entry in any language or role that lists the member.
				return items.Where(ai => ai.Members.Any(u => u.MemberGuid.Equals(memberGuid)));
			}
		}

		public void Clear()
		{
			items.Clear();
		}

		public bool RemoveUsers(IEnumerable<Guid> usersToRemove)
		{
			int removed = 0;
			// Repeated Guids in the input collapse, and each member check is a hash lookup.
			HashSet<Guid> usersToRemoveHs = new HashSet<Guid>(usersToRemove);
			foreach (ProjectMemberAutoAssignInfoForRoleAndLang ai in items)
			{
				// Counts removals across all entries: a user in two entries gives 2 and a true
				// result. Entries left with no members stay in the list.
				removed += ai.Members.RemoveAll(u => usersToRemoveHs.Contains(u.MemberGuid));
			}
			return removed > 0;
		}

		public void RemoveUserFromRole(Guid userToRemove, ushort role)
		{
			// Affects entries for this role in every language.
			foreach (ProjectMemberAutoAssignInfoForRoleAndLang ai in items.Where(x => x.RoleId == role))
			{
				ai.Members.RemoveAll(u => u.MemberGuid == userToRemove);
			}
		}

		public void SaveIntoContainer(RentaZo.TranslationEnvironment.ProjectTemplate.ProjectSpecificValueContainer container)
		{
			// Only languages listed in the container are copied, so the list must hold at least
			// one.
			if (container.TargetLanguageCodes == null || container.TargetLanguageCodes.Count == 0)
				throw new ArgumentException("Null or empty target language code list.", "container");

			// Both lists are cleared, so afterwards the container reflects only this collection.
			container.Users.AutoAssignInfo.Clear();
			container.Users.ProjectUsers.Clear();
			Dictionary<Guid, TemplateUserInfo> user2info = new Dictionary<Guid, TemplateUserInfo>();

			foreach (string langCode in container.TargetLanguageCodes)
			{
				foreach (ProjectMemberAutoAssignInfoForRoleAndLang ai in this[langCode])
				{
					// Entries with any other mode add no auto-assign record, but their members are
					// still added as users.
					if (ai.AutoAssignMode == ProjectMemberAutoAssignModes.EvenAssignment)
					{
						container.Users.AutoAssignInfo.Add(new TemplateUserDistributeEvenlyAutoAssignInfo() { LanguageCode = langCode, RoleId = ai.RoleId });
					}
					else if (ai.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept)
					{
						container.Users.AutoAssignInfo.Add(new TemplateUserFirstAcceptAutoAssignInfo() { LanguageCode = langCode, RoleId = ai.RoleId });
					}
					else if (ai.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing)
					{
						container.Users.AutoAssignInfo.Add(new TemplateUserGroupSourcingAutoAssignInfo() { LanguageCode = langCode, RoleId = ai.RoleId });
					}

					foreach (ProjectMemberInfo member in ai.Members)
					{
						TemplateUserLanguageAndRole lang_role = new TemplateUserLanguageAndRole() { LanguageCode = langCode, RoleId = ai.RoleId };

						// Merges a user across entries. A user in "de" with role 1 and in "fr"
						// with role 2 becomes one record with two language and role pairs, and its
						// name comes from the first entry met.
						if (user2info.ContainsKey(member.MemberGuid))
						{
							user2info[member.MemberGuid].LanguagesAndRoles.Add(lang_role);
						}
						else
						{
							user2info.Add(member.MemberGuid, new TemplateUserInfo()
							{
								UserName = member.MemberName,
								UserGuid = member.MemberGuid,
								LanguagesAndRoles = new List<TemplateUserLanguageAndRole>() { lang_role }
							});
						}
					}
				}
			}

			foreach (TemplateUserInfo ti in user2info.Values) 
			{
				container.Users.ProjectUsers.Add(ti);
			}
		}
		#region IEnumerable<ProjectMemberAutoAssignInfoForRoleAndLang> Members

		public IEnumerator<ProjectMemberAutoAssignInfoForRoleAndLang> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		#endregion

		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// The whole collection goes under a single key, and the matching constructor reads
			// that key back.
			info.AddValue("compactbytes", Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(this));
		}

		public ServerProjectAutoAssignInfoCollection(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: this(new Bridarix.Utils.Serialization.ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
		{
		}

		#region ICompactSerializable Members

		public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
		{
			// SaveFlags is written before the array, which is the order the loading constructor
			// reads them in.
			Bridarix.Utils.Serialization.CompactSerializationHelper helper = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf, false, false);

			helper.SaveFlags();

			// Each entry is preceded by its AutoAssignMode byte, which the loader uses to pick the
			// concrete type.
			buf.CompactSaveHeterogeneousArray(items, false, ai => (byte)ai.AutoAssignMode, (ai, b) => ai.CompactSave(b));
		}

		public ServerProjectAutoAssignInfoCollection(Bridarix.Utils.Serialization.ByteBuffer buf)
		{
			items = new List<ProjectMemberAutoAssignInfoForRoleAndLang>();
			Bridarix.Utils.Serialization.CompactSerializationHelper helper = new Bridarix.Utils.Serialization.CompactSerializationHelper(buf);

			items = new List<ProjectMemberAutoAssignInfoForRoleAndLang>(
				buf.CreateAndCompactLoadHeterogeneousArray<ProjectMemberAutoAssignInfoForRoleAndLang>(
				false,
				(b, aiType) =>
				{
					// Unknown mode bytes produce null, and the Where below drops those entries.
					switch ((ProjectMemberAutoAssignModes)aiType)
					{
						case ProjectMemberAutoAssignModes.EvenAssignment:
							return new ProjectUserDistributeEvenlyAutoAssignInfo(b);
						case ProjectMemberAutoAssignModes.FirstAccept:
							return new ProjectUserFirstAcceptAutoAssignInfo(b);
						case ProjectMemberAutoAssignModes.GroupSourcing:
							return new ProjectUserGroupSourcingAutoAssignInfo(b);
						default:
							return (ProjectMemberAutoAssignInfoForRoleAndLang)null;
					}
				}).Where(x => x != null));

			// When the helper reports a skip region, reading continues from its end.
			if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
		}

		#endregion
	}

	[Serializable]
	public class ServerProjectAutomationInfo
	{
		public bool TurnedOff;

		/// <summary>
		/// OptionalField lets data written without this field still deserialize, and the flag is
		/// then false.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public bool HasExportAction;

		public ServerProjectAutomationInfo(bool turnedOff, bool hasExportAction)
		{
			this.TurnedOff = turnedOff;
			this.HasExportAction = hasExportAction;
		}
	}

	[Serializable]
	public class ServerProjectGetReportOptions
	{
		public Guid ServerProjectID;
		public Guid ReportID;
		public string[] LanguageCodes; // the languages of the older cached report overview (GetCachedReport)
	}

	[Serializable]
	public class ServerProjectListReportOptions
	{
		public Guid ServerProjectID;
		public bool GetReportsOfDocuments = false;
	}
}
