/*
 * Serializes a server's reply to a quick document sync: failure flag, document id, optional
 * timestamp, optional row results, and two optional trailing fields. CompactSave writes a flag
 * header first, then the fields in a fixed order, with the two trailing fields inside a skip-bytes
 * region. The ByteBuffer constructor reads them back in the same order and uses the flags to
 * decide which fields are present.
 */
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject.DocumentSync
{
	public class QuickSyncServerDocumentChanges : ICompactSerializable
	{
		public bool UnexpectedFailure;
		public Guid DocumentGuid;
		public TimeStamp ServerTimeStamp;
		public List<DocumentSyncRowResult> Rows = new List<DocumentSyncRowResult>();

		public MinRequiredVersion MinRequiredClientVersion = MinRequiredVersion.NotSpecified;

		public ushort? NewWorkflowStatus;

		public QuickSyncServerDocumentChanges()
		{ }

		public void CompactSave(ByteBuffer buf)
		{
			// A skip-bytes region is requested only when flag 4 or 5 will be set, so replies
			// without those fields carry no region.
			bool canUseSkipBytes = false;
			if ((MinRequiredClientVersion != null) && (MinRequiredClientVersion.IsAnySpecified))
				canUseSkipBytes = true;
			if (NewWorkflowStatus.HasValue)
				canUseSkipBytes = true;

			CompactSerializationHelper helper = new CompactSerializationHelper(buf, canUseSkipBytes, false);
			if (UnexpectedFailure)
				helper.SetFlag(1);
			if (ServerTimeStamp != null)
				helper.SetFlag(2);
			if ((Rows != null) && (Rows.Count > 0))
				helper.SetFlag(3);
			if ((MinRequiredClientVersion != null) && (MinRequiredClientVersion.IsAnySpecified))
				helper.SetFlag(4);
			if (NewWorkflowStatus.HasValue)
				helper.SetFlag(5);
			helper.SaveFlags();

			// DocumentGuid has no flag and is always written, because the reader takes it
			// unconditionally right after the flags.
			buf.WriteGUID(DocumentGuid);
			if (ServerTimeStamp != null)
				ServerTimeStamp.CompactSave(buf);
			if ((Rows != null) && (Rows.Count > 0))
				buf.CompactSaveArray(Rows, false);

			if (canUseSkipBytes)
			{
				helper.StartSkipBytesRegion();
				if ((MinRequiredClientVersion != null) && (MinRequiredClientVersion.IsAnySpecified))
					MinRequiredClientVersion.CompactSave(buf);
				if (NewWorkflowStatus.HasValue)
				{
					// Two bytes cover the full ushort range and match the reader's
					// ReadNByteUint(2).
					buf.WriteNByteUint(2, NewWorkflowStatus.Value);
				}
				helper.EndSkipBytesRegion();
			}
		}

		public QuickSyncServerDocumentChanges(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);

			UnexpectedFailure = helper.IsFlagSet(1);
			DocumentGuid = buf.ReadGUID();
			if (helper.IsFlagSet(2))
				ServerTimeStamp = new TimeStamp(buf);
			if (helper.IsFlagSet(3))
				Rows = new List<DocumentSyncRowResult>(buf.CreateAndCompactLoadArray(false, delegate (ByteBuffer b) { return new DocumentSyncRowResult(b); }));

			if(helper.GetSkipBytes())
			{
				// The remaining-bytes check leaves a field at its default when the region ends
				// before it.
				if (helper.IsFlagSet(4) && (helper.HasMoreBeforeEndOfSkipBytes()))
					MinRequiredClientVersion = new MinRequiredVersion(buf);
				if (helper.IsFlagSet(5) && (helper.HasMoreBeforeEndOfSkipBytes()))
				{
					NewWorkflowStatus = (ushort) buf.ReadNByteUint(2);
				}
				// Any bytes left unread in the region are skipped so that reading continues after
				// it.
				helper.SkipToEndOfSkipRegion();

			}
		}

	}
}
