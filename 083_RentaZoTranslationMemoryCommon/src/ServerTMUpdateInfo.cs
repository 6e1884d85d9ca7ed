/*
 * Wraps a TM update description for compact transfer: an empty flag header followed by the update
 * info, read back in the same order with any skip region passed over.
 */
using System;

using Bridarix.Utils.Serialization;

namespace RentaZo.TranslationMemory.Common
{
	public class ServerTMUpdateInfo : ICompactSerializable
	{
		public readonly TMUpdateInfo UpdateInfo;
	  public ServerTMUpdateInfo(TMUpdateInfo updateInfo)
		{
			if (updateInfo == null)
				throw new ArgumentNullException("updateInfo");

			UpdateInfo = updateInfo;
		  
		}

		// ICompactSerializable

	  public void CompactSave(ByteBuffer buf)
		{
			if (UpdateInfo == null)
				throw new Exception("UpdateInfo == null");
		  var csh = new CompactSerializationHelper(buf, false, false);
		  // The header is written even with no flags set, because the reader's helper reads one
		  // before the update info.
		  csh.SaveFlags();
			UpdateInfo.CompactSave(buf);
		}

		public ServerTMUpdateInfo(ByteBuffer buf)
		{
      var csh = new CompactSerializationHelper(buf);
			UpdateInfo = new TMUpdateInfo(buf);
		  csh.GetSkipBytes_SkipToEndOfSkipRegion();
		}
		// END OF ICompactSerializable
	}
}
