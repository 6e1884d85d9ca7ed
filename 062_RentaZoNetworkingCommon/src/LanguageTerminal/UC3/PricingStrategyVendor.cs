/*
 * Serializable vendor selector of a type, an optional GUID and a name, with compact binary
 * serialization. CompactSave writes the type as a compact number, then the GUID only when flag 1
 * marks it present. Name is not written, so it is null after a round trip.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class PricingStrategyVendor : ICompactSerializable
	{
		public PricingStrategyVendorType Type;
		public Guid? Id;
		public string Name;

		public PricingStrategyVendor()
		{
		}

		public PricingStrategyVendor(PricingStrategyVendorType type, Guid? id, string name)
		{
			Type = type;
			Id = id;
			Name = name;
		}

		#region ICompactSerializable Members

		public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buffer)
		{
			var ser = new CompactSerializationHelper(buffer, false, false);

			ser.SetFlag_ObjectIsNotNull(Id, 1);

			ser.SaveFlags();

			buffer.WriteCompactNumber((int) Type);
			if (Id != null)
				buffer.WriteGUID(Id.Value);
		}

		public PricingStrategyVendor(ByteBuffer buffer)
		{
			var deser = new CompactSerializationHelper(buffer);

			// The type is read before the optional GUID, mirroring the order in CompactSave.
			Type = (PricingStrategyVendorType) buffer.ReadCompactNumber();
			Id = !deser.IsFlagSet(1) ? null : (Guid?) buffer.ReadGUID();

			if (deser.GetSkipBytes())
				deser.SkipToEndOfSkipRegion();
		}

		#endregion
	}
}
