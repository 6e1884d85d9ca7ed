/*
 * Records a server project's LT connection state as three booleans and a project status.
 * CompactSave writes the booleans as flags 1 to 3, then the status as a compact number, then an
 * empty skip-bytes region. The ByteBuffer constructor reads them back in the same order.
 * GetObjectData and the SerializationInfo constructor wrap that byte form in a single
 * "compactbytes" entry, so standard serialization always goes through CompactSave and the
 * ByteBuffer constructor.
 */
using Bridarix.Utils.Serialization;
using RentaZo.Common;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	public class ServerProjectLTConnectionInfo : ICompactSerializable, ISerializable
	{
		public bool IsConnected;
		public bool IsInHouseVendor;
		public bool IsTimeLoggingAllowedForUser;
		public LTProjectStatuses Status;

		/// <summary>
		/// Only IsConnected is set here. The other booleans stay false and Status stays at the
		/// enum's zero value.
		/// </summary>
		public ServerProjectLTConnectionInfo(bool isConnected = false)
		{
			this.IsConnected = isConnected;
		}

		#region ICompactSerializable メンバ

		public void CompactSave(ByteBuffer buf)
		{
			var h = new CompactSerializationHelper(buf, true, false);
			// Flag numbers 1, 2 and 3 must stay paired with the same fields in the reading
			// constructor. Their order here differs from the order the fields are declared in.
			h.SetFlag_Bool(IsConnected, 1);
			h.SetFlag_Bool(IsTimeLoggingAllowedForUser, 2);
			h.SetFlag_Bool(IsInHouseVendor, 3);
			h.SaveFlags();

			// This must come after SaveFlags and before the skip region, because the reader
			// expects that exact sequence.
			buf.WriteCompactNumber((int)Status);

			// The region is written empty. On read, when the helper reports a skip region, the
			// reader jumps to its end, so any bytes placed inside it are passed over.
			h.StartSkipBytesRegion();
			h.EndSkipBytesRegion();
		}

		public ServerProjectLTConnectionInfo(ByteBuffer buf)
		{
			var h = new CompactSerializationHelper(buf);
			this.IsConnected = h.IsFlagSet(1);
			this.IsTimeLoggingAllowedForUser = h.IsFlagSet(2);
			this.IsInHouseVendor = h.IsFlagSet(3);

			Status = (LTProjectStatuses)buf.ReadCompactNumber();

			if (h.GetSkipBytes())
				h.SkipToEndOfSkipRegion();
		}

		#endregion

		#region ISerializable メンバ

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Stores the compact byte form as one byte-array value. The SerializationInfo
			// constructor reads that same key.
			info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
		}

		/// <summary>
		/// Rebuilds the object by pulling the "compactbytes" array and handing it to the ByteBuffer
		/// constructor.
		/// </summary>
		public ServerProjectLTConnectionInfo(SerializationInfo info, StreamingContext context)
			: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[])))) { }
		
		#endregion
	}
}
