using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// A user or a (subvendor) group taking part in a project role's auto-assignment.
	/// </summary>
	[Serializable]
	public class ProjectMemberInfo : ICompactSerializable
	{
		public Guid MemberGuid;
		public string MemberName;
		public bool MemberIsSubvendorGroup;

		public ProjectMemberInfo()
		{
		}

		public ProjectMemberInfo(Guid memberGuid, string memberName, bool memberIsSubvendorGroup)
		{
			MemberGuid = memberGuid;
			MemberName = memberName;
			MemberIsSubvendorGroup = memberIsSubvendorGroup;
		}

		/// <summary>A local project's member: a user known by name only (120's local project users).</summary>
		public ProjectMemberInfo(string memberName) : this(Guid.Empty, memberName, false)
		{
		}

		/// <summary>
		/// Reads what CompactSave writes: guid, name, group flag.
		/// </summary>
		public ProjectMemberInfo(ByteBuffer buf)
		{
			MemberGuid = buf.ReadGUID();
			MemberName = buf.ReadString();
			MemberIsSubvendorGroup = buf.ReadByte() != 0;
		}

		public void CompactSave(ByteBuffer buf)
		{
			buf.WriteGUID(MemberGuid);
			buf.WriteString(MemberName);
			buf.WriteByte(MemberIsSubvendorGroup ? (byte)1 : (byte)0);
		}
	}
}
