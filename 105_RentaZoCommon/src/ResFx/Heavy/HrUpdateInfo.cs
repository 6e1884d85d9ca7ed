/*
 * HrUpdateInfo is a mutable set of fields for updating a heavy resource, serialized in the same
 * flag-header style as the other info types. Flag 1 is read-only and flags 2 to 6 mark the
 * optional strings; Name follows the header unconditionally, then the flagged strings, then the
 * subclass members. Directory and AuthorInfo are not part of an update. The name check happens
 * only in CompactSave, not at construction.
 */
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	public abstract class HrUpdateInfo
	{
		public string Name;

		public string Description;

		public string ClientID;

		public string ProjectID;

		public string DefaultDomain;

		public string DefaultSubject;

		public bool IsReadOnly;

		protected abstract void CompactSaveMembers(ByteBuffer buf);

		/// <summary>
		/// Unlike HrCreateInfo, the constructor accepts a null or empty name; the check is deferred
		/// to CompactSave.
		/// </summary>
		protected HrUpdateInfo(string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly)
		{
			Name = name;
			Description = description;
			ClientID = clientId;
			ProjectID = projectId;
			DefaultDomain = defaultDomain;
			DefaultSubject = defaultSubject;
			IsReadOnly = isReadOnly;
		}

		public void CompactSave(ByteBuffer buf)
		{
			// Saving fails here rather than writing a record without a name.
			if (string.IsNullOrEmpty(Name))
			{
				throw new Exception("Name can not be null or empty");
			}
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			// These flag numbers differ from those of HrCreateInfo and HrInfo, so buffers of one
			// type cannot be read as another.
			compactSerializationHelper.SetFlag_Bool(IsReadOnly, 1);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(Description, 2);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(ClientID, 3);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(ProjectID, 4);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(DefaultDomain, 5);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(DefaultSubject, 6);
			compactSerializationHelper.SaveFlags();
			// Written without a flag; the reader takes it straight after the header.
			buf.WriteString(Name);
			buf.WriteString_IfNotNullOrEmpty(Description);
			buf.WriteString_IfNotNullOrEmpty(ClientID);
			buf.WriteString_IfNotNullOrEmpty(ProjectID);
			buf.WriteString_IfNotNullOrEmpty(DefaultDomain);
			buf.WriteString_IfNotNullOrEmpty(DefaultSubject);
			CompactSaveMembers(buf);
		}

		protected HrUpdateInfo(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			// Reads mirror CompactSave field for field; changing one order without the other
			// misaligns every later field.
			IsReadOnly = compactSerializationHelper.IsFlagSet(1);
			Name = buf.ReadString();
			Description = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(2);
			ClientID = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(3);
			ProjectID = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(4);
			DefaultDomain = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(5);
			DefaultSubject = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(6);
			// Positions the buffer past the base region before a derived constructor reads its own
			// members.
			compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
		}
	}
}
