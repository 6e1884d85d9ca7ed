/*
 * Wraps a DocumentHistoryData for compact binary transfer through a ByteBuffer. CompactSave writes
 * helper flags and then the history, and the ByteBuffer constructor reads them back in the same
 * order, passing optional count and per-item callbacks to the history loader.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	public class DocumentHistoryTransportContainer : ICompactSerializable
	{
		public readonly DocumentHistoryData History;

		public DocumentHistoryTransportContainer(DocumentHistoryData history)
		{
			// Rejecting null here means CompactSave can call History without a check.
			if (history == null) throw new ArgumentNullException();
			History = history;
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf, false, false);
			csh.SaveFlags();
			History.CompactSave(buf);
		}

		public DocumentHistoryTransportContainer(ByteBuffer buf, Action<int> countIsKnownCallback = null, Action itemLoadedCallback = null)
		{
			CompactSerializationHelper csh = new CompactSerializationHelper(buf);
			History = new DocumentHistoryData(buf, countIsKnownCallback, itemLoadedCallback);
			// When the read flags mark a skip region, moves the buffer to its end once the history
			// is read.
			if (csh.GetSkipBytes()) csh.SkipToEndOfSkipRegion();
		}
	}
}
