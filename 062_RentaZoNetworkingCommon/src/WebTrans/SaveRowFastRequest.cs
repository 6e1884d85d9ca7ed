/*
 * Bundles two serialized requests, save-row and quick-sync, as raw bytes.
 */
using System;

namespace RentaZo.Networking.Common.WebTrans
{
	[Serializable]
	public class SaveRowFastRequest
	{
		public byte[] SaveRowRequestBytes;
		public byte[] QuickSyncRequestBytes;
	}
}
