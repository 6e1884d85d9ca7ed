/*
 * Reports slow progress by one user in one role across a set of documents or divisions, as alert
 * type 7, with segment word counts and the last deadline. The fingerprint uses only the role and
 * the user, so repeated alerts for the same person and role share it. The details hash source also
 * takes the document guids, five word counts and the deadline. CompactSave and the buffer
 * constructor handle the fields in one fixed order.
 */
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.Networking.Common.ServerProject
{
	public class SlowProgressDetails : AlertDetailsBase
	{
		private readonly Guid userGuid;
		private readonly string userName;
		private readonly List<DocumentOrDivisionAlertSourceInfo> documents;
		private readonly ushort roleId;
		private readonly SegmentCounts segmentStatistics;
		private readonly DateTime lastDeadline;

		public SlowProgressDetails(Guid userGuid, string userName, List<DocumentOrDivisionAlertSourceInfo> documents, ushort roleId, SegmentCounts segmentStatistics, DateTime lastDeadline)
		{
			this.userGuid = userGuid;
			this.userName = userName;
			this.documents = documents;
			this.roleId = roleId;
			this.segmentStatistics = segmentStatistics;
			this.lastDeadline = lastDeadline;
		}

		public Guid UserGuid
		{
			get { return userGuid; }
		}

		public string UserName
		{
			get { return userName; }
		}

		public List<DocumentOrDivisionAlertSourceInfo> Documents
		{
			get { return documents; }
		}

		public ushort RoleId
		{
			get { return roleId; }
		}

		public SegmentCounts SegmentStatistics
		{
			get { return segmentStatistics; }
		}

		public DateTime LastDeadline
		{
			get { return lastDeadline; }
		}

		public override byte AlertType { get { return 7; } }

		public override byte[] GetFingerprintSource()
		{
			return GetFingerprintSource(userGuid, roleId);
		}

		public override byte[] GetDetailsHashSource()
		{
			// Document guids are taken in list order without sorting, so reordering the same
			// documents changes the bytes.
			return GetDetailsHashSource(userGuid, roleId, documents.Select(d => d.DocumentOrDivisionGuid).ToList(), segmentStatistics, lastDeadline);
		}

		public static byte[] GetFingerprintSource(Guid userGuid, ushort roleId)
		{
			// The layout is 18 bytes: the role at 0 (2 bytes) and the user guid at 2.
			byte[] source = new byte[16 + 2];
			System.BitConverter.GetBytes(roleId).CopyTo(source, 0);
			userGuid.ToByteArray().CopyTo(source, 2);
			return source;
		}

		public static byte[] GetDetailsHashSource(Guid userGuid, ushort roleId, List<Guid> documentOrDivisionGuids,
			SegmentCounts segmentStatistics, DateTime lastDeadline)
		{
			// The size is the role, the user guid, 16 bytes per document, 20 for five 4-byte word
			// counts and 8 for the deadline. For two documents it is 2 + 16 + 32 + 20 + 8 = 78
			// bytes, with the counts starting at 50 and the deadline at 70.
			byte[] source = new byte[2 + 16 + (documentOrDivisionGuids.Count * 16) + 20 + 8];
			System.BitConverter.GetBytes(roleId).CopyTo(source, 0);
			userGuid.ToByteArray().CopyTo(source, 2);
			int index = 2 + 16;
			foreach (Guid guid in documentOrDivisionGuids)
			{
				guid.ToByteArray().CopyTo(source, index);
				index += 16;
			}
			// Each count advances the index by 4, which fills the 20 bytes reserved above.
			System.BitConverter.GetBytes(segmentStatistics.WordsAll).CopyTo(source, index);
			index += 4;
			System.BitConverter.GetBytes(segmentStatistics.WordsLocked).CopyTo(source, index);
			index += 4;
			System.BitConverter.GetBytes(segmentStatistics.WordsConfirmed).CopyTo(source, index);
			index += 4;
			System.BitConverter.GetBytes(segmentStatistics.WordsReviewer1Confirmed).CopyTo(source, index);
			index += 4;
			System.BitConverter.GetBytes(segmentStatistics.WordsProofread).CopyTo(source, index);
			index += 4;
			System.BitConverter.GetBytes(lastDeadline.ToBinary()).CopyTo(source, index);
			return source;
		}

		public override void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
			s.SaveFlags();

			buf.WriteGUID(userGuid);
			buf.WriteString(userName);
			buf.CompactSaveArray(documents, false);
			buf.WriteNByteUint(2, roleId);
			// The segment counts write their own compact form, which the SegmentCounts buffer
			// constructor reads back.
			segmentStatistics.CompactSave(buf);
			buf.WriteDateTime(lastDeadline);
		}

		public SlowProgressDetails(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf);

			userGuid = buf.ReadGUID();
			userName = buf.ReadString();
			documents = buf.CreateAndCompactLoadArray(false, b => new DocumentOrDivisionAlertSourceInfo(b)).ToList();
			roleId = (ushort)buf.ReadNByteUint(2);
			segmentStatistics = new SegmentCounts(buf);
			lastDeadline = buf.ReadDateTime();

			if (s.GetSkipBytes()) s.SkipToEndOfSkipRegion();
		}
	}
}
