/*
 * Record pairing a Guid with a parameters object; equality defers to that type's own Equals.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using RentaZo.Termbase.Common.Server;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common {
	public record EndSynchronizeOfflineTB_REQUEST(System.Guid tbguid, RentaZo.Termbase.Common.Server.EndSynchronizeOfflineTBParams par) {
		/// <summary>
		/// Defaults give Guid.Empty and default(EndSynchronizeOfflineTBParams), which is null if
		/// that type is a class.
		/// </summary>
		public EndSynchronizeOfflineTB_REQUEST(): this(default(System.Guid), default(RentaZo.Termbase.Common.Server.EndSynchronizeOfflineTBParams)) {
		}
	}
}
