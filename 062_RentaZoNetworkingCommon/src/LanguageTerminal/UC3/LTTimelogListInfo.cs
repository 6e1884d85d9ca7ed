/*
 * Immutable timelog entry holding a document GUID, a vendor GUID, an activity code and minutes,
 * with compact binary serialization. CompactSave writes an empty flags header, then two GUIDs,
 * then two compact numbers. The buffer constructor must read them in exactly that order.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class LTTimelogListInfo : ICompactSerializable
	{
		public readonly Guid DocumentGuid;
		public readonly Guid VendorGuid;
		public readonly ushort Activity;
		public readonly int Minutes;

		public LTTimelogListInfo(Guid documentGuid, Guid vendorGuid, ushort activity, int minutes)
		{
			DocumentGuid = documentGuid;
			VendorGuid = vendorGuid;
			Activity = activity;
			Minutes = minutes;
		}
		#region ICompactSerializable Members

		public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buffer)
		{
			var ser = new CompactSerializationHelper(buffer, false, false);
			ser.SaveFlags();

			buffer.WriteGUID(DocumentGuid);
			buffer.WriteGUID(VendorGuid);
			buffer.WriteCompactNumber(Activity);
			buffer.WriteCompactNumber(Minutes);
		}

		public LTTimelogListInfo(ByteBuffer buffer)
		{
			var deser = new CompactSerializationHelper(buffer);

			DocumentGuid = buffer.ReadGUID();
			VendorGuid = buffer.ReadGUID();
			// Activity is written from a ushort, so this cast back loses nothing for values that
			// this class wrote.
			Activity = (ushort)buffer.ReadCompactNumber();
			Minutes = buffer.ReadCompactNumber();

			// This skips any rest of an announced skip region, leaving the buffer after this
			// entry.
			if (deser.GetSkipBytes())
				deser.SkipToEndOfSkipRegion();
		}

		#endregion
	}
}
