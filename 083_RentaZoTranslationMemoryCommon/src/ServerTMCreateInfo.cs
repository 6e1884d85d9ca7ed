/*
 * Wraps a TM creation description with a repository-query flag, optional permissions and an
 * offline-availability setting, and serializes them compactly. The form is a flag header, the
 * creation info, then the permissions object when flag 2 is set.
 */
using System;

using Bridarix.Utils.Serialization;

using RentaZo.Common.Security;


namespace RentaZo.TranslationMemory.Common
{
	[Serializable]
	public class ServerTMCreateInfo : ICompactSerializable
	{
		public TMCreateInfo CreateInfo;
		public bool CreateForRepoQuery;
		public IObjectPermissionDetailsCollection Permissions;
		/// <summary>
		/// Not part of the compact form, so an instance loaded from a buffer always has true here.
		/// </summary>
		public bool IsAvailableOffline = true;

		public ServerTMCreateInfo()
		{
		}

		public ServerTMCreateInfo(TMCreateInfo createInfo)
		{
			if (createInfo == null)
				throw new ArgumentNullException("createInfo");

			CreateInfo = createInfo;
		}

		// ICompactSerializable
		
		public void CompactSave(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf, false, false);		
		
			csh.SetFlag_Bool(CreateForRepoQuery, 1);
			csh.SetFlag_ObjectIsNotNull(Permissions, 2);

			csh.SaveFlags();
		
			// CreateInfo has no flag and is always written, so it must be set before saving; the
			// argument constructor enforces that.
			CreateInfo.CompactSave(buf);		
			if (Permissions != null)			
				buf.WriteBinary(Permissions);			
		}

		public ServerTMCreateInfo(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf);
			
			CreateForRepoQuery = csh.IsFlagSet(1);
			CreateInfo = new TMCreateInfo(buf);
			Permissions = csh.ReadObjectOrNull_IfFlagSet<IObjectPermissionDetailsCollection>(2);

			csh.GetSkipBytes_SkipToEndOfSkipRegion();
		}
		// END OF ICompactSerializable
	}
}
