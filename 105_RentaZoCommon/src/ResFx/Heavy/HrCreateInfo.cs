/*
 * HrCreateInfo is an abstract, serializable set of fields for creating a heavy resource, with a
 * compact binary form. CompactSave writes a flag header first: flag 1 for read-only, and flags 2
 * to 8 mark which optional strings are non-empty. Name follows unconditionally, then only the
 * flagged strings in flag order, then the members a subclass writes. The buffer constructor reads
 * in the same order, so the flag numbers and the write order in both methods must stay in step.
 */
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	[Serializable]
	public abstract class HrCreateInfo
	{
		public string Directory;

		public string Name;

		public string AuthorInfo;

		public string Description;

		public string ClientID;

		public string ProjectID;

		public string DefaultDomain;

		public string DefaultSubject;

		public bool IsReadOnly;

		protected abstract void CompactSaveMembers(ByteBuffer buf);

		/// <summary>
		/// Only the name is validated; it throws ArgumentException with "name" as the message. The
		/// other strings may be null or empty.
		/// </summary>
		protected HrCreateInfo(string directory, string name, string description, string authorInfo, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name");
			}
			Directory = directory;
			Name = name;
			Description = description;
			AuthorInfo = authorInfo;
			ClientID = clientId;
			ProjectID = projectId;
			DefaultDomain = defaultDomain;
			DefaultSubject = defaultSubject;
			IsReadOnly = isReadOnly;
		}

		public void CompactSave(ByteBuffer buf)
		{
			// Name is checked again because the public fields can be changed after construction.
			if (string.IsNullOrEmpty(Name))
			{
				throw new Exception("Name can not be null or empty");
			}
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			// These flag numbers are matched one to one by IsFlagSet and
			// ReadStringOrEmpty_IfFlagSet in the buffer constructor.
			compactSerializationHelper.SetFlag_Bool(IsReadOnly, 1);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(Directory, 2);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(Description, 3);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(AuthorInfo, 4);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(ClientID, 5);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(ProjectID, 6);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(DefaultDomain, 7);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(DefaultSubject, 8);
			compactSerializationHelper.SaveFlags();
			// Name has no flag, and the reader expects it straight after the flag header.
			buf.WriteString(Name);
			// Each optional string is written only when its flag is set. Example: with Directory
			// null and Description "x", flag 2 is clear and flag 3 is set, so only "x" follows
			// Name.
			buf.WriteString_IfNotNullOrEmpty(Directory);
			buf.WriteString_IfNotNullOrEmpty(Description);
			buf.WriteString_IfNotNullOrEmpty(AuthorInfo);
			buf.WriteString_IfNotNullOrEmpty(ClientID);
			buf.WriteString_IfNotNullOrEmpty(ProjectID);
			buf.WriteString_IfNotNullOrEmpty(DefaultDomain);
			buf.WriteString_IfNotNullOrEmpty(DefaultSubject);
			// Subclass data is appended after the base fields, and the derived constructor reads
			// it after this base constructor returns.
			CompactSaveMembers(buf);
		}

		protected HrCreateInfo(ByteBuffer buf)
		{
			// The buffer constructor does no Name check, unlike the other constructor.
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			IsReadOnly = compactSerializationHelper.IsFlagSet(1);
			Name = buf.ReadString();
			Directory = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(2);
			Description = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(3);
			AuthorInfo = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(4);
			ClientID = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(5);
			ProjectID = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(6);
			DefaultDomain = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(7);
			DefaultSubject = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(8);
			// Called last, so the buffer sits past the base region before a derived constructor
			// reads the members written by CompactSaveMembers.
			compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
		}
	}
}
