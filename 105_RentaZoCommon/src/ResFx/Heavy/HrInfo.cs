/*
 * HrInfo describes an existing heavy resource with read-only fields: Guid, name, directory,
 * descriptive strings, a read-only flag and an intact flag. Its compact form uses the same
 * flag-header scheme as HrCreateInfo. Flag 1 is read-only, flag 2 is intact, and flags 3 to 9 mark
 * the optional strings; Guid and Name follow the header, then the flagged strings, then the
 * subclass members. The buffer constructor mirrors this order and can replace the stored directory
 * with one the caller supplies. Version is not part of the compact form.
 */
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.Common.ResFx.Heavy
{
	public abstract class HrInfo : IIdentifiableSupportName, IIdentifiable, ISupportName, ICompactSerializable, IDirectoryBased
	{
		public readonly Guid Guid;

		/// <summary>
		/// The initialiser is the value an instance gets when built from a buffer, since
		/// CompactSave never writes Version; the first constructor sets it from its parameter.
		/// </summary>
		public readonly int Version = 1;

		public readonly string Name;

		public readonly string Directory;

		public readonly string AuthorInfo;

		public readonly string Description;

		public readonly string ClientID;

		public readonly string ProjectID;

		public readonly string DefaultDomain;

		public readonly string DefaultSubject;

		public readonly bool IsReadOnly;

		/// <summary>
		/// Both constructors overwrite this default: one from its parameter, the other from flag 2.
		/// </summary>
		public readonly bool IsIntact = true;

		/// <summary>
		/// The explicit interface members expose the same readonly fields through IIdentifiable,
		/// ISupportName and IDirectoryBased.
		/// </summary>
		Guid IIdentifiable.Guid => Guid;

		string ISupportName.Name => Name;

		string IDirectoryBased.Directory => Directory;

		public abstract bool MatchesCurrentVersion();

		/// <summary>
		/// Only null is rejected for name; an empty name is accepted here, unlike in HrCreateInfo.
		/// </summary>
		protected HrInfo(Guid guid, int version, string directory, string name, string description, string authorInfo, string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly, bool isIntact)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}
			Guid = guid;
			Version = version;
			Name = name;
			Directory = directory;
			Description = description;
			AuthorInfo = authorInfo;
			ClientID = clientId;
			ProjectID = projectId;
			DefaultDomain = defaultDomain;
			DefaultSubject = defaultSubject;
			IsReadOnly = isReadOnly;
			IsIntact = isIntact;
		}

		public override string ToString()
		{
			return $"Guid: {Guid}, Version: {Version}, Name: {Name}, Directory: {Directory}, AuthorInfo: {AuthorInfo}, Description: {Description}, ClientId: {ClientID}, ProjectId: {ProjectID}, DefaultDomain: {DefaultDomain}, DefaultSubject: {DefaultSubject}, IsReadOnly: {IsReadOnly}, IsIntact: {IsIntact}";
		}

		/// <summary>
		/// The base implementation does nothing; subclasses override it to take over properties
		/// from the given info.
		/// </summary>
		public virtual void CopyPropertiesAfterUpdateFromEngine(HrInfo info)
		{
		}

		protected abstract void CompactSaveMembers(ByteBuffer buf);

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, false, false);
			compactSerializationHelper.SetFlag_Bool(IsReadOnly, 1);
			// Intact takes flag 2, so the optional-string flags start at 3, one higher than in
			// HrCreateInfo.
			compactSerializationHelper.SetFlag_Bool(IsIntact, 2);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(Directory, 3);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(Description, 4);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(AuthorInfo, 5);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(ClientID, 6);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(ProjectID, 7);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(DefaultDomain, 8);
			compactSerializationHelper.SetFlag_StringIsNotNullOrEmpty(DefaultSubject, 9);
			compactSerializationHelper.SaveFlags();
			// Guid goes between the flag header and Name, and the reader takes it in the same
			// place.
			buf.WriteGUID(Guid);
			buf.WriteString(Name);
			buf.WriteString_IfNotNullOrEmpty(Directory);
			buf.WriteString_IfNotNullOrEmpty(Description);
			buf.WriteString_IfNotNullOrEmpty(AuthorInfo);
			buf.WriteString_IfNotNullOrEmpty(ClientID);
			buf.WriteString_IfNotNullOrEmpty(ProjectID);
			buf.WriteString_IfNotNullOrEmpty(DefaultDomain);
			buf.WriteString_IfNotNullOrEmpty(DefaultSubject);
			CompactSaveMembers(buf);
		}

		protected HrInfo(ByteBuffer buf, string directoryOverride = null)
		{
			CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
			IsReadOnly = compactSerializationHelper.IsFlagSet(1);
			IsIntact = compactSerializationHelper.IsFlagSet(2);
			Guid = buf.ReadGUID();
			Name = buf.ReadString();
			// The stored directory is always read, even when it is overridden, so the buffer
			// position stays right for the fields after it.
			Directory = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(3);
			// Only null means no override. An override of "D:\b" replaces a stored "C:\a", and an
			// empty-string override also replaces it.
			if (directoryOverride != null)
			{
				Directory = directoryOverride;
			}
			Description = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(4);
			AuthorInfo = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(5);
			ClientID = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(6);
			ProjectID = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(7);
			DefaultDomain = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(8);
			DefaultSubject = compactSerializationHelper.ReadStringOrEmpty_IfFlagSet(9);
			// Leaves the buffer past the base region for a derived constructor to read its own
			// members.
			compactSerializationHelper.GetSkipBytes_SkipToEndOfSkipRegion();
		}
	}
}
