/*
 * Record bundling a session Guid, an item position and an entry, with equality that compares all
 * three.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using RentaZo.Termbase.Common;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record DEUpdateItem_REQUEST(System.Guid sessionId, int itemPos, RentaZo.Termbase.Common.TBEntry entry) {
		/// <summary>
		/// Defaults give Guid.Empty, itemPos 0 and default(TBEntry).
		/// </summary>
		public DEUpdateItem_REQUEST(): this(default(System.Guid), default(int), default(RentaZo.Termbase.Common.TBEntry)) {
		}
	}
}
