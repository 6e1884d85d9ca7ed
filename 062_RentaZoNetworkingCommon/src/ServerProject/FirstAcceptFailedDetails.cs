/*
 * Reports a failed first accept for one document or division and role, as alert type 4. The
 * fingerprint and the details hash source share the same 18-byte layout. The static overload lets
 * callers build the fingerprint from a guid and a role without an instance.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Text;

namespace RentaZo.Networking.Common.ServerProject
{
	public class FirstAcceptFailedDetails : AlertDetailsBase
	{
		private readonly DocumentOrDivisionAlertSourceInfo document;
		private readonly ushort roleId; //source, target-x.

		public FirstAcceptFailedDetails(DocumentOrDivisionAlertSourceInfo document, ushort roleId)
		{
			this.document = document;
			this.roleId = roleId;
		}

		public DocumentOrDivisionAlertSourceInfo Document
		{
			get { return document; }
		}

		public ushort RoleId
		{
			get { return roleId; }
		}

		public override byte AlertType { get { return 4; } }

		public override byte[] GetFingerprintSource()
		{
			return GetFingerprintSource(document.DocumentOrDivisionGuid, roleId);
		}

		public override byte[] GetDetailsHashSource()
		{
			// The document guid sits at 0 and the role at 16, the reverse of the role-first order
			// used by the deadline and slow-progress layouts.
			byte[] source = new byte[16 + 2];
			document.DocumentOrDivisionGuid.ToByteArray().CopyTo(source, 0);
			BitConverter.GetBytes(roleId).CopyTo(source, 16);
			return source;
		}

		public static byte[] GetFingerprintSource(Guid documentGuid, ushort roleId)
		{
			byte[] source = new byte[16 + 2];
			documentGuid.ToByteArray().CopyTo(source, 0);
			BitConverter.GetBytes(roleId).CopyTo(source, 16);
			return source;
		}

		public override void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf, false, false);
			s.SaveFlags();

			// The buffer constructor reads the document and then the 2-byte role, so these writes
			// must stay in this order.
			document.CompactSave(buf);
			buf.WriteNByteUint(2, roleId);
		}

		public FirstAcceptFailedDetails(ByteBuffer buf)
		{
			CompactSerializationHelper s = new CompactSerializationHelper(buf);

			document = new DocumentOrDivisionAlertSourceInfo(buf);
			roleId = (ushort)buf.ReadNByteUint(2);

			if (s.GetSkipBytes()) s.SkipToEndOfSkipRegion();
		}
	}
}
