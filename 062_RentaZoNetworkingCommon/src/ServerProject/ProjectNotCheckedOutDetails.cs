/*
 * Reports that a user has not checked out a project, as alert type 5, storing the user guid, the
 * user name and the first deadline. The fingerprint depends only on the user, while the details
 * hash source adds the deadline. Alerts for one user therefore share a fingerprint but differ in
 * hash when the deadline changes, and the name is in neither.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.Networking.Common.ServerProject
{
	public class ProjectNotCheckedOutDetails : AlertDetailsBase
	{
		private readonly Guid userGuid;
		private readonly string userName;
		private readonly DateTime firstDeadline;

		public ProjectNotCheckedOutDetails(Guid userGuid, string userName, DateTime firstDeadline)
		{
			this.userGuid = userGuid;
			this.userName = userName;
			this.firstDeadline = firstDeadline;
		}

		public Guid UserGuid
		{
			get { return userGuid; }
		}

		public string UserName
		{
			get { return userName; }
		}

		public DateTime FirstDeadline
		{
			get { return firstDeadline; }
		}

		public override byte AlertType { get { return 5; } }

		public override byte[] GetFingerprintSource()
		{
			return GetFingerprintSource(userGuid);
		}

		public override byte[] GetDetailsHashSource()
		{
			return GetDetailsHashSource(userGuid, firstDeadline);
		}

		public static byte[] GetFingerprintSource(Guid userGuid)
		{
			return userGuid.ToByteArray();
		}

		public static byte[] GetDetailsHashSource(Guid userGuid, DateTime firstDeadline)
		{
			// The layout is 24 bytes: the user guid at 0, then the deadline's 8-byte ToBinary
			// value at 16, in machine byte order.
			byte[] source = new byte[16 + 8];
			userGuid.ToByteArray().CopyTo(source, 0);
			System.BitConverter.GetBytes(firstDeadline.ToBinary()).CopyTo(source, 16);
			return source;
		}

		public override void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
			s.SaveFlags();

			// The field order here must match the reads in the buffer constructor.
			buf.WriteGUID(userGuid);
			buf.WriteString(userName);
			buf.WriteDateTime(firstDeadline);
		}

		public ProjectNotCheckedOutDetails(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf);

			userGuid = buf.ReadGUID();
			userName = buf.ReadString();
			firstDeadline = buf.ReadDateTime();

			if (s.GetSkipBytes()) s.SkipToEndOfSkipRegion();
		}
	}
}
