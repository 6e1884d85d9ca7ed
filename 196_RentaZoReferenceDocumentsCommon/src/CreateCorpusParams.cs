/*
 * Carries a corpus prototype and optional permissions for creating a corpus through the compact
 * byte format. The prototype is always written first. The permissions follow in binary form only
 * when flag 1 is set, and a load with the flag clear sets Permissions to null.
 */
using RentaZo.Common.Security;
using Bridarix.Utils.Serialization;

namespace RentaZo.ReferenceDocuments.Common
{
   public class CreateCorpusParams:ICompactSerializable
	{
		public CorpusInfo CorpusPrototype;
		public IObjectPermissionDetailsCollection Permissions;
		#region ICompactSerializable Members

		public CreateCorpusParams()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf, false, false);
			if (this.Permissions != null)
				h.SetFlag(1);

			h.SaveFlags();

			CorpusPrototype.CompactSave(buf);
			if (this.Permissions != null)
				buf.WriteBinary(this.Permissions);
		}

		public CreateCorpusParams(ByteBuffer buf)
		{
			CompactSerializationHelper h = new CompactSerializationHelper(buf);
			CorpusPrototype = new CorpusInfo(buf);

				if (h.IsFlagSet(1))
				this.Permissions = buf.ReadBinary<IObjectPermissionDetailsCollection>();
			else
				this.Permissions = null;

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();
		}

		#endregion
	}

}
