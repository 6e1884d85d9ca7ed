/*
 * Holds the users taking part in automatic assignment for one language code and role id, plus a
 * user record of id and name. The abstract class round-trips through a compact byte format, so the
 * field order in CompactSave must match the ByteBuffer constructor. Its attributes register two
 * subclasses for DataContract and XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
	[KnownType(typeof(ProjectUserDistributeEvenlyAutoAssignInfo))]
	[KnownType(typeof(ProjectUserFirstAcceptAutoAssignInfo))]
	[XmlInclude(typeof(ProjectUserDistributeEvenlyAutoAssignInfo))]
	[XmlInclude(typeof(ProjectUserFirstAcceptAutoAssignInfo))]
	public abstract class ProjectUserAutoAssignInfoForRoleAndLang
	{
		public abstract ProjectUserAutoAssignModes AutoAssignMode { get; }

		public virtual void CompactSave(ByteBuffer buf)
		{
			// Written in order: flags, language code, role id as a compact number, then the users
			// as a GUID and a name each; a null name is written as an empty string.
			CompactSerializationHelper csHelper = new CompactSerializationHelper(buf, false);
			csHelper.SaveFlags();
			buf.WriteString(LanguageCode);
			buf.WriteCompactNumber(RoleId);
			buf.CompactSaveArray<ProjectUserInfo>(Users, false, delegate(ProjectUserInfo u, ByteBuffer b)
			{
				b.WriteGUID(u.UserGuid);
				b.WriteString(u.UserName ?? "");
			});
		}

		protected ProjectUserAutoAssignInfoForRoleAndLang(ByteBuffer buf)
		{
			CompactSerializationHelper csHelper = new CompactSerializationHelper(buf);
			LanguageCode = buf.ReadString();
			RoleId = (ushort)buf.ReadCompactNumber();
			Users = new List<ProjectUserInfo>(buf.CreateAndCompactLoadArray(false, delegate(ByteBuffer b)
			{
				return new ProjectUserInfo(
					buf.ReadGUID(),
					buf.ReadString()); ;
			}));
			// If the flags mark a skip region, bytes after the known fields are skipped.
			if (csHelper.GetSkipBytes())
				csHelper.SkipToEndOfSkipRegion();
		}

		public ProjectUserAutoAssignInfoForRoleAndLang(string languageCode, ushort assignmentRole, List<ProjectUserInfo> users)
		{
			this.LanguageCode = languageCode;
			this.RoleId = assignmentRole;
			// A null list becomes empty; a given list is kept by reference, not copied.
			if (users == null)
				users = new List<ProjectUserInfo>();
			this.Users = users;
		}

		public readonly string LanguageCode;
		public readonly ushort RoleId;
		public readonly List<ProjectUserInfo> Users;

		public void SetUsers(IEnumerable<ProjectUserInfo> users)
		{
			Users.Clear();
			Users.AddRange(users);
		}
	}

	[Serializable]
	public class ProjectUserInfo
	{
		public Guid UserGuid;
		public string UserName;

		public ProjectUserInfo(string userName)
			: this(Guid.Empty, userName) { }

		public ProjectUserInfo(Guid userGuid, string userName)
		{
			this.UserGuid = userGuid;
			this.UserName = userName;
		}
	}
}
