/*
 * Holds ten byte weights whose defaults come from field initializers. Clone copies them and
 * Default returns a fresh default instance. CompactSave writes nine bytes in a fixed order, then
 * MachineTranslated inside a region marked by the helper. The ByteBuffer constructor reads the
 * bytes back in the same order, and it reads MachineTranslated only when that region is present.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Serialization;

namespace RentaZo.Common
{
	[Serializable]
	public class WeightConfig : ICompactSerializable
	{
		/// <summary>
		/// These initializers are the defaults, so both the parameterless constructor and Default
		/// depend on them.
		/// </summary>
		public byte TMNoHits = 100;
		public byte TMHits50_74 = 100;
		public byte TMHits75_84 = 80;
		public byte TMHits85_94 = 80;
		public byte TMHits95_99 = 50;
		public byte TMHits100 = 30;
		public byte TMHits101 = 0;
		public byte XTranslated = 0;
		public byte TMRepetition = 30;
		[OptionalField]
		public byte MachineTranslated = 0;

		public WeightConfig()
		{
		}

		/// <summary>
		/// Clone copies every field. A new field must be added here, to CompactSave and to the
		/// ByteBuffer constructor, in matching order.
		/// </summary>
		public WeightConfig Clone()
		{
			return new WeightConfig()
			{
				XTranslated = this.XTranslated,
				TMHits101 = this.TMHits101,
				TMRepetition = this.TMRepetition,
				TMHits100 = this.TMHits100,
				TMHits95_99 = this.TMHits95_99,
				TMHits85_94 = this.TMHits85_94,
				TMHits75_84 = this.TMHits75_84,
				TMHits50_74 = this.TMHits50_74,
				TMNoHits = this.TMNoHits,
				MachineTranslated = this.MachineTranslated,
			};
		}

		public static WeightConfig Default
		{
			get
			{
				return new WeightConfig();
			}
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, true, false);
			h.SaveFlags();

			buf.WriteByte(this.TMNoHits);
			buf.WriteByte(this.TMHits50_74);
			buf.WriteByte(this.TMHits75_84);
			buf.WriteByte(this.TMHits85_94);
			buf.WriteByte(this.TMHits95_99);
			buf.WriteByte(this.TMHits100);
			buf.WriteByte(this.TMHits101);
			buf.WriteByte(this.XTranslated);
			buf.WriteByte(this.TMRepetition);
			h.StartSkipBytesRegion();
			//Compatible with old versions
			buf.WriteByte(this.MachineTranslated);
			h.EndSkipBytesRegion();
		}

		public WeightConfig(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);

			this.TMNoHits = buf.ReadByte();
			this.TMHits50_74 = buf.ReadByte();
			this.TMHits75_84 = buf.ReadByte();
			this.TMHits85_94 = buf.ReadByte();
			this.TMHits95_99 = buf.ReadByte();
			this.TMHits100 = buf.ReadByte();
			this.TMHits101 = buf.ReadByte();
			this.XTranslated = buf.ReadByte();
			this.TMRepetition = buf.ReadByte();
			// When the helper reports no region, MachineTranslated keeps its initializer value of
			// 0 instead of reading a byte.
			if (h.GetSkipBytes())
			{
				//Compatible with old versions
				this.MachineTranslated = buf.ReadByte();
				h.SkipToEndOfSkipRegion();
			}
		}

		#endregion
	}
}
